/*
 * Presents the closed-loop additional services controller: the constructor hands the main form and
 * controller to the PCashDeskPresenter base, which is typed on the controller, presenter interface
 * and view, and ControllerInfo describes the service by localized name, description and picture.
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
    public class AdditionalServicesPresenter :
        GUIForms.PCashDeskPresenter<AdditionalServicesController, IAdditionalServicesPresenter, AdditionalServicesView>,
        IAdditionalServicesPresenter
    {
        public AdditionalServicesPresenter(MainFormView mainForm,
            AdditionalServicesController controller) : base(mainForm, controller)
        {
        }

        public ControllerInfo ControllerInfo
        {
            get
            {
                // A new ControllerInfo is built on every read, so callers never share or alter a
                // cached instance.
                ControllerInfo result = new ControllerInfo();
                result.Description = CultureStrings.AdditionalServicesControllerDesc;
                result.Name = CultureStrings.AdditionalServicesControllerName;
                result.Picture = PictureResources.FolderRefresh;
                // Only the large picture is given here; the small one stays null.
                result.SmallPicture = null;
                return result;
            }
        }
    }
}
