/*
 * Shows a small fixed window with one centered line of text above an owner form during a long
 * operation. The constructor builds it, ShowSplash positions and shows it, SetSplashText changes
 * the line, and HideSplash closes it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls
{
    /// <summary>
    /// Окно хода длительной операции над окном-владельцем (Splash): одна строка текста.
    /// </summary>
    public class SplashForm : Form
    {
        private readonly Form owner;
        private readonly Label textLabel;

        public SplashForm(Form owner)
        {
            this.owner = owner;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            ClientSize = new Size(320, 60);
            textLabel = new Label();
            textLabel.Dock = DockStyle.Fill;
            textLabel.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(textLabel);
        }

        /// <summary>Показывает окно посередине владельца; вызывается в потоке владельца.</summary>
        public void ShowSplash()
        {
            if (owner != null && !owner.IsDisposed)
            {
                Rectangle bounds = owner.Bounds;
                // Centers the window on the owner's bounds; for example, an owner at (100,100)
                // sized 800×600 and a window 340 wide and 100 high give (330, 350).
                Location = new Point(bounds.Left + (bounds.Width - Width) / 2, bounds.Top + (bounds.Height - Height) / 2);
                // For an MDI child, the owner becomes its MDI parent, so the splash is tied to the
                // top-level window.
                Owner = owner.IsMdiChild ? owner.MdiParent : owner;
            }
            Show();
        }

        public void HideSplash()
        {
            // Close disposes a modeless form, so after HideSplash a new SplashForm is needed to
            // show the splash again.
            Close();
        }

        public void SetSplashText(string message)
        {
            textLabel.Text = message;
        }
    }
}
