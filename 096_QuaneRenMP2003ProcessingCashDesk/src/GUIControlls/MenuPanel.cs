/*
 * Builds a flowing row of large buttons, one per controller, each showing its picture and name,
 * and opens a controller when its button is clicked or its fast key is pressed. Setting
 * MenuControllers rebuilds all buttons. OnFastKeyPressed scans the same array and stops at the
 * first controller whose key matches.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIControlls
{
    /// <summary>
    /// Кнопки меню: по кнопке на дочерний контроллер (картинка, имя, быстрая клавиша); кнопка или её клавиша
    /// показывает контроллер.
    /// </summary>
    public class MenuPanel : FlowLayoutPanel
    {
        private IGuiController[] menuControllers;

        public IGuiController[] MenuControllers
        {
            get { return menuControllers; }
            set
            {
                // Setting the array drops all existing buttons first. Null leaves the panel empty
                // and turns fast keys off.
                menuControllers = value;
                Controls.Clear();
                if (menuControllers == null)
                    return;
                foreach (IGuiController controller in menuControllers)
                {
                    // Each controller's ControllerInfo is read once when its button is made. A
                    // later change to the picture or name does not show until MenuControllers is
                    // set again.
                    ControllerInfo info = controller.ControllerInfo;
                    FlatButton button = new FlatButton();
                    button.Size = new Size(160, 120);
                    button.Image = info.Picture;
                    button.ImageAlign = ContentAlignment.TopCenter;
                    button.TextAlign = ContentAlignment.BottomCenter;
                    button.Text = info.Name;
                    // The Tag holds the controller, so one shared click handler knows which
                    // controller to show.
                    button.Tag = controller;
                    button.Click += new EventHandler(button_Click);
                    Controls.Add(button);
                }
            }
        }

        /// <summary>
        /// Показывает контроллер, чья быстрая клавиша нажата.
        /// </summary>
        public void OnFastKeyPressed(FastKeyPressedEventArgs e)
        {
            if (menuControllers == null)
                return;
            foreach (IGuiController controller in menuControllers)
            {
                ControllerInfo info = controller.ControllerInfo;
                // The key is read fresh from ControllerInfo on each press. A null key or Keys.None
                // never matches, so unassigned entries cannot be opened by an unset key.
                if (info.FastKey != null && info.FastKey.Key != Keys.None && info.FastKey.Key == e.Key)
                {
                    // IsCommit tells the caller the key was used. Only the first matching
                    // controller is shown, even when two entries share a key.
                    e.IsCommit = true;
                    controller.Show();
                    return;
                }
            }
        }

        private void button_Click(object sender, EventArgs e)
        {
            ((IGuiController)((Control)sender).Tag).Show();
        }
    }
}
