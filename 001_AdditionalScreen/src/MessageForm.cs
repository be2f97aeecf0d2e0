/*
 * Shows a message on a borderless white form that has no taskbar button: an optional picture is
 * docked at the top and a bold label fills the rest. SetMessage replaces the picture and the text
 * together, and MessageText reads the text back. ZoomFont scales the label font against the size
 * captured in the constructor, never against the current size.
 */
using System.Drawing;
using System.Windows.Forms;

namespace AdditionalScreen
{
    /// <summary>
    /// Сообщение покупателю поверх второго экрана: картинка и текст, шрифт увеличивается
    /// вместе с окном (ZoomFont).
    /// </summary>
    public class MessageForm : Form
    {
        private readonly PictureBox pbImage;
        private readonly Label lblMessage;
        /// <summary>
        /// The 14-point size set in the constructor. ZoomFont always multiplies this value, so
        /// repeated sets do not compound: setting 2 and then 1.5 gives 21 points, not 42.
        /// </summary>
        private readonly float baseFontSize;

        public MessageForm()
        {
            pbImage = new PictureBox();
            lblMessage = new Label();
            // Layout stays suspended while the docking is set up. ResumeLayout(false) at the end
            // lifts the suspension without forcing an immediate layout pass.
            SuspendLayout();

            pbImage.Dock = DockStyle.Top;
            pbImage.Height = 120;
            pbImage.SizeMode = PictureBoxSizeMode.Zoom;
            pbImage.Visible = false;

            lblMessage.Dock = DockStyle.Fill;
            lblMessage.TextAlign = ContentAlignment.MiddleCenter;
            lblMessage.Font = new Font(Font.FontFamily, 14f, FontStyle.Bold);
            baseFontSize = lblMessage.Font.Size;

            // The label is added before the picture. WinForms docks the last-added control first,
            // so the picture takes the top 120 pixels and Fill gets what is left.
            Controls.Add(lblMessage);
            Controls.Add(pbImage);
            ClientSize = new Size(400, 240);
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            BackColor = Color.White;
            ResumeLayout(false);
        }

        /// <summary>Множитель шрифта текста (1 - обычный).</summary>
        public float ZoomFont
        {
            // Returns the current size relative to the base size, for example 21 / 14 = 1.5.
            get { return lblMessage.Font.Size / baseFontSize; }
            set
            {
                // Zero or negative factors are ignored and the font stays as it is. A new Font is
                // built each time because a Font's size cannot be changed.
                if (value > 0)
                {
                    lblMessage.Font = new Font(lblMessage.Font.FontFamily, baseFontSize * value, lblMessage.Font.Style);
                }
            }
        }

        /// <summary>Текст сообщения.</summary>
        public string MessageText
        {
            get { return lblMessage.Text; }
        }

        /// <summary>Картинка (null - без неё) и текст сообщения.</summary>
        public void SetMessage(Image image, string message)
        {
            pbImage.Image = image;
            // With no picture the box is hidden, so the Fill-docked label takes the whole form.
            pbImage.Visible = image != null;
            lblMessage.Text = message;
        }
    }
}
