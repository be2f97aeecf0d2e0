/*
 * Shows a single SplashForm, created in the constructor and reused across Show and Hide, directly
 * on the calling thread. Show clears the status text before showing the form with the application
 * name from AppInfo. SetText and Hide act only while the splash is shown.
 */
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.Forms;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SAManager.GUI{
    public class SplashForParentFom{
        private bool splashIsShown = false;
        private SplashForm splash;

        public SplashForParentFom(){
            splash = new SplashForm();
            splashIsShown = false;
        }

        public void Show(){
            if (!splashIsShown){
                splash.StatusText = "";
                splash.Execute(AppInfo.GetAppName(SystemType.Fmi));
                splashIsShown = true;
            }
        }

        public void Hide(){
            if (splashIsShown){
                splashIsShown = false;
                splash.Hide();
            }
        }

        public void SetText(string message){
            if (splashIsShown){
                splash.StatusText = message;
            }
        }

        public bool IsShown{
            get { return splashIsShown; }
        }
    }
}
