/*
 * Modal dialog that asks for a back table name and its Sales flag. Execute fills the controls from
 * the caller's values, and only an OK close hands back the trimmed name and the checkbox state.
 */
using System;
using System.Windows.Forms;

namespace QuaneRen.MP2003.Mask
{
	/// <summary>
	/// Имя таблицы бэка и признак выгрузки (Sales) для нового или изменяемого справочника бэка.
	/// </summary>
	public class AddBackDir : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox backDirName;
		private System.Windows.Forms.CheckBox sales;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;

		public AddBackDir()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.backDirName = new System.Windows.Forms.TextBox();
			this.sales = new System.Windows.Forms.CheckBox();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.label1.Location = new System.Drawing.Point(8, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 16);
			this.label1.Text = "Таблица бэка:";
			this.backDirName.Location = new System.Drawing.Point(8, 32);
			this.backDirName.Name = "backDirName";
			this.backDirName.Size = new System.Drawing.Size(272, 20);
			this.backDirName.TabIndex = 0;
			this.sales.Location = new System.Drawing.Point(8, 60);
			this.sales.Name = "sales";
			this.sales.Size = new System.Drawing.Size(272, 20);
			this.sales.TabIndex = 1;
			this.sales.Text = "Выгрузка данных (продажи)";
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.Location = new System.Drawing.Point(112, 92);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(80, 24);
			this.button1.TabIndex = 2;
			this.button1.Text = "Принять";
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Location = new System.Drawing.Point(200, 92);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(80, 24);
			this.button2.TabIndex = 3;
			this.button2.Text = "Отменить";
			this.AcceptButton = this.button1;
			this.CancelButton = this.button2;
			this.ClientSize = new System.Drawing.Size(290, 124);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.backDirName);
			this.Controls.Add(this.sales);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.button2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddBackDir";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Справочник бэка";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Новое имя справочника ("" - отказ) и признак выгрузки.
		/// </summary>
		public string Execute(string name, out bool isSales, bool salesDefault)
		{
			backDirName.Text = name;
			sales.Checked = salesDefault;
			// Set before the dialog is shown, so a cancel leaves the out value at the caller's
			// default.
			isSales = salesDefault;
			if (ShowDialog() != DialogResult.OK)
			{
				return "";
			}
			isSales = sales.Checked;
			return backDirName.Text.Trim();
		}
	}
}
