/*
 * Asks for a new password twice in a small fixed tool window. OK keeps the form open until
 * okButton_Click's checks pass, and GetPassword hands the text back only when the dialog ends with
 * OK. Cancel, Esc or closing the window leave the caller's value unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
    /// <summary>
    /// Ввод пароля дважды: пароль принимается, если он не пуст и оба ввода совпадают.
    /// </summary>
    public class PasswordForm : Form
    {
        private readonly TextBox passwordTextBox = new TextBox();
        private readonly TextBox confirmTextBox = new TextBox();

        public PasswordForm()
        {
            Text = "Пароль";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            // Manual placement: the form opens at its Location, which is left to the caller to
            // set.
            StartPosition = FormStartPosition.Manual;
            ClientSize = new Size(240, 100);
            passwordTextBox.PasswordChar = '*';
            passwordTextBox.Location = new Point(8, 8);
            passwordTextBox.Width = 224;
            confirmTextBox.PasswordChar = '*';
            confirmTextBox.Location = new Point(8, 36);
            confirmTextBox.Width = 224;
            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.Location = new Point(76, 68);
            // okButton has no DialogResult of its own, so pressing it or Enter leaves the form
            // open until the handler sets one.
            okButton.Click += new EventHandler(okButton_Click);
            Button cancelButton = new Button();
            cancelButton.Text = "Отмена";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(156, 68);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            Controls.AddRange(new Control[] { passwordTextBox, confirmTextBox, okButton, cancelButton });
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // The password is not trimmed, so spaces alone pass this check and must match exactly
            // in both boxes.
            if (passwordTextBox.Text.Length == 0)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Consts.ResourceKeys.PasswordForm.PasswordFieldIsEmptyMessageText));
                return;
            }
            if (passwordTextBox.Text != confirmTextBox.Text)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Consts.ResourceKeys.PasswordForm.PasswordsAreNotEqualMessageText));
                return;
            }
            // Setting DialogResult closes the modal form and makes ShowDialog return OK.
            DialogResult = DialogResult.OK;
        }

        /// <summary>Спрашивает пароль; при OK password — введённый, иначе прежний.</summary>
        public DialogResult GetPassword(ref string password)
        {
            DialogResult result = ShowDialog();
            if (result == DialogResult.OK)
                password = passwordTextBox.Text;
            return result;
        }
    }
}
