/*
 * Presenter for the local profile controller. Besides the menu entry data, it builds a modal
 * password dialog in code each time one is asked for. It returns the typed text only when the user
 * confirms. The dialog is modal, topmost and titled with the controller's name, and it is disposed
 * as soon as it closes.
 */
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.GlobalResources;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Profile;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Profile
{
    public class PCashProfilePresenter : PCashDeskPresenter<PCashProfileController, IPCashProfilePresenter, PCashProfileView>, IPCashProfilePresenter
    {
        public PCashProfilePresenter(MainFormView mainForm, PCashProfileController controller)
            : base(mainForm, controller)
        {
        }

        /// <summary>
        /// Спрашивает пароль администратора в окне поверх всех.
        /// </summary>
        public bool ShowAdminPasswordView(out string password)
        {
            // A form shown with ShowDialog is not disposed when it closes. The using block
            // disposes it, together with its controls, after the answer has been read.
            using (Form form = new Form())
            {
                TextBox box = new TextBox();
                box.UseSystemPasswordChar = true;
                box.Dock = DockStyle.Top;
                box.Font = new Font("Arial", 14F);
                Label label = new Label();
                label.Dock = DockStyle.Top;
                label.Text = CultureStrings.AdminPassword;
                FlowLayoutPanel buttons = new FlowLayoutPanel();
                buttons.Dock = DockStyle.Bottom;
                // Right-to-left flow puts the first added button, cancel, at the right edge, with
                // OK to its left.
                buttons.FlowDirection = FlowDirection.RightToLeft;
                buttons.Height = 40;
                Button cancel = new Button();
                cancel.Text = CultureStrings.Back;
                cancel.DialogResult = DialogResult.Cancel;
                Button ok = new Button();
                ok.Text = CultureStrings.Ok;
                ok.DialogResult = DialogResult.OK;
                buttons.Controls.Add(cancel);
                buttons.Controls.Add(ok);
                // Docking runs in reverse order of addition. The buttons take the bottom, then the
                // label takes the top, and the box docks below the label.
                form.Controls.Add(box);
                form.Controls.Add(label);
                form.Controls.Add(buttons);
                // Enter confirms and Esc cancels. Because both buttons carry a DialogResult, a
                // click also closes the dialog.
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.ClientSize = new Size(360, 110);
                // TopMost keeps the dialog above the full-screen main form.
                form.TopMost = true;
                form.Text = Controller.ControllerInfo.Name;
                bool result = form.ShowDialog() == DialogResult.OK;
                // The text is read before the using block disposes the box. On cancel the password
                // is null, so callers must check the result first.
                password = result ? box.Text : null;
                return result;
            }
        }

        public ControllerInfo ControllerInfo
        {
            get
            {
                ControllerInfo info = new ControllerInfo();
                info.Name = CultureStrings.PCashProfileControllerName;
                info.Description = CultureStrings.PCashProfileControllerDesc;
                info.Picture = PictureResources.AdministrationPicture;
                info.SmallPicture = PictureResources.AdministrationPictureSmall;
                return info;
            }
        }
    }
}
