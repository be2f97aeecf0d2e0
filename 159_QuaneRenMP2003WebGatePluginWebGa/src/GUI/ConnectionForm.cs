/*
 * Edits one database connection in a modal dialog laid out by DialogLayout. The form is created
 * only through SetConnection, which shows it and on OK builds a new Connection from the fields
 * while keeping the original database id. The test button opens and closes a connection using
 * whatever the fields hold at that moment.
 */
using System;
using System.Windows.Forms;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSql.GUI
{
	/// <summary>
	/// Правка соединения: тип СУБД, сервер, база, пользователь, пароль; проверка подключения.
	/// </summary>
	internal class ConnectionForm : Form
	{
		private readonly TextBox nameTextBox = new TextBox();
		private readonly ComboBox dbTypeComboBox = new ComboBox();
		private readonly TextBox serverTextBox = new TextBox();
		private readonly TextBox databaseTextBox = new TextBox();
		private readonly TextBox loginTextBox = new TextBox();
		private readonly TextBox passwordTextBox = new TextBox();
		private readonly Button testButton = new Button();
		/// <summary>
		/// Kept from the edited connection so the copy built by GetConnection has the same id.
		/// </summary>
		private readonly int dbId;

		private ConnectionForm(Connection connection, bool isReadOnly)
		{
			dbId = connection.DbId;
			DialogLayout layout = new DialogLayout(this, "Соединение");
			layout.Add("Имя", nameTextBox).Text = connection.Name;
			// The combo box keeps its default editable style, so a type outside this list is still
			// shown and can be typed.
			dbTypeComboBox.Items.AddRange(new object[] { "PostgreSQL", "Firebird", "MySql", "SqlServer", "Oracle" });
			layout.Add("СУБД", dbTypeComboBox).Text = connection.DbType;
			layout.Add("Сервер", serverTextBox).Text = connection.Server;
			layout.Add("База данных", databaseTextBox).Text = connection.Database;
			layout.Add("Пользователь", loginTextBox).Text = connection.Login;
			passwordTextBox.UseSystemPasswordChar = true;
			layout.Add("Пароль", passwordTextBox).Text = connection.Password;
			testButton.Text = CultureStrings.ConnectionTest;
			testButton.Click += new EventHandler(TestButtonClick);
			layout.Add(string.Empty, testButton);
			// This loop must run after every field is added, because it walks the form's Controls.
			// All text boxes, including the password, change together.
			foreach (Control control in Controls)
			{
				if (control is TextBox)
					((TextBox)control).ReadOnly = isReadOnly;
			}
			dbTypeComboBox.Enabled = !isReadOnly;
			layout.AddButtons(isReadOnly);
		}

		private Connection GetConnection()
		{
			// Every field except the password is trimmed, so a password keeps its leading and
			// trailing spaces.
			return new Connection(dbId, nameTextBox.Text.Trim(), dbTypeComboBox.Text.Trim(), serverTextBox.Text.Trim(),
				databaseTextBox.Text.Trim(), loginTextBox.Text.Trim(), passwordTextBox.Text);
		}

		private void TestButtonClick(object sender, EventArgs e)
		{
			MPBaseMediator db = new MPBaseMediator();
			try
			{
				// Any failure to open lands in the catch and is shown with its message instead of
				// being thrown.
				db.Open(GetConnection().GetConnectionParams(), false, false);
				db.Close();
				MessageBox.Show(CultureStrings.ConnectionTestSuccess, CultureStrings.ConnectionTest, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch (Exception ex)
			{
				MessageBox.Show(CultureStrings.ConnectionTestFailure + "\n" + ex.Message, CultureStrings.ConnectionTest, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// По OK соединение заменяется изменённой копией.
		/// </summary>
		public static DialogResult SetConnection(ref Connection connection, bool isReadOnly)
		{
			using (ConnectionForm form = new ConnectionForm(connection, isReadOnly))
			{
				DialogResult result = form.ShowDialog();
				if (result == DialogResult.OK)
					connection = form.GetConnection();
				return result;
			}
		}
	}
}
