/*
 * Supplies the menu entry for opening deposit accounts. Every read of ControllerInfo builds a new
 * record from the localized deposit name and description and the accounts pictures shared with the
 * credit-opening presenter.
 */
#region Using Directives

using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop;

#endregion

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ClosedLoop
{
    /// <summary>
    /// Presenter for opening a client's deposit accounts; the base class binds its controller, this interface and its view.
    /// </summary>
    public class OpenDepositLoopPresenter :
        GUIForms.PCashDeskPresenter<OpenDepositLoopController, IOpenDepositLoopPresenter, OpenDepositLoopView>, IOpenDepositLoopPresenter
    {
        public OpenDepositLoopPresenter(MainFormView mainForm, OpenDepositLoopController controller) : base(mainForm, controller)
        {
        }

        /// <summary>
        /// No FastKey is assigned here, so the entry is reached through its menu button.
        /// </summary>
        public ControllerInfo ControllerInfo
        {
            get
            {
                ControllerInfo result = new ControllerInfo();
                result.Description = CultureStrings.OpenDepositLoopControllerDesc;
                result.Name = CultureStrings.OpenDepositLoopControllerName;
                result.Picture = PictureResources.AccountsControllerPicture;
                result.SmallPicture = PictureResources.AccountsControllerSmallPicture;
                return result;
            }
        }
    }
}
