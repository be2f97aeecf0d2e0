/*
 * Supplies the menu entry for opening credit accounts. Every read of ControllerInfo builds a new
 * record from the localized name and description and the accounts pictures, which are the same
 * pictures the deposit-opening presenter uses.
 */
#region Using Directives

using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop;

#endregion

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ClosedLoop
{
    /// <summary>
    /// Presenter for opening a client's credit accounts; the base class binds its controller, this interface and its view.
    /// </summary>
    public class OpenCreditLoopPresenter :
        GUIForms.PCashDeskPresenter<OpenCreditLoopController, IOpenCreditLoopPresenter, OpenCreditLoopView>, IOpenCreditLoopPresenter
    {
        public OpenCreditLoopPresenter(MainFormView mainForm, OpenCreditLoopController controller) : base(mainForm, controller)
        {
        }

        /// <summary>
        /// No FastKey is assigned here, unlike the cash calculator and cashier presenters, so this
        /// entry is reached through its menu button.
        /// </summary>
        public ControllerInfo ControllerInfo
        {
            get
            {
                ControllerInfo result = new ControllerInfo();
                result.Description = CultureStrings.OpenCreditLoopControllerDesc;
                result.Name = CultureStrings.OpenCreditLoopControllerName;
                result.Picture = PictureResources.AccountsControllerPicture;
                result.SmallPicture = PictureResources.AccountsControllerSmallPicture;
                return result;
            }
        }
    }
}
