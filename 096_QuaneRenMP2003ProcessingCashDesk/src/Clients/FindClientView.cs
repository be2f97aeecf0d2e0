/*
 * Runs one client search session per showing. InitView opens the session with BeginFindClient and
 * shows its result, and every change of the search text calls FindClient again. The comment button
 * calls FindClientByComment with the same text. When the child is hidden, EndFindClient closes the
 * session, so Begin and End pair up around each showing. Every result goes through ShowClients,
 * and Choose hands the selected client back to the controller.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Clients
{
    using Entities = QuaneRen.MP2003.Entities;

    /// <summary>
    /// Поиск клиента: по началу имени (список сужается при вводе) или по комментарию к счёту; «Выбрать» отдаёт
    /// клиента контроллеру.
    /// </summary>
    public class FindClientView : DialogBoxBaseForm<FindClientController, IFindClientPresenter>
    {
        private TextBox searchBox;
        private ListBox clients;

        public FindClientView()
            : base()
        {
            AddButton(CultureStrings.Choose, delegate { Choose(); });
            // Uses the current search text untrimmed and replaces the list with the comment
            // matches.
            AddButton(CultureStrings.FindByComment, delegate { ShowClients(Controller.FindClientByComment(searchBox.Text)); });
            textLabel.Visible = false;
            clients = new ListBox();
            clients.Name = "clients";
            clients.Dock = DockStyle.Fill;
            clients.Font = new Font("Arial", 12F);
            clients.DisplayMember = "ClientName";
            clients.DoubleClick += delegate { Choose(); };
            searchBox = new TextBox();
            searchBox.Name = "searchBox";
            searchBox.Dock = DockStyle.Top;
            searchBox.Font = new Font("Arial", 14F);
            searchBox.TextChanged += new EventHandler(searchBox_TextChanged);
            Controls.Add(clients);
            Controls.Add(searchBox);
            // Поиск под заголовком, список - на остальном месте.
            searchBox.BringToFront();
            clients.BringToFront();
            ChildHided += delegate { Controller.EndFindClient(); };
        }

        protected override void InitView()
        {
            base.InitView();
            ShowClients(Controller.BeginFindClient());
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Focus moves to the search box once the form is shown, so typing starts a search at
            // once.
            searchBox.Focus();
        }

        private void ShowClients(Entities.Client[] found)
        {
            clients.Items.Clear();
            // A null result simply leaves the list empty.
            if (found != null)
            {
                foreach (Entities.Client client in found)
                {
                    clients.Items.Add(client);
                }
            }
            if (clients.Items.Count > 0)
            {
                clients.SelectedIndex = 0;
            }
        }

        private void Choose()
        {
            Entities.Client client = clients.SelectedItem as Entities.Client;
            if (client != null)
            {
                Controller.SetSelectedClient(client);
            }
        }

        private void searchBox_TextChanged(object sender, EventArgs e)
        {
            // This runs on every keystroke, so each typed character replaces the list with a fresh
            // FindClient result.
            ShowClients(Controller.FindClient(searchBox.Text));
        }
    }
}
