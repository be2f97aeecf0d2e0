/*
 * Presents the About dialog by passing the main form and the About controller to the shared
 * presenter base, and describes itself to callers through a ControllerInfo that is rebuilt on
 * every read.
 */
namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm
{
    using QuaneRen.MP2003.ProcessingCashDesk.Controllers.MainForm;
    using QuaneRen.MP2003.Globals.CashDesk;
    using System.Windows.Forms;
    using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
    using QuaneRen.MP2003.ProcessingCashDesk;
    using QuaneRen.MP2003.ProcessingCashDesk.Controllers;

    public class AboutFormPresenter : PCashDeskPresenter<AboutFormController, IAboutFormPresenter, AboutFormView>, IAboutFormPresenter
    {
        public AboutFormPresenter(MainFormView mainForm, AboutFormController controller)
            : base(mainForm, controller)
        {
        }

        public ControllerInfo ControllerInfo
        {
            // Each read builds a new object from localized strings and picture resources, so edits
            // a caller makes to the returned object are not seen by later reads.
            get 
            {
                ControllerInfo info = new ControllerInfo();
                info.Description = CultureStrings.AboutFormControllerDesc;
                info.Name = CultureStrings.AboutFormControllerName;
                info.Picture = PictureResources.AboutPicture;
                info.SmallPicture = PictureResources.AboutPictureSmall;
                // When there is no profile, FastKey keeps its default value.
                if (Profile != null)
                {
                    info.FastKey = Profile.FastKeys[FastKeys.About];
                }
                return info; 
            }
        }
    }
}
