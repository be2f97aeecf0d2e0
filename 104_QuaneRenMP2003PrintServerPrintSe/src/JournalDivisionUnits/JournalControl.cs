/*
 * Shows the print server's log in a three-column list of time, type and message, loaded from the
 * division on demand. The constructor reads the division's connection state once; after that the
 * owner must call SetState. Refreshing does nothing while disconnected.
 */
using System;
using System.Windows.Forms;

namespace QuaneRen.MP2003.PrintServer.PrintServerPlugin.JournalDivisionUnits
{
    /// <summary>
    /// The print server's journal: its events, newest first, as the division loads them.
    /// </summary>
    internal class JournalControl : UserControl
    {
        private JounalDivision division;
        private ListView eventsListView;
        private ColumnHeader timeColumn;
        private ColumnHeader typeColumn;
        private ColumnHeader messageColumn;
        private Button refreshButton;

        public JournalControl(JounalDivision division)
        {
            if (division == null)
            {
                throw new ArgumentNullException("division");
            }
            this.division = division;
            InitializeComponent();
            SetState(division.IsConnected);
        }

        /// <summary>
        /// Reloads the events from the server (F5, the button, entering the division).
        /// </summary>
        public void RefreshEventsList(object sender, EventArgs e)
        {
            if (!division.IsConnected)
            {
                return;
            }
            // BeginUpdate, with EndUpdate in finally, stops redraws during the reload and restores
            // them even when loading throws. In that case the cleared list stays empty or partly
            // filled.
            eventsListView.BeginUpdate();
            try
            {
                eventsListView.Items.Clear();
                // A default SystemEventFilter is passed, so the list shows whatever the division
                // returns for it, in the returned order.
                foreach (SystemEvent systemEvent in division.LoadLogEvents(new SystemEventFilter()))
                {
                    ListViewItem item = new ListViewItem(systemEvent.EventTimeString);
                    item.SubItems.Add(systemEvent.Type.ToString());
                    item.SubItems.Add(systemEvent.Data);
                    eventsListView.Items.Add(item);
                }
            }
            finally
            {
                eventsListView.EndUpdate();
            }
        }

        /// <summary>
        /// Connected: the journal can be refreshed.
        /// </summary>
        public void SetState(bool isConnected)
        {
            // Only the button follows the state; RefreshEventsList checks IsConnected itself.
            refreshButton.Enabled = isConnected;
        }

        private void InitializeComponent()
        {
            this.eventsListView = new ListView();
            this.timeColumn = new ColumnHeader();
            this.typeColumn = new ColumnHeader();
            this.messageColumn = new ColumnHeader();
            this.refreshButton = new Button();
            this.SuspendLayout();

            this.timeColumn.Text = "Время";
            this.timeColumn.Width = 140;
            this.typeColumn.Text = "Тип";
            this.typeColumn.Width = 90;
            this.messageColumn.Text = "Сообщение";
            this.messageColumn.Width = 500;

            this.eventsListView.Columns.AddRange(new ColumnHeader[] { this.timeColumn, this.typeColumn, this.messageColumn });
            this.eventsListView.Dock = DockStyle.Fill;
            this.eventsListView.FullRowSelect = true;
            this.eventsListView.View = View.Details;

            this.refreshButton.Dock = DockStyle.Top;
            this.refreshButton.Text = "Обновить (F5)";
            this.refreshButton.Click += new EventHandler(this.RefreshEventsList);

            this.Controls.Add(this.eventsListView);
            this.Controls.Add(this.refreshButton);
            this.Name = "JournalControl";
            this.Size = new System.Drawing.Size(740, 400);
            this.ResumeLayout(false);
        }
    }
}
