/*
 * Shows a modal dialog for a group's name, active flag and connection, and hands back a new Group
 * only when the user presses OK. The constructor copies the group's id and connection into fields.
 * The connection button runs the controller's selection and updates that field. SetGroup then
 * builds the result from the fields and the controls.
 */
using System;
using System.Windows.Forms;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSql.GUI
{
	/// <summary>
	/// Правка группы: имя, активность, соединение (выбор из списка соединений).
	/// </summary>
	internal class GroupForm : Form
	{
		private readonly TextBox nameTextBox = new TextBox();
		private readonly CheckBox activeCheckBox = new CheckBox();
		private readonly Button connectionButton = new Button();
		private readonly ConnectionsController connectionsController;
		/// <summary>
		/// Id of the edited group, kept so the returned copy has the same id; the dialog never
		/// shows or changes it.
		/// </summary>
		private readonly int dbId;
		/// <summary>
		/// The current choice; null when the group has none, which the button shows as "...".
		/// </summary>
		private Connection connection;

		private GroupForm(Group group, ConnectionsController connectionsController, bool isReadOnly)
		{
			this.connectionsController = connectionsController;
			dbId = group.DbId;
			connection = group.Connection;
			DialogLayout layout = new DialogLayout(this, "Группа");
			layout.Add("Имя", nameTextBox).Text = group.Name;
			layout.Add("Активна", activeCheckBox).Checked = group.IsActive;
			layout.Add("Соединение", connectionButton);
			ShowConnection();
			connectionButton.Click += new EventHandler(ConnectionButtonClick);
			nameTextBox.ReadOnly = isReadOnly;
			// In read-only mode the name can still be selected and copied but not typed into, and
			// the flag and the connection button are disabled.
			activeCheckBox.Enabled = connectionButton.Enabled = !isReadOnly;
			layout.AddButtons(isReadOnly);
		}

		private void ShowConnection()
		{
			connectionButton.Text = connection == null ? "..." : connection.Name;
		}

		private void ConnectionButtonClick(object sender, EventArgs e)
		{
			// Selection starts from the current connection or, if the group has none, from the
			// first listed one; with no connections at all the click does nothing.
			Connection selected = connection ?? (connectionsController.Connections.Count > 0 ? connectionsController.Connections[0] : null);
			if (selected != null && connectionsController.SelectConnection(ref selected))
			{
				connection = selected;
				ShowConnection();
			}
		}

		/// <summary>
		/// По OK группа заменяется изменённой копией.
		/// </summary>
		public static DialogResult SetGroup(ref Group group, ConnectionsController connectionsController, bool isReadOnly)
		{
			using (GroupForm form = new GroupForm(group, connectionsController, isReadOnly))
			{
				DialogResult result = form.ShowDialog();
				// The name is trimmed, so "  Sales " is stored as "Sales". The passed-in group is
				// never changed; on Cancel the ref still holds it.
				if (result == DialogResult.OK)
					group = new Group(form.dbId, form.connection, form.nameTextBox.Text.Trim(), form.activeCheckBox.Checked);
				return result;
			}
		}
	}
}
