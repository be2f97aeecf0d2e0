/*
 * Presents the closed-loop invoices controller: the main form and controller go to the
 * PCashDeskPresenter base, typed on the controller, presenter interface and view, while
 * ControllerInfo supplies a localized name and description plus large and small pictures.
 */
#region Using Directives

using System.Windows.Forms;

using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Accounts;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop;

#endregion

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ClosedLoop
{
    public class InvoicesPresenter :
        GUIForms.PCashDeskPresenter<InvoicesController, IInvoicesPresenter, InvoicesView>, IInvoicesPresenter
    {
        public InvoicesPresenter(MainFormView mainForm, InvoicesController controller) : base(mainForm, controller)
        {
        }

        public ControllerInfo ControllerInfo
        {
            get
            {
                // Built afresh on each read, as in the additional services presenter, so no
                // instance is shared between callers.
                ControllerInfo result = new ControllerInfo();
                result.Description = CultureStrings.InvoicesControllerDesc;
                result.Name = CultureStrings.InvoicesControllerName;
                // Both pictures reuse the accounts controller's images.
                result.Picture = PictureResources.AccountsControllerPicture;
                result.SmallPicture = PictureResources.AccountsControllerSmallPicture;
                return result;
            }
        }
    }
}
