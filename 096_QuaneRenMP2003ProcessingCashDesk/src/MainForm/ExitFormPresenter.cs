/*
 * Presents the exit dialog by passing the main form and the exit controller to the shared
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

    public class ExitFormPresenter : PCashDeskPresenter<ExitFormController, IExitFormPresenter, ExitFormView>, IExitFormPresenter
    {
        public ExitFormPresenter(MainFormView mainForm, ExitFormController controller)
            : base(mainForm, controller)
        {
        }

        public ControllerInfo ControllerInfo
        {
            // Each read builds a new object with only the description, name and small picture set,
            // so Picture and FastKey keep their defaults; the About presenter, by contrast, reads
            // a fast key from the profile.
            get 
            {
                ControllerInfo info = new ControllerInfo();
                info.Description = CultureStrings.ExitFormControllerDescription;
                info.Name = CultureStrings.ExitFormControllerName;
                info.SmallPicture = PictureResources.ExitFormIcon;
                return info; 
            }
        }
    }
}
