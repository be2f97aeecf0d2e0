/*
 * Shows a scale's articles in a read-only grid and lets the user search them. Execute builds a
 * loader over the database, keeps the scale id, loads every article and opens the dialog. Each
 * Find rebuilds the table from a new load, either unfiltered or through a filter built from the
 * search text and the two check boxes.
 */
using System;
using System.Data;
using System.Windows.Forms;

using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.ScaleManager.Globals;

namespace QuaneRen.MP2003.ScaleManager
{
	/// <summary>
	/// Товары весов (121 ScaleArtDataLoader): код, названия, цена, признаки "не загружен" и
	/// "удален"; поиск по коду или названию.
	/// </summary>
	public class ScaleDataForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.DataGridView ctlData;
		private System.Windows.Forms.TextBox ctlSearch;
		private System.Windows.Forms.CheckBox ctlByCode;
		private System.Windows.Forms.CheckBox ctlByName;
		private System.Windows.Forms.Button btnFind;
		private System.Windows.Forms.Button btnClose;
		private ScaleArtDataLoader loader;
		private int scaleID;

		public ScaleDataForm()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.ctlData = new System.Windows.Forms.DataGridView();
			this.ctlSearch = new System.Windows.Forms.TextBox();
			this.ctlByCode = new System.Windows.Forms.CheckBox();
			this.ctlByName = new System.Windows.Forms.CheckBox();
			this.btnFind = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.ctlData)).BeginInit();
			this.SuspendLayout();
			this.ctlSearch.Location = new System.Drawing.Point(8, 8);
			this.ctlSearch.Name = "ctlSearch";
			this.ctlSearch.Size = new System.Drawing.Size(240, 20);
			this.ctlSearch.TabIndex = 0;
			this.ctlByCode.Checked = true;
			this.ctlByCode.Location = new System.Drawing.Point(256, 8);
			this.ctlByCode.Name = "ctlByCode";
			this.ctlByCode.Size = new System.Drawing.Size(80, 20);
			this.ctlByCode.TabIndex = 1;
			this.ctlByCode.Text = "по коду";
			this.ctlByName.Checked = true;
			this.ctlByName.Location = new System.Drawing.Point(340, 8);
			this.ctlByName.Name = "ctlByName";
			this.ctlByName.Size = new System.Drawing.Size(120, 20);
			this.ctlByName.TabIndex = 2;
			this.ctlByName.Text = "по названию";
			this.btnFind.Location = new System.Drawing.Point(464, 6);
			this.btnFind.Name = "btnFind";
			this.btnFind.Size = new System.Drawing.Size(80, 24);
			this.btnFind.TabIndex = 3;
			this.btnFind.Text = "Найти";
			this.btnFind.Click += new System.EventHandler(this.btnFind_Click);
			this.ctlData.AllowUserToAddRows = false;
			this.ctlData.AllowUserToDeleteRows = false;
			this.ctlData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.ctlData.Location = new System.Drawing.Point(8, 36);
			this.ctlData.Name = "ctlData";
			this.ctlData.ReadOnly = true;
			this.ctlData.Size = new System.Drawing.Size(624, 340);
			this.ctlData.TabIndex = 4;
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(552, 384);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(80, 24);
			this.btnClose.TabIndex = 5;
			this.btnClose.Text = "Закрыть";
			this.AcceptButton = this.btnFind;
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(640, 416);
			this.Controls.Add(this.ctlSearch);
			this.Controls.Add(this.ctlByCode);
			this.Controls.Add(this.ctlByName);
			this.Controls.Add(this.btnFind);
			this.Controls.Add(this.ctlData);
			this.Controls.Add(this.btnClose);
			this.MinimizeBox = false;
			this.Name = "ScaleDataForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Товары весов";
			((System.ComponentModel.ISupportInitialize)(this.ctlData)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		public void Execute(int scaleID, IMPDataBase dataBase)
		{
			this.scaleID = scaleID;
			loader = new ScaleArtDataLoader(dataBase);
			// A load error here is not caught, so it reaches the caller before the dialog opens.
			ShowData(loader.LoadScaleArtData(scaleID));
			ShowDialog();
		}

		private void ShowData(ScaleArtData[] data)
		{
			DataTable table = new DataTable("SCALEART");
			// The localized captions serve as both the column names and the grid headers.
			table.Columns.Add(CultureStrings.ScaleDataArtCode, typeof(int));
			table.Columns.Add(CultureStrings.ScaleDataArtName, typeof(string));
			table.Columns.Add(CultureStrings.ScaleDataArtSName, typeof(string));
			table.Columns.Add(CultureStrings.ScaleDataPrice, typeof(string));
			table.Columns.Add(CultureStrings.ScaleDataDirty, typeof(bool));
			table.Columns.Add(CultureStrings.ScaleDataDeleted, typeof(bool));
			foreach (ScaleArtData art in data)
			{
				table.Rows.Add(art.ArtCode, art.ArtName, art.ArtSName, art.Price.ToString(), art.IsDirty, art.IsDeleted);
			}
			// A new DataSource makes the grid rebuild its columns from this table each time.
			ctlData.DataSource = table;
		}

		private void btnFind_Click(object sender, EventArgs e)
		{
			try
			{
				// Blank search text reloads the full list and ignores the check boxes.
				if (ctlSearch.Text.Trim().Length == 0)
				{
					ShowData(loader.LoadScaleArtData(scaleID));
					return;
				}
				ScaleArtDataFilter filter = new ScaleArtDataFilter();
				filter.ScaleID = scaleID;
				filter.SearchString = ctlSearch.Text.Trim();
				filter.FindByArtCode = ctlByCode.Checked;
				filter.FindByArtName = ctlByName.Checked;
				ShowData(loader.LoadScaleArtData(filter));
			}
			catch (Exception ex)
			{
				// On an error ShowData is never reached, so the grid keeps the rows it already
				// had.
				QuaneRen.Globals.Forms.MPMessage.ShowErrorEx(CultureStrings.ScalesCreatingErr, ex);
			}
		}
	}
}
