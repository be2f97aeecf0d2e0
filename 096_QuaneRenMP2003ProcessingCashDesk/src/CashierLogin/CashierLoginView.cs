/*
 * Login window for the cashier. A password typed into the box and sent by Enter or the login
 * button, and a message arriving through AutorizationMessage, all go to the same Login method. A
 * failed login clears and refocuses the box; what happens on success is left to the controller.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.ProcessingCashDesk.Controllers.CashierLogin;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIControlls;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.CashierLogin
{
    /// <summary>
    /// Окно входа кассира: пароль с клавиатуры (Enter или «Войти») или код ключа с устройства авторизации.
    /// Закрыть окно без входа нельзя.
    /// </summary>
    public class CashierLoginView : DialogBoxBaseForm<CashierLoginController, ICashierLoginPresenter>
    {
        private TextBox passwordBox;
        private Label passwordLabel;

        public CashierLoginView()
            : base()
        {
            btnBack.Visible = false;
            // The handler reads passwordBox when clicked, so it can be attached before the box is
            // created.
            AddButton(CultureStrings.Login, delegate { Login(passwordBox.Text); });
            passwordBox = new TextBox();
            passwordBox.Name = "passwordBox";
            passwordBox.UseSystemPasswordChar = true;
            passwordBox.Width = 200;
            passwordBox.Font = new Font("Arial", 14F);
            passwordBox.KeyDown += new KeyEventHandler(passwordBox_KeyDown);
            buttonPanel.Controls.Add(passwordBox);
            passwordLabel = new Label();
            passwordLabel.AutoSize = true;
            passwordLabel.Font = new Font("Arial", 14F);
            passwordLabel.Text = CultureStrings.Password;
            buttonPanel.Controls.Add(passwordLabel);
            AutorizationMessage += new EventHandler<StringMessageEventArgs>(CashierLoginView_AutorizationMessage);
        }

        protected override void InitView()
        {
            base.InitView();
            textLabel.Text = Controller.ControllerInfo.Description;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Focus is set once the form is shown, so typing goes straight into the password box.
            passwordBox.Focus();
        }

        private void Login(string password)
        {
            if (!Controller.Login(password))
            {
                passwordBox.Text = string.Empty;
                passwordBox.Focus();
            }
        }

        private void passwordBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Marked handled so the text box does not act on Enter itself after the login
                // attempt.
                e.Handled = true;
                Login(passwordBox.Text);
            }
        }

        private void CashierLoginView_AutorizationMessage(object sender, StringMessageEventArgs e)
        {
            // The message text is used as the password, exactly as if it had been typed.
            Login(e.Message);
        }
    }
}
