/*
 * Dialog for the database connection settings: it fills the fields from the given DBParam and,
 * only on OK, builds a new DBParam from them, exposed as DBSettings. Cancelling leaves DBSettings
 * as it was before the call.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Параметры подключения к базе данных магазина.
	/// </summary>
	internal class ConnectionForm : Form
	{
		/// <summary>
		/// The combo box lists the types in this order. In Execute, a current type that is not in
		/// the list falls back to PostgreSQL.
		/// </summary>
		private static readonly DBType[] dbTypes = { DBType.MSSQL2000, DBType.MSSQL, DBType.PostgreSQL, DBType.Firebird, DBType.MySql, DBType.Oracle };

		private ComboBox ctlDBType;
		private TextBox ctlServer, ctlDBName, ctlLogin, ctlPassword;
		private Button btnOK, btnCancel;
		private DBParam dbSettings = new DBParam();

		public ConnectionForm()
		{
			InitializeComponent();
			foreach (DBType t in dbTypes)
				ctlDBType.Items.Add(t);
		}

		/// <summary>Параметры, введённые в форме.</summary>
		public DBParam DBSettings
		{
			get { return dbSettings; }
		}

		/// <param name="dbParam">Текущие параметры.</param>
		/// <param name="startup">Вызов при запуске программы (отмена завершает программу).</param>
		public DialogResult Execute(DBParam dbParam, bool startup)
		{
			ctlDBType.SelectedItem = dbParam.DBType;
			if (ctlDBType.SelectedIndex < 0)
				ctlDBType.SelectedItem = DBType.PostgreSQL;
			ctlServer.Text = dbParam.ServerLocation;
			ctlDBName.Text = dbParam.DBName;
			ctlLogin.Text = dbParam.Login;
			ctlPassword.Text = dbParam.Password;
			btnCancel.Text = startup ? "Выход" : "Отмена";

			DialogResult result = ShowDialog();
			if (result == DialogResult.OK)
			{
				// A fresh DBParam is created, so the object passed in is never changed. The
				// server, database and login are trimmed, while the password is kept exactly as
				// typed.
				dbSettings = new DBParam();
				dbSettings.DBType = (DBType)ctlDBType.SelectedItem;
				dbSettings.ServerLocation = ctlServer.Text.Trim();
				dbSettings.DBName = ctlDBName.Text.Trim();
				dbSettings.Login = ctlLogin.Text.Trim();
				dbSettings.Password = ctlPassword.Text;
			}
			return result;
		}

		private TextBox AddField(string caption, int top, string name)
		{
			Label label = new Label();
			label.Location = new Point(12, top + 3);
			label.Size = new Size(110, 20);
			label.Text = caption;
			TextBox box = new TextBox();
			box.Location = new Point(130, top);
			box.Size = new Size(200, 20);
			box.Name = name;
			Controls.Add(label);
			Controls.Add(box);
			return box;
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			Label lblType = new Label();
			lblType.Location = new Point(12, 15);
			lblType.Size = new Size(110, 20);
			lblType.Text = "Тип базы:";
			this.ctlDBType = new ComboBox();
			this.ctlDBType.DropDownStyle = ComboBoxStyle.DropDownList;
			this.ctlDBType.Location = new Point(130, 12);
			this.ctlDBType.Size = new Size(200, 21);
			this.ctlDBType.Name = "ctlDBType";
			this.Controls.Add(lblType);
			this.Controls.Add(this.ctlDBType);
			this.ctlServer = AddField("Сервер:", 42, "ctlServer");
			this.ctlDBName = AddField("База данных:", 72, "ctlDBName");
			this.ctlLogin = AddField("Пользователь:", 102, "ctlLogin");
			this.ctlPassword = AddField("Пароль:", 132, "ctlPassword");
			this.ctlPassword.UseSystemPasswordChar = true;
			this.btnOK = new Button();
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(174, 168);
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.Text = "OK";
			this.btnOK.Name = "btnOK";
			this.btnCancel = new Button();
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(255, 168);
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.Name = "btnCancel";
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(344, 203);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConnectionForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Подключение к базе данных";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
