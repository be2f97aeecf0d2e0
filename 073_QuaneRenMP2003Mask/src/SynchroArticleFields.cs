/*
 * Modal dialog that links one front field either to a back field or to a default value. Execute
 * opens an edit on the current FrontFieldsRow and binds the back-field combo straight to that row.
 * UpdateMenu clears the link or the default as the two check boxes change. On an OK close the
 * Closing handler runs CheckData and keeps the dialog open until its rules hold. An accepted
 * dialog then stores UseDefault and Default and ends the edit; otherwise the edit is cancelled.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using QuaneRen.Globals.DataGridStyles;

namespace QuaneRen.MP2003.Mask
{
	/// <summary>
	/// Связь поля справочника фронта (приема) с полем таблицы бэка или его значение по умолчанию;
	/// зеркало SynchroSaleFields, где правится поле бэка (выгрузки).
	/// </summary>
	public class SynchroArticleFields : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox frontGroup;
		private System.Windows.Forms.Label frontFieldDesc;
		private System.Windows.Forms.Label frontFieldType;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Label backFieldType;
		private System.Windows.Forms.Label backFieldDesc;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Label frontFieldName;
		private System.Windows.Forms.ComboBox backFieldName;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.CheckBox defaultIsEmpty;
		private System.Windows.Forms.TextBox defaultValue;
		private System.Windows.Forms.CheckBox useDefault;
		private System.Windows.Forms.GroupBox backGroup;

		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Set by Execute and used by GetValue to turn type keys into display names.
		/// </summary>
		private MaskParser maskParser;
		/// <summary>
		/// The row being edited. UpdateMenu, the key filter and CheckData all read it, so it must
		/// be set before any check box changes.
		/// </summary>
		private MaskDataset.FrontFieldsRow frontField;
		/// <summary>
		/// Back fields offered in the combo; SetBackFieldInfo reads its List as a DataView.
		/// </summary>
		private BindingSource backFields;

		public SynchroArticleFields()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.frontGroup = new System.Windows.Forms.GroupBox();
			this.frontFieldName = new System.Windows.Forms.Label();
			this.frontFieldDesc = new System.Windows.Forms.Label();
			this.frontFieldType = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.button2 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.backGroup = new System.Windows.Forms.GroupBox();
			this.backFieldType = new System.Windows.Forms.Label();
			this.backFieldDesc = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.backFieldName = new System.Windows.Forms.ComboBox();
			this.panel4 = new System.Windows.Forms.Panel();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.defaultIsEmpty = new System.Windows.Forms.CheckBox();
			this.defaultValue = new System.Windows.Forms.TextBox();
			this.useDefault = new System.Windows.Forms.CheckBox();
			this.frontGroup.SuspendLayout();
			this.backGroup.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// frontGroup
			// 
			this.frontGroup.Controls.Add(this.frontFieldName);
			this.frontGroup.Controls.Add(this.frontFieldDesc);
			this.frontGroup.Controls.Add(this.frontFieldType);
			this.frontGroup.Controls.Add(this.label1);
			this.frontGroup.Controls.Add(this.label2);
			this.frontGroup.Controls.Add(this.label3);
			this.frontGroup.Location = new System.Drawing.Point(4, 8);
			this.frontGroup.Name = "frontGroup";
			this.frontGroup.Size = new System.Drawing.Size(216, 168);
			this.frontGroup.TabIndex = 5;
			this.frontGroup.TabStop = false;
			this.frontGroup.Text = "Поле PowerPOS";
			// 
			// frontFieldName
			// 
			this.frontFieldName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.frontFieldName.Location = new System.Drawing.Point(8, 48);
			this.frontFieldName.Name = "frontFieldName";
			this.frontFieldName.Size = new System.Drawing.Size(200, 20);
			this.frontFieldName.TabIndex = 18;
			// 
			// frontFieldDesc
			// 
			this.frontFieldDesc.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.frontFieldDesc.Location = new System.Drawing.Point(8, 94);
			this.frontFieldDesc.Name = "frontFieldDesc";
			this.frontFieldDesc.Size = new System.Drawing.Size(200, 20);
			this.frontFieldDesc.TabIndex = 17;
			// 
			// frontFieldType
			// 
			this.frontFieldType.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.frontFieldType.Location = new System.Drawing.Point(8, 137);
			this.frontFieldType.Name = "frontFieldType";
			this.frontFieldType.Size = new System.Drawing.Size(200, 20);
			this.frontFieldType.TabIndex = 15;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 75);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 16);
			this.label1.TabIndex = 8;
			this.label1.Text = "Описание:";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 28);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 16);
			this.label2.TabIndex = 6;
			this.label2.Text = "Имя поля:";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 121);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(100, 16);
			this.label3.TabIndex = 9;
			this.label3.Text = "Тип:";
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Location = new System.Drawing.Point(364, 281);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(75, 23);
			this.button2.TabIndex = 3;
			this.button2.Text = "Отменить";
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.Location = new System.Drawing.Point(276, 281);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 2;
			this.button1.Text = "Принять";
			// 
			// backGroup
			// 
			this.backGroup.Controls.Add(this.backFieldType);
			this.backGroup.Controls.Add(this.backFieldDesc);
			this.backGroup.Controls.Add(this.label4);
			this.backGroup.Controls.Add(this.label5);
			this.backGroup.Controls.Add(this.label6);
			this.backGroup.Controls.Add(this.backFieldName);
			this.backGroup.Location = new System.Drawing.Point(228, 8);
			this.backGroup.Name = "backGroup";
			this.backGroup.Size = new System.Drawing.Size(216, 168);
			this.backGroup.TabIndex = 0;
			this.backGroup.TabStop = false;
			this.backGroup.Text = "Поле бек-офиса";
			// 
			// backFieldType
			// 
			this.backFieldType.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.backFieldType.Location = new System.Drawing.Point(8, 136);
			this.backFieldType.Name = "backFieldType";
			this.backFieldType.Size = new System.Drawing.Size(200, 20);
			this.backFieldType.TabIndex = 7;
			// 
			// backFieldDesc
			// 
			this.backFieldDesc.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.backFieldDesc.Location = new System.Drawing.Point(8, 92);
			this.backFieldDesc.Name = "backFieldDesc";
			this.backFieldDesc.Size = new System.Drawing.Size(200, 20);
			this.backFieldDesc.TabIndex = 6;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 73);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(100, 16);
			this.label4.TabIndex = 2;
			this.label4.Text = "Описание:";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 27);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(100, 16);
			this.label5.TabIndex = 0;
			this.label5.Text = "Имя поля:";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 119);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(100, 16);
			this.label6.TabIndex = 3;
			this.label6.Text = "Тип:";
			// 
			// backFieldName
			// 
			this.backFieldName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.backFieldName.Location = new System.Drawing.Point(8, 48);
			this.backFieldName.Name = "backFieldName";
			this.backFieldName.Size = new System.Drawing.Size(200, 21);
			this.backFieldName.TabIndex = 0;
			this.backFieldName.SelectedIndexChanged += new System.EventHandler(this.backFieldName_SelectedIndexChanged);
			// 
			// panel4
			// 
			this.panel4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel4.Location = new System.Drawing.Point(4, 272);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(440, 2);
			this.panel4.TabIndex = 7;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.defaultIsEmpty);
			this.groupBox3.Controls.Add(this.defaultValue);
			this.groupBox3.Controls.Add(this.useDefault);
			this.groupBox3.Location = new System.Drawing.Point(5, 179);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(439, 87);
			this.groupBox3.TabIndex = 1;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Значение по умолчанию";
			// 
			// defaultIsEmpty
			// 
			this.defaultIsEmpty.Location = new System.Drawing.Point(360, 48);
			this.defaultIsEmpty.Name = "defaultIsEmpty";
			this.defaultIsEmpty.Size = new System.Drawing.Size(64, 24);
			this.defaultIsEmpty.TabIndex = 1;
			this.defaultIsEmpty.Text = "Пустое";
			this.defaultIsEmpty.CheckedChanged += new System.EventHandler(this.useDefault_CheckedChanged);
			// 
			// defaultValue
			// 
			this.defaultValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.defaultValue.Location = new System.Drawing.Point(16, 48);
			this.defaultValue.Name = "defaultValue";
			this.defaultValue.Size = new System.Drawing.Size(336, 20);
			this.defaultValue.TabIndex = 2;
			this.defaultValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.defaultValue_KeyPress);
			// 
			// useDefault
			// 
			this.useDefault.Location = new System.Drawing.Point(16, 24);
			this.useDefault.Name = "useDefault";
			this.useDefault.Size = new System.Drawing.Size(368, 18);
			this.useDefault.TabIndex = 0;
			this.useDefault.Text = "Использовать значение по умолчанию";
			this.useDefault.CheckedChanged += new System.EventHandler(this.useDefault_CheckedChanged);
			// 
			// SynchroArticleFields
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(448, 312);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.frontGroup);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.backGroup);
			this.Controls.Add(this.panel4);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SynchroArticleFields";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Синхронизация полей";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.SynchroArticleFields_Closing);
			this.frontGroup.ResumeLayout(false);
			this.backGroup.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion


		public void Execute(BindingSource bindingSource, BindingSource backFields, MaskParser maskParser)
		{
			this.maskParser = maskParser;
			this.backFields = backFields;

			// Assigned before the check boxes are set below, because setting them fires
			// useDefault_CheckedChanged, which reaches UpdateMenu and this row.
			frontField = (MaskDataset.FrontFieldsRow)((DataRowView)bindingSource.Current).Row;
			// Edits made while the dialog is open (the combo binding, UpdateMenu's resets) go
			// straight into this row, so cancelling rolls front all of them.
			frontField.BeginEdit();

			frontFieldName.Text = frontField.IsFieldNameNull() ? "" : frontField.FieldName;

			frontFieldDesc.Text = frontField.IsDescriptionNull() ? "" : frontField.Description;

			defaultValue.Text = frontField.IsDefaultNull() ? "" : frontField.Default;

			frontFieldType.Text = frontField.IsFieldTypeNull() ? "" : GetValue(frontField.FieldType);

			useDefault.Checked = !frontField.IsUseDefaultNull() && frontField.UseDefault;

			// A null Default ticks Пустое. For example, a field with UseDefault true and no
			// Default opens with the text box cleared and disabled.
			defaultIsEmpty.Checked = frontField.IsDefaultNull();

			// While DisplayMember and ValueMember are still empty, SelectedValue is the
			// DataRowView itself, which is why SetBackFieldInfo handles both shapes.
			backFieldName.DataSource = backFields;
			backFieldName.DisplayMember = "FieldName";
			backFieldName.ValueMember = "BackFieldId";

			// Picking a back field writes its BackFieldId straight into the current row.
			backFieldName.DataBindings.Add("SelectedValue", bindingSource.Current, "BackFieldId");

			// Runs again now that the combo is bound, so the controls match both check boxes
			// whatever order their events fired in.
			UpdateMenu();

			if (ShowDialog() == DialogResult.OK)
			{
				frontField.UseDefault = useDefault.Checked;

				// A default is stored only when defaults are used and "empty" is not ticked;
				// otherwise it is null.
				if (defaultIsEmpty.Checked || !useDefault.Checked)
				{
					frontField.SetDefaultNull();
				}
				else
				{
					frontField.Default = defaultValue.Text;
				}

				frontField.EndEdit();
			}
			else
			{
				frontField.CancelEdit();
			}
		}

		private void UpdateMenu()
		{
			if(defaultIsEmpty.Checked)
			{
				// Ticking Пустое discards a typed default straight away, not only on OK.
				defaultValue.Text = "";
				frontField.SetDefaultNull();
				defaultValue.Enabled = false;
			}
			else
			{
				defaultValue.Enabled = true;
			}

			if(useDefault.Checked)
			{
				// A field that uses a default loses its back-field link, and the cleared
				// selection also blanks the back description and type.
				frontField.SetBackFieldIdNull();
				backFieldName.SelectedIndex = -1;
				backGroup.Enabled = false;
				defaultIsEmpty.Visible = true;
				defaultValue.Visible = true;
			}
			else
			{
				backGroup.Enabled = true;
				defaultIsEmpty.Visible = false;
				defaultValue.Visible = false;
			}
		}

		private string GetValue(int key)
		{
			// A linear search over the parser's list; ValueMember is converted so that it compares
			// as an int.
			foreach(NamesHolder holder in  maskParser.FieldTypeNames)
			{
				if(Convert.ToInt32(holder.ValueMember) == key)
				{
					return holder.DisplayMember.ToString();
				}
			}

			// An unknown type key shows as an empty name.
			return "";
		}

		private void SetBackFieldInfo()
		{
			// Null after UpdateMenu sets the selection to -1, so both back labels go blank.
			if(backFieldName.SelectedValue == null)
			{
				backFieldDesc.Text = "";
				backFieldType.Text = "";
				return;
			}

			MaskDataset.BackFieldsRow row;

			// SelectedValue may be the BackFieldId or the whole DataRowView; both lead to the
			// same BackFieldsRow.
			if(backFieldName.SelectedValue is int)
			{
				// DataView.Find searches the view's sort key, so this relies on the view being
				// sorted by FieldName.
				DataView view = (DataView)backFields.List;
				int index = view.Find(backFieldName.Text);
				row = (MaskDataset.BackFieldsRow)view[index].Row;
			}
			else
			{
				row = (MaskDataset.BackFieldsRow)((DataRowView)backFieldName.SelectedValue).Row;
			}

			backFieldDesc.Text = row.IsDescriptionNull() ? "" : row.Description;

			backFieldType.Text = row.IsFieldTypeNull() ? "" : GetValue(row.FieldType);
		}

		private void backFieldName_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SetBackFieldInfo();
		}

		/// <summary>
		/// Both check boxes share this handler.
		/// </summary>
		private void useDefault_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateMenu();
		}

		private void defaultValue_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Only a SingleInt field is filtered; a field of any other type accepts every key.
			if(!frontField.IsFieldTypeNull() && frontField.FieldType == (int)FieldTypeEnum.SingleInt)
			{
				// Character 8 is frontspace, kept so digits can be deleted.
				if((e.KeyChar >= '0' && e.KeyChar <= '9') || e.KeyChar == 8)
				{
					e.Handled = false;
				}
				else
				{
					e.Handled = true;
				}
			}
		}

		private bool CheckData()
		{
			// The number is checked only when a non-empty default will actually be saved.
			if(!frontField.IsFieldTypeNull() && frontField.FieldType == (int)FieldTypeEnum.SingleInt && useDefault.Checked && !defaultIsEmpty.Checked)
			{
				try
				{
					// Text can still arrive by pasting, and values past the Int32 range such as
					// "3000000000" also fail here.
					int.Parse(defaultValue.Text);
				}
				catch
				{
					MessageBox.Show(CultureStrings.DefaultMustBeNumber, CultureStrings.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
			}

			// A field without a default must have a back field picked.
			if(!useDefault.Checked && backFieldName.SelectedIndex == -1)
			{
				MessageBox.Show(CultureStrings.FieldMustHaveDefault, CultureStrings.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			// Types are compared by their display names from GetValue.
			if(!useDefault.Checked && backFieldName.SelectedIndex != -1 && frontFieldType.Text != backFieldType.Text)
			{
				// Because names are compared, two null types both show as empty and match, and so
				// do two keys missing from the list.
				MessageBox.Show(CultureStrings.FieldsMustHaveEqType, CultureStrings.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			
			// Passing all three rules lets the OK close go ahead.
			return true;
		}

		private void SynchroArticleFields_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(DialogResult == DialogResult.OK)
			{
				// Cancelling the close keeps the dialog open, so ShowDialog returns OK only once
				// CheckData passes.
				e.Cancel = !CheckData();
			}
		}
}
}
