// Stand-ins for the ADO connection (ADODB) and the OLE DB data-link dialog (MSDASC) used with the FastReport
// COM engine: see FastReport.csproj. The dialog is a plain form that edits the connection string.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ADODB
{
	public interface Connection
	{
		string ConnectionString { get; set; }
	}

	public class ConnectionClass : Connection
	{
		private string connectionString = "";

		public string ConnectionString
		{
			get { return connectionString; }
			set { connectionString = value ?? ""; }
		}
	}
}

namespace MSDASC
{
	public interface DataLinks
	{
		bool PromptEdit(ref object connection);
	}

	/// <summary>
	/// Edits the connection string of an ADODB connection in a dialog; OK keeps the edit. Returns
	/// whether it was kept.
	/// </summary>
	public class DataLinksClass : DataLinks
	{
		public bool PromptEdit(ref object connection)
		{
			ADODB.Connection adoConnection = connection as ADODB.Connection;
			if (adoConnection == null)
				throw new ArgumentException("Not an ADODB connection", "connection");
			using (Form form = new Form())
			using (TextBox text = new TextBox())
			using (Button ok = new Button())
			using (Button cancel = new Button())
			{
				form.Text = "Data Link";
				form.ClientSize = new Size(480, 80);
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.StartPosition = FormStartPosition.CenterScreen;
				text.SetBounds(8, 8, 464, 24);
				text.Text = adoConnection.ConnectionString;
				ok.Text = "OK";
				ok.DialogResult = DialogResult.OK;
				ok.SetBounds(312, 44, 76, 26);
				cancel.Text = "Cancel";
				cancel.DialogResult = DialogResult.Cancel;
				cancel.SetBounds(396, 44, 76, 26);
				form.Controls.AddRange(new Control[] { text, ok, cancel });
				form.AcceptButton = ok;
				form.CancelButton = cancel;
				if (form.ShowDialog() != DialogResult.OK)
					return false;
				adoConnection.ConnectionString = text.Text;
				return true;
			}
		}
	}
}
