/*
 * Presents the help dialog by passing the main form and the help controller to the shared
 * presenter base, and describes itself to callers through ControllerInfo.
 */
namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm
{
    using QuaneRen.MP2003.ProcessingCashDesk.Controllers.MainForm;
    using QuaneRen.MP2003.Globals.CashDesk;
    using System.Windows.Forms;
    using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
    using QuaneRen.MP2003.ProcessingCashDesk;
    using QuaneRen.MP2003.ProcessingCashDesk.Controllers;

    public class HelpFormPresenter : PCashDeskPresenter<HelpFormController, IHelpFormPresenter, HelpFormView>, IHelpFormPresenter
    {
        public HelpFormPresenter(MainFormView mainForm, HelpFormController controller)
            : base(mainForm, controller)
        {
        }

        public ControllerInfo ControllerInfo
        {
            // Each read builds a new object; the small help picture fills both Picture and
            // SmallPicture, and no fast key is assigned, so FastKey keeps its default.
            get 
            {
                ControllerInfo info = new ControllerInfo();
                info.Description = CultureStrings.HelpFormControllerDesc;
                info.Name = CultureStrings.HelpFormControllerName;
                info.Picture = PictureResources.HelpPictureSmall;
                info.SmallPicture = PictureResources.HelpPictureSmall;
                return info; 
            }
        }
    }
}
