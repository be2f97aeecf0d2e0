/*
 * Modal editor for one BackFieldsRow. Execute loads the row into the controls, and the Closing
 * handler refuses an OK while the name is blank. Only an accepted dialog writes the name,
 * description and type back to the row. If the dialog is cancelled on a row that was added and
 * never named, the row is removed through the parser.
 */
using System;
using System.Data;
using System.Windows.Forms;

using QuaneRen.Globals.DataGridStyles;

namespace QuaneRen.MP2003.Mask
{
	/// <summary>
	/// Имя, описание и тип поля таблицы бэка. Новое поле (NewBackField), которое не приняли,
	/// уходит из маски.
	/// </summary>
	public class EditFieldForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox fieldName;
		private System.Windows.Forms.TextBox description;
		private System.Windows.Forms.ComboBox fieldType;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;

		public EditFieldForm()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.fieldName = new System.Windows.Forms.TextBox();
			this.description = new System.Windows.Forms.TextBox();
			this.fieldType = new System.Windows.Forms.ComboBox();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.label1.Location = new System.Drawing.Point(8, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 16);
			this.label1.Text = "Имя поля:";
			this.fieldName.Location = new System.Drawing.Point(96, 8);
			this.fieldName.Name = "fieldName";
			this.fieldName.Size = new System.Drawing.Size(216, 20);
			this.fieldName.TabIndex = 0;
			this.label2.Location = new System.Drawing.Point(8, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 16);
			this.label2.Text = "Описание:";
			this.description.Location = new System.Drawing.Point(96, 36);
			this.description.Name = "description";
			this.description.Size = new System.Drawing.Size(216, 20);
			this.description.TabIndex = 1;
			this.label3.Location = new System.Drawing.Point(8, 68);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(80, 16);
			this.label3.Text = "Тип:";
			this.fieldType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.fieldType.Location = new System.Drawing.Point(96, 64);
			this.fieldType.Name = "fieldType";
			this.fieldType.Size = new System.Drawing.Size(216, 21);
			this.fieldType.TabIndex = 2;
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.Location = new System.Drawing.Point(144, 96);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(80, 24);
			this.button1.TabIndex = 3;
			this.button1.Text = "Принять";
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Location = new System.Drawing.Point(232, 96);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(80, 24);
			this.button2.TabIndex = 4;
			this.button2.Text = "Отменить";
			this.AcceptButton = this.button1;
			this.CancelButton = this.button2;
			this.ClientSize = new System.Drawing.Size(320, 128);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.fieldName);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.description);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.fieldType);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.button2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditFieldForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Поле бэк-офиса";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.EditFieldForm_Closing);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		public void Execute(MaskParser maskParser, MaskDataset.BackFieldsRow backField)
		{
			// The type list is bound before SelectedValue is set, because a value can only be
			// selected once the items and ValueMember exist.
			fieldType.DataSource = maskParser.FieldTypeNames;
			fieldType.DisplayMember = "DisplayMember";
			fieldType.ValueMember = "ValueMember";

			fieldName.Text = backField.IsFieldNameNull() ? "" : backField.FieldName;
			description.Text = backField.IsDescriptionNull() ? "" : backField.Description;
			fieldType.SelectedValue = backField.IsFieldTypeNull() ? MaskParser.FieldTypeString : backField.FieldType;

			if (ShowDialog() == DialogResult.OK)
			{
				// Only the name is trimmed; the description is stored exactly as typed.
				backField.FieldName = fieldName.Text.Trim();
				backField.Description = description.Text;
				backField.FieldType = Convert.ToInt32(fieldType.SelectedValue);
			}
			else if (backField.RowState == DataRowState.Added && backField.IsFieldNameNull())
			{
				// a new field that was not accepted
				maskParser.DeleteBackField(backField.BackFieldId);
			}
		}

		private void EditFieldForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// A name made only of spaces counts as blank, because the test trims first.
			if (DialogResult == DialogResult.OK && fieldName.Text.Trim().Length == 0)
			{
				MessageBox.Show(CultureStrings.FieldName, CultureStrings.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
				e.Cancel = true;
			}
		}
	}
}
