/*
 * Serves every IMessageService call with one reused, fixed-size modal window. Each public method
 * only picks a default caption and button texts and passes them to ShowMessage. ShowMessage fills
 * the label and buttons, applies the profile colours when a Profile is set, and blocks in
 * ShowDialog until a button closes the form. Error, info and warning messages show only the yes
 * button, with an OK text. Confirmations and questions show both buttons and report whether yes
 * was chosen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIControlls;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms
{
    /// <summary>
    /// Окно сообщений кассы: ошибка, информация, предупреждение, вопрос (да/нет).
    /// </summary>
    public class MessageForm : Form, IMessageService
    {
        private PCashProfile profile;
        private Label messageLabel;
        private FlatButton yesButton;
        private FlatButton noButton;

        /// <summary>
        /// The buttons carry DialogResult values, so clicking one closes the modal dialog with that
        /// result without any click handler. AcceptButton maps Enter to yes and CancelButton maps
        /// Esc to no.
        /// </summary>
        public MessageForm()
        {
            messageLabel = new Label();
            yesButton = new FlatButton();
            noButton = new FlatButton();
            SuspendLayout();
            messageLabel.Location = new Point(12, 12);
            messageLabel.Size = new Size(416, 116);
            messageLabel.TextAlign = ContentAlignment.MiddleCenter;
            messageLabel.Font = new Font("Arial", 12F);
            yesButton.Location = new Point(112, 136);
            yesButton.Size = new Size(104, 36);
            yesButton.DialogResult = DialogResult.Yes;
            noButton.Location = new Point(224, 136);
            noButton.Size = new Size(104, 36);
            noButton.DialogResult = DialogResult.No;
            ClientSize = new Size(440, 184);
            Controls.Add(messageLabel);
            Controls.Add(yesButton);
            Controls.Add(noButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            // With no control box the title bar offers no close button, so the cashier answers
            // with the buttons or the keyboard.
            ControlBox = false;
            ShowInTaskbar = false;
            TopMost = true;
            AcceptButton = yesButton;
            CancelButton = noButton;
            ResumeLayout(false);
        }

        public PCashProfile Profile
        {
            get { return profile; }
            set { profile = value; }
        }

        /// <summary>
        /// Показывает сообщение; question - две кнопки (да/нет), иначе одна (OK). Истина - ответ «да»/«OK».
        /// </summary>
        private bool ShowMessage(string msg, string caption, bool question, string yesText, string noText)
        {
            messageLabel.Text = msg;
            Text = caption;
            yesButton.Text = yesText;
            noButton.Text = noText;
            // The no button is hidden rather than removed, which is why single-button callers
            // still pass a text for it.
            noButton.Visible = question;
            if (!question)
            {
                // Centres the lone button: (440 - 104) / 2 = 168.
                yesButton.Left = (ClientSize.Width - yesButton.Width) / 2;
                // Esc now clicks the yes button, so a one-button message closed with Esc also
                // returns true.
                CancelButton = yesButton;
            }
            // Colours are read on every show, so a profile set or changed after construction takes
            // effect on the next message. Without a profile the form keeps its current colours.
            if (profile != null)
            {
                BackColor = profile.Colors[UserColors.Background];
                ForeColor = profile.Colors[UserColors.Font];
            }
            // Any other result, such as No or Cancel from closing the window some other way,
            // counts as false.
            return ShowDialog() == DialogResult.Yes;
        }

        #region IMessageService

        public void ShowError(string msg, string caption)
        {
            ShowMessage(msg, caption, false, CultureStrings.Ok, CultureStrings.No);
        }

        public void ShowError(string msg)
        {
            ShowError(msg, CultureStrings.Error);
        }

        public void ShowAndLogException(Exception err)
        {
            // The exception is logged before the modal dialog opens, so the log entry exists even
            // while the cashier has not yet dismissed the message.
            QuaneRen.Globals.Log.Write(err, this);
            ShowError(err.Message);
        }

        public bool ShowErrorConfirm(string msg)
        {
            return ShowErrorConfirm(msg, CultureStrings.Error);
        }

        public bool ShowErrorConfirm(string msg, string caption)
        {
            return ShowMessage(msg, caption, true, CultureStrings.Yes, CultureStrings.No);
        }

        public void ShowInfo(string msg)
        {
            ShowInfo(msg, CultureStrings.Information);
        }

        public void ShowInfo(string msg, string caption)
        {
            ShowMessage(msg, caption, false, CultureStrings.Ok, CultureStrings.No);
        }

        public bool ShowQuestion(string msg)
        {
            return ShowQuestion(msg, CultureStrings.Question);
        }

        public bool ShowQuestion(string msg, string caption)
        {
            return ShowQuestion(msg, caption, CultureStrings.Yes, CultureStrings.No);
        }

        public bool ShowQuestion(string msg, string caption, string yesText, string noText)
        {
            return ShowMessage(msg, caption, true, yesText, noText);
        }

        public void ShowWarning(string msg, string caption)
        {
            ShowMessage(msg, caption, false, CultureStrings.Ok, CultureStrings.No);
        }

        public void ShowWarning(string msg)
        {
            ShowWarning(msg, CultureStrings.Warning);
        }

        public bool ShowWarningConfirm(string msg, string caption)
        {
            return ShowMessage(msg, caption, true, CultureStrings.Yes, CultureStrings.No);
        }

        public bool ShowWarningConfirm(string msg)
        {
            return ShowWarningConfirm(msg, CultureStrings.Warning);
        }

        #endregion
    }
}
