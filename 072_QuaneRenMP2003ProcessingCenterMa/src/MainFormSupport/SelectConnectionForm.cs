/*
 * Edits the connection to open in a modal dialog. The name box lists the saved connections;
 * picking one fills in its server and port, and typing a new name makes a new entry. OK trims and
 * checks the name and server, updates or adds the matching saved entry, and saves the whole list.
 * It then returns a clone of that entry through the ref argument. Every port put into the port box
 * is clamped to the box's range.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ConnectionContextSupport;
using QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.ApplicationLayer;

namespace QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.MainFormSupport
{
	/// <summary>
	/// Chooses the connection to open: a saved one by its name, or a new one, which is added to
	/// the saved connections.
	/// </summary>
	internal class SelectConnectionForm : Form
	{
		private List<ConnectionInformation> connections;
		private ConnectionInformation result;

		private Label nameLabel;
		private ComboBox nameComboBox;
		private Label serverLabel;
		private TextBox serverTextBox;
		private Label portLabel;
		private NumericUpDown portNumericUpDown;
		private Button okButton;
		private Button cancelButton;

		private SelectConnectionForm(ConnectionInformation connectionInformation)
		{
			InitializeComponent();

			// InitializeComponent must run first, because it creates the boxes filled here.
			connections = ServicesHelper.SettingsController.LoadConnections();
			foreach (ConnectionInformation connection in connections)
				nameComboBox.Items.Add(connection.ConnectionName);

			nameComboBox.Text = connectionInformation.ConnectionName;
			serverTextBox.Text = connectionInformation.ServerName;
			// Value rejects numbers outside Minimum and Maximum, so the port is clamped to 1 to
			// 65535 first: 0 becomes 1 and 70000 becomes 65535.
			portNumericUpDown.Value = Math.Max(portNumericUpDown.Minimum,
				Math.Min(portNumericUpDown.Maximum, connectionInformation.Port));
		}

		/// <summary>
		/// Shows the dialog
		/// </summary>
		/// <param name="connectionInformation">
		/// Connection shown at first; the chosen one on return
		/// </param>
		/// <returns><b>true</b> if a connection is chosen</returns>
		public static bool SelectConnection(ref ConnectionInformation connectionInformation)
		{
			if (connectionInformation == null)
				throw new ArgumentNullException("connectionInformation");

			using (SelectConnectionForm form = new SelectConnectionForm(connectionInformation))
			{
				if (ConsoleBaseServicesHelper.Instance.ModalFormController.ShowModalForm(form) != DialogResult.OK)
					return false;

				// On cancel the ref argument keeps the caller's object; on OK it is replaced by
				// the clone made in okButton_Click.
				connectionInformation = form.result;
				return true;
			}
		}

		private ConnectionInformation FindConnection(string name)
		{
			foreach (ConnectionInformation connection in connections)
				if (connection.ConnectionName == name)
					return connection;
			return null;
		}

		private void nameComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			ConnectionInformation connection = FindConnection(nameComboBox.Text);
			if (connection != null)
			{
				serverTextBox.Text = connection.ServerName;
				portNumericUpDown.Value = Math.Max(portNumericUpDown.Minimum,
					Math.Min(portNumericUpDown.Maximum, connection.Port));
			}
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			string name = nameComboBox.Text.Trim();
			string server = serverTextBox.Text.Trim();
			// A blank or whitespace-only value keeps the dialog open after the warning.
			if (name.Length == 0 || server.Length == 0)
			{
				MPMessage.ShowWarning(this, CultureStrings.IncorrectParameterValue);
				return;
			}

			ConnectionInformation connection = FindConnection(name);
			if (connection == null)
			{
				connection = new ConnectionInformation();
				connection.ConnectionName = name;
				connections.Add(connection);
			}
			connection.ServerName = server;
			connection.Port = (int)portNumericUpDown.Value;

			// The list is saved with the chosen connection in it; it is marked as the last one
			// once the connection succeeds.
			ServicesHelper.SettingsController.SaveConnections(connections);

			result = (ConnectionInformation)connection.Clone();
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// The OK button has no DialogResult, so the dialog closes only after okButton_Click
		/// accepts the input. Enter runs the same check through AcceptButton.
		/// </summary>
		private void InitializeComponent()
		{
			nameLabel = new Label();
			nameComboBox = new ComboBox();
			serverLabel = new Label();
			serverTextBox = new TextBox();
			portLabel = new Label();
			portNumericUpDown = new NumericUpDown();
			okButton = new Button();
			cancelButton = new Button();

			nameLabel.Text = "Соединение:";
			nameLabel.SetBounds(12, 15, 100, 20);
			nameComboBox.Name = "nameComboBox";
			nameComboBox.DropDownStyle = ComboBoxStyle.DropDown;
			nameComboBox.SetBounds(118, 12, 220, 21);
			nameComboBox.SelectedIndexChanged += new EventHandler(nameComboBox_SelectedIndexChanged);

			serverLabel.Text = "Сервер:";
			serverLabel.SetBounds(12, 44, 100, 20);
			serverTextBox.Name = "serverTextBox";
			serverTextBox.SetBounds(118, 41, 220, 20);

			portLabel.Text = "Порт:";
			portLabel.SetBounds(12, 73, 100, 20);
			portNumericUpDown.Name = "portNumericUpDown";
			portNumericUpDown.Minimum = 1;
			portNumericUpDown.Maximum = 65535;
			portNumericUpDown.SetBounds(118, 70, 90, 20);

			okButton.Name = "okButton";
			okButton.Text = "Подключить";
			okButton.SetBounds(182, 106, 75, 25);
			okButton.Click += new EventHandler(okButton_Click);

			cancelButton.Name = "cancelButton";
			cancelButton.Text = "Отмена";
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.SetBounds(263, 106, 75, 25);

			Text = "Подключение к серверу";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(350, 143);
			AcceptButton = okButton;
			CancelButton = cancelButton;
			Controls.AddRange(new Control[] {
				nameLabel, nameComboBox, serverLabel, serverTextBox, portLabel, portNumericUpDown,
				okButton, cancelButton });
		}
	}
}
