/*
 * User control for the server's system events: its refresh button loads events through the
 * division with a new SystemEventFilter and passes them to SystemEventsView for display.
 */
using System;
using System.Windows.Forms;

namespace QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.SystemEventsDivisionUnits
{
    /// <summary>
    /// Системные события сервера обработки в том виде, в каком их загружает раздел.
    /// </summary>
    internal class EventsControl : UserControl
    {
        private SystemEventsDivision division;
        private ListView eventsListView;
        private Button refreshButton;

        public EventsControl(SystemEventsDivision division)
        {
            if (division == null)
            {
                throw new ArgumentNullException("division");
            }
            this.division = division;
            InitializeComponent();
            // Refresh stays disabled until SetState(true) reports a connection.
            SetState(false);
        }

        /// <summary>
        /// Перечитывает системные события с сервера (F5, кнопка, вход в раздел).
        /// </summary>
        public void RefreshEventsList(object sender, EventArgs e)
        {
            // When not connected the call returns and the previous events stay visible.
            if (!division.IsConnected)
            {
                return;
            }
            // Fill clears the list first, so each refresh replaces the rows rather than appending.
            SystemEventsView.Fill(eventsListView, division.LoadEvents(new SystemEventFilter()));
        }

        public void SetState(bool isConnected)
        {
            refreshButton.Enabled = isConnected;
        }

        private void InitializeComponent()
        {
            this.eventsListView = SystemEventsView.CreateListView();
            this.refreshButton = new Button();
            this.SuspendLayout();

            this.refreshButton.Text = "Обновить (F5)";
            this.refreshButton.Dock = DockStyle.Top;
            this.refreshButton.Click += new EventHandler(this.RefreshEventsList);

            this.Controls.Add(this.eventsListView);
            this.Controls.Add(this.refreshButton);
            this.Dock = DockStyle.Fill;
            this.ResumeLayout(false);
        }
    }
}
