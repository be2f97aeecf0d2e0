/*
 * Shows a small, centred, borderless startup window with the product title and a step message that
 * can be changed. It also records the last character typed while the window has the keys.
 * KeyPreview routes key presses to the form itself, so OnKeyPress sees every character. Callers
 * read PressedChar, and they can clear it by assigning '\0'.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm
{
    /// <summary>
    /// Заставка запуска кассы: название, текст шага и последняя нажатая клавиша.
    /// </summary>
    public class SplashForm : Form
    {
        private Label titleLabel;
        private Label messageLabel;
        private char pressedChar;

        public SplashForm()
        {
            titleLabel = new Label();
            messageLabel = new Label();
            SuspendLayout();
            titleLabel.Dock = DockStyle.Top;
            titleLabel.Height = 80;
            titleLabel.Font = new Font("Arial", 20F, FontStyle.Bold);
            titleLabel.TextAlign = ContentAlignment.MiddleCenter;
            titleLabel.Text = CultureStrings.MainFormCaption;
            messageLabel.Dock = DockStyle.Fill;
            messageLabel.Font = new Font("Arial", 12F);
            messageLabel.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(messageLabel);
            // The title is added after the message, so it is docked first and takes the top 80
            // pixels. The message fills the remaining 120.
            Controls.Add(titleLabel);
            BackColor = Color.FromArgb(208, 208, 201);
            ClientSize = new Size(480, 200);
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            KeyPreview = true;
            Name = "SplashForm";
            ResumeLayout(false);
        }

        /// <summary>
        /// Текст шага запуска.
        /// </summary>
        public string Message
        {
            get { return messageLabel.Text; }
            set
            {
                messageLabel.Text = value;
                // Refresh repaints the label at once, so each new step shows up even while the
                // thread is busy with startup work.
                messageLabel.Refresh();
            }
        }

        /// <summary>
        /// Последняя нажатая клавиша ('\0' - не нажимали с последнего сброса).
        /// </summary>
        public char PressedChar
        {
            get { return pressedChar; }
            set { pressedChar = value; }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Each key press overwrites the field, so only the last character is kept.
            pressedChar = e.KeyChar;
            base.OnKeyPress(e);
        }
    }
}
