/*
 * Shows synchronization events loaded from a SynchronizationDivision in a grid, with a details
 * panel for the selected row and a time-window filter in minutes. RefreshEventsList asks the
 * division for events matching the filter, copies them into the events field and binds that list
 * to sysLogDataSource. The grid reads the bound list through its columns, while cell painting
 * reads the same events field by row index, so both must hold the same list in the same order. The
 * minutes text box and the filter's LastSecondsLimit are kept in step by ReflectFilter and the
 * Validating handler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;


namespace QuaneRen.MP2003.TSServer.TSServerPlugin.SynchronizationDivisionUnits
{
	internal partial class SynchronizationEventsControl : UserControl
	{
		SynchronizationDivision systemEventsDivision;
		List<SystemEvent> events;
		SystemEventFilter filter;
		public SynchronizationEventsControl(SynchronizationDivision systemEventsDivision)
		{
			if (systemEventsDivision == null)
			{
				throw new ArgumentNullException("systemEventsDivision");
			}

            this.systemEventsDivision = systemEventsDivision;
            
            InitializeComponent();

            this.sysLogDataGridView.AutoGenerateColumns = false;
            this.sysLogDataGridView.DefaultCellStyle.SelectionBackColor = Color.DarkBlue;
			// The filter starts at 6000 seconds, which ReflectFilter shows as 100 minutes.
			filter = new SystemEventFilter();
			filter.LastSecondsLimit = 6000;
			ReflectFilter();
            // The grid is bound to an empty list so it has no rows until the first refresh.
            this.sysLogDataSource.DataSource = new List<SystemEvent>();

			// Приводим к левой границе элемент заголовка окна.
			filterPictureBox.Location = new Point(filterPictureBox.Location.X - lastMinutesLabel.Size.Width, filterPictureBox.Location.Y);
		}

		#region event handling
		public void RefreshEventsList(object sender, EventArgs e)
		{
			// While disconnected nothing is loaded and the grid keeps its previous contents.
			if (systemEventsDivision.IsConnected)
			{
                ICollection<SystemEvent> events = systemEventsDivision.LoadEvents(filter);

                // A null result from LoadEvents becomes an empty list, so the events field is
                // never null after a connected refresh.
                if (events != null)
                {
                    this.events = new List<SystemEvent>(events);
                }
                else
                {
                    this.events = new List<SystemEvent>();
                }

                if (this.events != null)
                {
                    sysLogDataSource.DataSource = this.events;
                }
			}
		}

        /// <summary>
        /// Очистка списка записей.
        /// </summary>
        public void ClearList()
        {
            sysLogDataSource.DataSource = new List<SystemEvent>();
        }

        /// <summary>
        /// Устанавливает состояние контрола в зависимости от состояния подключения.
        /// </summary>
		public void SetState(bool connected)
		{
			this.refreshButton.Enabled = connected;
			this.refreshButtonBig.Enabled = connected;
			this.lastMinutesLimitTextBox.Enabled = connected;
		}

		/// <summary>
		/// Fills the details panel whenever the binding source's current item changes, and clears
		/// it when there is none.
		/// </summary>
		private void ReflectCurrentitem(object sender, EventArgs e)
		{
			if (sysLogDataSource.Current != null)
			{
				SystemEvent currentEvent = sysLogDataSource.Current as SystemEvent;
				if (currentEvent == null)
				{
					// Any bound item that is not a SystemEvent is treated as an error.
					throw new InvalidCastException();
				}

				dateTimeTextBox.Text = currentEvent.EventTime.ToString();
				systemIdTextBox.Text = currentEvent.SystemId.ToString();
				areaIdTextBox.Text = currentEvent.AreaId.ToString();
				switch (currentEvent.Type)
				{
					case SystemEventType.Info:
						eventTypeTextBox.Text = CultureStrings.SysLogMessageEventTypeName;
						break;

					case SystemEventType.Warning:
						eventTypeTextBox.Text = CultureStrings.SysLogWarningEventTypeName;
						break;

					case SystemEventType.Error:
						eventTypeTextBox.Text = CultureStrings.SysLogErrorEventTypeName;
						break;
				}

				eventDescriptionTextBox.Text = currentEvent.Data;
			}
			else
			{
				dateTimeTextBox.Text = string.Empty;
				systemIdTextBox.Text = string.Empty;
				areaIdTextBox.Text = string.Empty;
				eventTypeTextBox.Text = string.Empty;
				eventDescriptionTextBox.Text = string.Empty;
			}
		}

		/// <summary>
		/// Colors each data row by event type; header cells have RowIndex -1 and are skipped.
		/// </summary>
		private void dataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			int rowIndex = e.RowIndex;
			if (rowIndex >= 0)
			{
				// Row index maps straight into the events field, which is the list bound by
				// RefreshEventsList.
				switch (events[rowIndex].Type)
				{
					case SystemEventType.Info:
						e.CellStyle.BackColor = Color.White;
						break;

					case SystemEventType.Warning:
						e.CellStyle.BackColor = Color.LightGoldenrodYellow;
						break;

					case SystemEventType.Error:
						e.CellStyle.BackColor = Color.FromArgb(254, 129, 141);
						break;

					default:
						throw new InvalidOperationException();
				}
			}
		}

		private void lastMinutesLimitTextBox_Validating(object sender, CancelEventArgs e)
		{
			int minutes;
			// Text that is not an integer is replaced with the filter's current value, so the box
			// never keeps an unapplied entry.
			if (!int.TryParse(lastMinutesLimitTextBox.Text, out minutes))
			{
				ReflectFilter();
				return;
			}

			// Minutes are stored as seconds, e.g. 5 becomes 300.
			filter.LastSecondsLimit = minutes * 60;
		}

		private void ReflectFilter()
		{
			// Integer division drops leftover seconds, e.g. 90 seconds shows as 1.
			lastMinutesLimitTextBox.Text = (filter.LastSecondsLimit / 60).ToString();
		}

		private void lastMinutesLimitTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter applies the typed limit first, then reloads so the new window takes effect at
			// once.
			if (e.KeyCode == Keys.Enter)
			{
				lastMinutesLimitTextBox_Validating(this, new CancelEventArgs());
				RefreshEventsList(this, EventArgs.Empty);
			}
		}
		#endregion
	}
}
