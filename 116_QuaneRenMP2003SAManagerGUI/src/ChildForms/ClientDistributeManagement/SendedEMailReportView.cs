/*
 * Shows the outcome of a mailing as a modal dialog. The constructor builds a top label, a grid of
 * failed sends filling the middle, and a close button at the bottom. Execute puts the sent count
 * and the failure list into them, then blocks in ShowDialog until the user closes the dialog.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientDistributeManagement
{
    /// <summary>
    /// Итог рассылки: сколько писем отправлено и кому не удалось отправить (с причиной).
    /// </summary>
    public class SendedEMailReportView : Form
    {
        private readonly Label countLabel = new Label();
        private readonly DataGridView errorsGridView = new DataGridView();

        public SendedEMailReportView()
        {
            Text = "Результат рассылки";
            ClientSize = new Size(560, 320);
            StartPosition = FormStartPosition.CenterParent;

            countLabel.Name = "countLabel";
            countLabel.Dock = DockStyle.Top;
            countLabel.Height = 28;
            countLabel.TextAlign = ContentAlignment.MiddleLeft;

            errorsGridView.Name = "errorsGridView";
            errorsGridView.Dock = DockStyle.Fill;
            errorsGridView.ReadOnly = true;
            errorsGridView.AllowUserToAddRows = false;
            errorsGridView.RowHeadersVisible = false;
            errorsGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;

            Button closeButton = new Button();
            closeButton.Text = "Закрыть";
            closeButton.DialogResult = DialogResult.OK;
            closeButton.Dock = DockStyle.Bottom;
            // CancelButton makes Esc close the dialog. The button's DialogResult makes a click
            // close it too.
            CancelButton = closeButton;

            // The Fill grid is added first so that it docks last. It then takes only the space
            // left between the top label and the bottom button.
            Controls.Add(errorsGridView);
            Controls.Add(countLabel);
            Controls.Add(closeButton);
        }

        public void Execute(int emailSendedCount, List<SendingErrorInfo> emailErrors)
        {
            string format = UIResourceManager.GetString((int)Consts.ResourceKeys.Common.SendedEmailCount);
            // If the resource string is missing, "{0}" is used as the format, so a count of 12
            // shows as just "12".
            countLabel.Text = string.Format(format ?? "{0}", emailSendedCount);
            // The grid is bound to a new list holding the caller's items, so later adds or removes
            // on the caller's list do not reach the grid.
            errorsGridView.DataSource = new List<SendingErrorInfo>(emailErrors);
            ShowDialog();
        }
    }
}
