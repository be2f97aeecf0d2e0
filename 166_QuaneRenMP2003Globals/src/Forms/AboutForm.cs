using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace QuaneRen.MP2003.Globals.Forms
{
	/// <summary>
	/// Окно «О программе»: название программы, версия и авторские права запущенной сборки.
	/// </summary>
	public class AboutForm : Form
	{
		#region Members

		private readonly Label lblAppName;
		private readonly Label lblVersion;
		private readonly Label lblCopyright;

		#endregion

		#region Constructor

		public AboutForm()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(360, 150);

			lblAppName = new Label();
			lblAppName.SetBounds(12, 12, 336, 28);
			lblAppName.Font = new Font(Font.FontFamily, 12F, FontStyle.Bold);

			lblVersion = new Label();
			lblVersion.SetBounds(12, 48, 336, 20);

			lblCopyright = new Label();
			lblCopyright.SetBounds(12, 72, 336, 20);

			Button btnOk = new Button();
			btnOk.Text = "OK";
			btnOk.DialogResult = DialogResult.OK;
			btnOk.SetBounds(273, 112, 75, 25);

			Controls.Add(lblAppName);
			Controls.Add(lblVersion);
			Controls.Add(lblCopyright);
			Controls.Add(btnOk);
			// Using the same button as both accept and cancel makes Enter and Esc each close the
			// dialog with OK.
			AcceptButton = btnOk;
			CancelButton = btnOk;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Показывает окно модально; название берётся из сведений о запущенной сборке.
		/// </summary>
		public void Execute()
		{
			Execute(null);
		}

		/// <summary>
		/// Показывает окно модально с названием программы appName.
		/// </summary>
		public void Execute(string appName)
		{
			// GetEntryAssembly can return null, for example when called from unmanaged code, so
			// the executing assembly is used instead.
			Assembly assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
			FileVersionInfo info = FileVersionInfo.GetVersionInfo(assembly.Location);

			// A null or empty appName falls back to the file's product name, which also becomes
			// the window title.
			string name = string.IsNullOrEmpty(appName) ? info.ProductName : appName;
			Text = name;
			lblAppName.Text = name;
			lblVersion.Text = assembly.GetName().Version.ToString();
			lblCopyright.Text = info.LegalCopyright;

			ShowDialog();
		}

		#endregion
	}
}
