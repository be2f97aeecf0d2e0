/*
 * Mirrors the credit-closing presenter for deposit accounts. Each read of ControllerInfo builds a
 * new object with the deposit-closing strings and the accounts pictures. Only those strings and
 * the bound controller and view types set it apart from the other account presenters.
 */
#region Using Directives

using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop;

#endregion

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ClosedLoop
{
    /// <summary>
    /// Presenter for closing a client's deposit accounts; the base class binds its controller, this interface and
    /// its view.
    /// </summary>
    public class CloseDepositAccountPresenter :
        GUIForms.PCashDeskPresenter<CloseDepositAccountController, ICloseDepositAccountPresenter, CloseDepositAccountView>, ICloseDepositAccountPresenter
    {
        public CloseDepositAccountPresenter(MainFormView mainForm, CloseDepositAccountController controller) : base(mainForm, controller)
        {
        }

        public ControllerInfo ControllerInfo
        {
            get
            {
                ControllerInfo result = new ControllerInfo();
                result.Description = CultureStrings.CloseDepositAccountControllerDesc;
                result.Name = CultureStrings.CloseDepositAccountControllerName;
                result.Picture = PictureResources.AccountsControllerPicture;
                result.SmallPicture = PictureResources.AccountsControllerSmallPicture;
                return result;
            }
        }
    }
}
