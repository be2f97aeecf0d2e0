/*
 * Loads every PROBLEMDOC row through the document request gateway into a fresh table and shows it
 * in a grid with a single Close button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using QuaneRen.MP2003.Documents.Gateways;
using QuaneRen.MP2003.DocManager.Controls;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Проблемные документы (PROBLEMDOC): документы, которые не удалось принять или передать.
	/// </summary>
	internal class ProblemDocsForm : Form
	{
		private DirDataGridView ctlDocs;
		private Button btnClose;

		public ProblemDocsForm()
		{
			InitializeComponent();
		}

		public DialogResult Execute()
		{
			try
			{
				// If loading throws, the error is logged and shown. The dialog never opens and
				// Execute returns Cancel.
				DocumentDataSet.PROBLEMDOCDataTable table = new DocumentDataSet.PROBLEMDOCDataTable();
				new DocRequestGateway(Program.UserSession.DataProvider).LoadAllProblemDoc(table);
				ctlDocs.DataSource = table;
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				MPMessage.ShowErrorEx(CultureStrings.UnknownError, ex);
				return DialogResult.Cancel;
			}
			return ShowDialog();
		}

		private void InitializeComponent()
		{
			this.ctlDocs = new DirDataGridView();
			this.btnClose = new Button();
			this.SuspendLayout();
			this.ctlDocs.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.ctlDocs.Location = new Point(8, 8);
			this.ctlDocs.Size = new Size(584, 320);
			this.ctlDocs.Name = "ctlDocs";
			this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnClose.DialogResult = DialogResult.Cancel;
			this.btnClose.Location = new Point(517, 336);
			this.btnClose.Size = new Size(75, 23);
			this.btnClose.Text = "Закрыть";
			this.btnClose.Name = "btnClose";
			this.CancelButton = this.btnClose;
			this.ClientSize = new Size(600, 368);
			this.Controls.Add(this.ctlDocs);
			this.Controls.Add(this.btnClose);
			this.Name = "ProblemDocsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Проблемные документы";
			this.ResumeLayout(false);
		}
	}
}
