/*
 * Returns a new ControllerInfo on each read, with the credit-closing name and description and the
 * shared accounts pictures in both sizes. The deposit-closing and closed-loop presenters use the
 * same two pictures, so these entries differ only by their strings.
 */
#region Using Directives

using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop;

#endregion

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ClosedLoop
{
    /// <summary>
    /// Presenter for closing a client's credit account; the base class binds its controller, this interface and its view.
    /// </summary>
    public class CloseCreditAccountPresenter :
        GUIForms.PCashDeskPresenter<CloseCreditAccountController, ICloseCreditAccountPresenter, CloseCreditAccountView>, ICloseCreditAccountPresenter
    {
        public CloseCreditAccountPresenter(MainFormView mainForm, CloseCreditAccountController controller) : base(mainForm, controller)
        {
        }

        public ControllerInfo ControllerInfo
        {
            get
            {
                ControllerInfo result = new ControllerInfo();
                result.Description = CultureStrings.CloseCreditAccountControllerDesc;
                result.Name = CultureStrings.CloseCreditAccountControllerName;
                result.Picture = PictureResources.AccountsControllerPicture;
                result.SmallPicture = PictureResources.AccountsControllerSmallPicture;
                return result;
            }
        }
    }
}
