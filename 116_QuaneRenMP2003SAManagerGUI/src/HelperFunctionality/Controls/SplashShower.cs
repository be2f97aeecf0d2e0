/*
 * Adapts a Splash bound to the owner form to the ISplashShower interface, passing Show, Hide and
 * SetText straight through to it.
 */
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;

namespace QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls
{
    /// <summary>
    /// Заставка окна (Splash) для длительной операции домена.
    /// </summary>
    public class SplashShower : ISplashShower
    {
        private readonly Splash splash;

        /// <summary>
        /// One Splash is created per shower and reused for every Show and Hide.
        /// </summary>
        public SplashShower(Form owner)
        {
            splash = new Splash(owner);
        }

        public void Show()
        {
            splash.Show();
        }

        public void Hide()
        {
            splash.Hide();
        }

        public void SetText(string text)
        {
            splash.SetText(text);
        }
    }
}
