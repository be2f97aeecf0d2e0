/*
 * Shows server log events from the last chosen number of hours in a details list.
 * RefreshEventsList asks the division for events within a seconds limit and rebuilds the rows with
 * time, type, code and data. It has an event-handler signature, so the refresh button's Click
 * calls it directly. The refresh button starts disabled and then follows SetState.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.TSServer;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.JournalDivisionUnits
{
    /// <summary>
    /// Журнал событий сервера терминальных устройств за последние часы, которые выбрал пользователь.
    /// </summary>
    internal class JournalControl : UserControl
    {
        private JounalDivision division;
        private ListView eventsListView;
        private Panel topPanel;
        private Label periodLabel;
        private NumericUpDown periodHoursUpDown;
        private Button refreshButton;

        public JournalControl(JounalDivision division)
        {
            if (division == null)
            {
                throw new ArgumentNullException("division");
            }
            this.division = division;
            InitializeComponent();
            SetState(false);
        }

        /// <summary>
        /// Перечитывает журнал с сервера (F5, кнопка, вход в раздел).
        /// </summary>
        public void RefreshEventsList(object sender, EventArgs e)
        {
            // Without a connection the refresh does nothing, and the old rows stay.
            if (!division.IsConnected)
            {
                return;
            }
            SystemEventFilter filter = new SystemEventFilter();
            filter.UseLastSecondsLimit = true;
            // Hours become seconds. The default 24 gives 86400, and the maximum of 24 * 366 = 8784
            // hours gives 31,622,400, well inside int.
            filter.LastSecondsLimit = (int)periodHoursUpDown.Value * 3600;
            ICollection<SystemEvent> events = division.LoadLogEvents(filter);

            eventsListView.BeginUpdate();
            try
            {
                eventsListView.Items.Clear();
                foreach (SystemEvent systemEvent in events)
                {
                    ListViewItem item = new ListViewItem(systemEvent.EventTime.ToString("G"));
                    item.SubItems.Add(systemEvent.Type.ToString());
                    item.SubItems.Add(systemEvent.EventCode.ToString());
                    item.SubItems.Add(systemEvent.Data);
                    eventsListView.Items.Add(item);
                }
            }
            finally
            {
                // EndUpdate sits in finally, so the list resumes drawing even if filling it
                // throws.
                eventsListView.EndUpdate();
            }
        }

        public void SetState(bool isConnected)
        {
            refreshButton.Enabled = isConnected;
        }

        private void InitializeComponent()
        {
            this.eventsListView = new ListView();
            this.topPanel = new Panel();
            this.periodLabel = new Label();
            this.periodHoursUpDown = new NumericUpDown();
            this.refreshButton = new Button();
            this.SuspendLayout();

            this.eventsListView.View = View.Details;
            this.eventsListView.FullRowSelect = true;
            this.eventsListView.Dock = DockStyle.Fill;
            this.eventsListView.Columns.Add("Время", 140);
            this.eventsListView.Columns.Add("Вид", 80);
            this.eventsListView.Columns.Add("Код", 70);
            this.eventsListView.Columns.Add("Событие", 500);

            this.periodLabel.Text = "За последние, часов:";
            this.periodLabel.AutoSize = true;
            this.periodLabel.Location = new System.Drawing.Point(4, 8);
            this.periodHoursUpDown.Minimum = 1;
            this.periodHoursUpDown.Maximum = 24 * 366;
            this.periodHoursUpDown.Value = 24;
            this.periodHoursUpDown.Location = new System.Drawing.Point(140, 4);
            this.periodHoursUpDown.Width = 70;
            this.refreshButton.Text = "Обновить (F5)";
            this.refreshButton.Location = new System.Drawing.Point(220, 3);
            this.refreshButton.Width = 110;
            this.refreshButton.Click += new EventHandler(this.RefreshEventsList);

            this.topPanel.Dock = DockStyle.Top;
            this.topPanel.Height = 30;
            this.topPanel.Controls.Add(this.periodLabel);
            this.topPanel.Controls.Add(this.periodHoursUpDown);
            this.topPanel.Controls.Add(this.refreshButton);

            this.Controls.Add(this.eventsListView);
            this.Controls.Add(this.topPanel);
            this.Dock = DockStyle.Fill;
            this.ResumeLayout(false);
        }
    }
}
