/*
 * Shows the server's synchronization clients and, while its timer runs, reloads them every two
 * seconds. The owner calls StartTimer when the list should be live and StopTimer otherwise; each
 * load maps server records to binding items and rebuilds the list rows from them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCenter.Service;

namespace QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.SynchronizationClientsDivisionUnits
{
    /// <summary>
    /// Клиенты синхронизации сервера обработки; пока запущен таймер, список перечитывается с сервера.
    /// </summary>
    internal class SynchronizationClientsControl : UserControl
    {
        private SynchronizationClientsDivision division;
        private ListView clientsListView;
        private Timer refreshTimer;

        public SynchronizationClientsControl(SynchronizationClientsDivision division)
        {
            if (division == null)
            {
                throw new ArgumentNullException("division");
            }
            this.division = division;
            InitializeComponent();
        }

        public void StartTimer()
        {
            // Loads once immediately so the list is filled without waiting for the first
            // two-second tick.
            RefreshClients();
            refreshTimer.Start();
        }

        public void StopTimer()
        {
            refreshTimer.Stop();
        }

        private void RefreshClients()
        {
            if (!division.IsConnected)
            {
                return;
            }
            // All records are converted before the list is touched, so a failing server call
            // leaves the old rows in place.
            List<BindingItem> items = new List<BindingItem>();
            foreach (ProcessingSyncInfo info in division.GetProcessingSyncClients())
            {
                items.Add(new BindingItem(info));
            }
            clientsListView.BeginUpdate();
            try
            {
                clientsListView.Items.Clear();
                foreach (BindingItem item in items)
                {
                    // Sub-items follow the column order created in InitializeComponent: system
                    // code, system, computer, last sync, received/sent, state.
                    ListViewItem row = new ListViewItem(item.SystemId);
                    row.SubItems.Add(item.SystemName);
                    row.SubItems.Add(item.HostName);
                    row.SubItems.Add(item.LastSyncTime);
                    row.SubItems.Add(item.ReceivedSend);
                    row.SubItems.Add(item.SyncStatus);
                    clientsListView.Items.Add(row);
                }
            }
            finally
            {
                clientsListView.EndUpdate();
            }
        }

        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            // Stopping during the refresh keeps slow server calls from overlapping and makes the
            // two seconds count from the end of each refresh.
            refreshTimer.Stop();
            RefreshClients();
            refreshTimer.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                refreshTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.clientsListView = new ListView();
            this.refreshTimer = new Timer();
            this.SuspendLayout();

            this.clientsListView.View = View.Details;
            this.clientsListView.FullRowSelect = true;
            this.clientsListView.GridLines = true;
            this.clientsListView.Dock = DockStyle.Fill;
            this.clientsListView.Columns.Add("Код системы", 90);
            this.clientsListView.Columns.Add("Система", 160);
            this.clientsListView.Columns.Add("Компьютер", 140);
            this.clientsListView.Columns.Add("Последняя синхронизация", 150);
            this.clientsListView.Columns.Add("Принято/отправлено", 120);
            this.clientsListView.Columns.Add("Состояние", 120);

            this.refreshTimer.Interval = 2000;
            this.refreshTimer.Tick += new EventHandler(this.refreshTimer_Tick);

            this.Controls.Add(this.clientsListView);
            this.Dock = DockStyle.Fill;
            this.ResumeLayout(false);
        }
    }
}
