/*
 * Shows the saved connections in a details list with buttons to connect, create and delete. The
 * list is reloaded from SettingsController on launch and on entering the division, after a create
 * or delete, and whenever the last connection is saved. Launch subscribes to LastConnectionSaved
 * once, and Dispose unsubscribes. Each row keeps its ConnectionInformation in Tag, so the selected
 * row maps straight back to the loaded object. The list view is built by GetControl, so it has to
 * exist before any refresh.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ApplicationLayer;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ConnectionContextSupport;
using QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.ApplicationLayer;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport;

namespace QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.ConnectionsDivisionSupport
{
	/// <summary>
	/// Division of the saved connections: opens, creates and deletes them.
	/// </summary>
	internal class ConnectionsDivision : Division
	{
		private ListView connectionsListView;
		/// <summary>
		/// Replaced by a new list on each refresh, so a reference taken earlier through Connections
		/// keeps the old contents.
		/// </summary>
		private List<ConnectionInformation> connections = new List<ConnectionInformation>();
		/// <summary>
		/// Guards the event subscription, so repeated Launch calls add the handler only once.
		/// </summary>
		private bool subscribed;

		public ConnectionsDivision()
			: base(CultureStrings.ConnectionsDivisionName, CultureStrings.ConnectionsDivisionName, new Bitmap(16, 16), true)
		{
		}

		/// <summary>
		/// Shown connections
		/// </summary>
		public IList<ConnectionInformation> Connections
		{
			get { return connections; }
		}

		protected override Control GetControl()
		{
			Panel panel = new Panel();

			connectionsListView = new ListView();
			connectionsListView.Name = "connectionsListView";
			connectionsListView.View = View.Details;
			connectionsListView.FullRowSelect = true;
			connectionsListView.MultiSelect = false;
			connectionsListView.HideSelection = false;
			connectionsListView.Columns.Add("Соединение", 200);
			connectionsListView.Columns.Add("Сервер", 160);
			connectionsListView.Columns.Add("Порт", 70);
			connectionsListView.Columns.Add("Служба", 260);
			connectionsListView.Dock = DockStyle.Fill;
			// Double-clicking a row connects, the same as the Connect button.
			connectionsListView.DoubleClick += new EventHandler(connect_Click);

			FlowLayoutPanel buttonsPanel = new FlowLayoutPanel();
			buttonsPanel.Dock = DockStyle.Top;
			buttonsPanel.Height = 34;
			buttonsPanel.Controls.Add(CreateButton("Подключиться", new EventHandler(connect_Click)));
			buttonsPanel.Controls.Add(CreateButton("Создать...", new EventHandler(create_Click)));
			buttonsPanel.Controls.Add(CreateButton("Удалить", new EventHandler(delete_Click)));

			// The list is added before the button strip, so docking lays it out last and it fills
			// the space below the strip.
			panel.Controls.Add(connectionsListView);
			panel.Controls.Add(buttonsPanel);
			return panel;
		}

		private static Button CreateButton(string text, EventHandler click)
		{
			Button button = new Button();
			button.Text = text;
			button.AutoSize = true;
			button.Click += click;
			return button;
		}

		public override void Launch()
		{
			// With no settings controller nothing is subscribed, and a later Launch tries again.
			if (!subscribed && ServicesHelper.SettingsController != null)
			{
				ServicesHelper.SettingsController.LastConnectionSaved += new EventHandler(SettingsController_LastConnectionSaved);
				subscribed = true;
			}
			RefreshConnections();
		}

		public override bool EnterMode()
		{
			RefreshConnections();
			return true;
		}

		/// <summary>
		/// Reads the saved connections again
		/// </summary>
		public void RefreshConnections()
		{
			// With no settings controller the method returns before touching the list, so the rows
			// already shown stay as they were.
			if (ServicesHelper.SettingsController == null)
				return;

			connections = ServicesHelper.SettingsController.LoadConnections();

			connectionsListView.BeginUpdate();
			connectionsListView.Items.Clear();
			foreach (ConnectionInformation connection in connections)
			{
				ListViewItem item = new ListViewItem(connection.ConnectionName);
				item.SubItems.Add(connection.ServerName);
				item.SubItems.Add(connection.Port.ToString());
				item.SubItems.Add(SystemTypeHelper.GetTypeName(connection.SystemType));
				item.Tag = connection;
				// The connection marked IsLast starts out selected, so Connect works on it without
				// a click.
				item.Selected = connection.IsLast;
				connectionsListView.Items.Add(item);
			}
			connectionsListView.EndUpdate();
		}

		private ConnectionInformation SelectedConnection
		{
			get
			{
				return connectionsListView.SelectedItems.Count > 0 ?
					(ConnectionInformation)connectionsListView.SelectedItems[0].Tag : null;
			}
		}

		private void SettingsController_LastConnectionSaved(object sender, EventArgs e)
		{
			RefreshConnections();
		}

		private void connect_Click(object sender, EventArgs e)
		{
			ConnectionInformation connection = SelectedConnection;
			// With no row selected, the click does nothing.
			if (connection != null)
				ServicesHelper.MainFormController.Connect((ConnectionInformation)connection.Clone(), true);
		}

		private void create_Click(object sender, EventArgs e)
		{
			ServicesHelper.MainFormController.Connect();
			RefreshConnections();
		}

		private void delete_Click(object sender, EventArgs e)
		{
			ConnectionInformation connection = SelectedConnection;
			if (connection == null)
				return;

			if (MPMessage.YesNoQuestion(control, CultureStrings.ConnectionDeleteQuestion) != DialogResult.Yes)
				return;

			// The row's Tag holds the very object stored in connections, so Remove finds it; the
			// shortened list is then saved and read back.
			connections.Remove(connection);
			ServicesHelper.SettingsController.SaveConnections(connections);
			RefreshConnections();
		}

		public override void Dispose()
		{
			if (subscribed)
			{
				// Removing through a new delegate works because delegates for the same method and
				// target compare equal.
				ServicesHelper.SettingsController.LastConnectionSaved -= new EventHandler(SettingsController_LastConnectionSaved);
				subscribed = false;
			}
			base.Dispose();
		}
	}
}
