/*
 * Presenter for the accounts section: it pairs AccountsController with AccountsView through
 * PCashDeskPresenter and describes the section to the main form by a ControllerInfo.
 */
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Accounts;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Accounts
{
    /// <summary>
    /// Раздел «Счета» главной формы: AccountsController и его окно (AccountsView).
    /// </summary>
    public class AccountsPresenter : PCashDeskPresenter<AccountsController, IAccountsPresenter, AccountsView>, IAccountsPresenter
    {
        public AccountsPresenter(MainFormView mainForm, AccountsController controller)
            : base(mainForm, controller)
        {
        }

        public ControllerInfo ControllerInfo
        {
            get
            {
                // Built inline rather than through AccountWindowInfo.Create, but with the same
                // pictures. A new instance is returned on every read.
                ControllerInfo info = new ControllerInfo();
                info.Name = CultureStrings.AccountsControllerName;
                info.Description = CultureStrings.AccountsControllerDesc;
                info.Picture = PictureResources.AccountsControllerPicture;
                info.SmallPicture = PictureResources.AccountsControllerSmallPicture;
                return info;
            }
        }
    }
}
