/*
 * User control for the server's journal: the refresh button loads log events through the division
 * and hands them to SystemEventsView, which owns the list's columns and filling.
 */
using System;
using System.Windows.Forms;

namespace QuaneRen.MP2003.ProcessingCenter.ProcessingServicePlugin.JournalDivisionUnits
{
    /// <summary>
    /// Журнал событий сервера обработки в том виде, в каком его загружает раздел.
    /// </summary>
    internal class JournalControl : UserControl
    {
        private JounalDivision division;
        private ListView eventsListView;
        private Button refreshButton;

        public JournalControl(JounalDivision division)
        {
            if (division == null)
            {
                throw new ArgumentNullException("division");
            }
            this.division = division;
            InitializeComponent();
            // Refresh starts disabled; the owner enables it through SetState once a connection
            // exists.
            SetState(false);
        }

        /// <summary>
        /// Перечитывает журнал с сервера (F5, кнопка, вход в раздел).
        /// </summary>
        public void RefreshEventsList(object sender, EventArgs e)
        {
            // Without a connection the call does nothing, so the list keeps whatever it showed
            // before.
            if (!division.IsConnected)
            {
                return;
            }
            SystemEventsView.Fill(eventsListView, division.LoadLogEvents(new SystemEventFilter()));
        }

        public void SetState(bool isConnected)
        {
            refreshButton.Enabled = isConnected;
        }

        /// <summary>
        /// The list is added before the top-docked button, so the button docks first and the list
        /// fills the remaining area.
        /// </summary>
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
