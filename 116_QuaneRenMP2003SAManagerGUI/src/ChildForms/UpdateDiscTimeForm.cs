/*
 * Edits one discount time range held in a caller's DataRow. When modifying, the stored text is
 * parsed and, if it is a range, loads the two pickers. On OK, the hours and minutes are written
 * back through DiscDataConverter.TimeToTimeField and the dialog closes with OK. Nothing is saved
 * here; the caller owns the row.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	/// <summary>
	/// Интервал времени скидки: пишет в поле columnName строки row текст "ЧЧмм-ЧЧмм"
	/// (DiscDataConverter.TimeToTimeField); начало и конец не могут совпадать.
	/// </summary>
	public class UpdateDiscTimeForm : Form
	{
		private Label beginLabel;
		private DateTimePicker beginTimePicker;
		private Label endLabel;
		private DateTimePicker endTimePicker;
		private Button okButton;
		private Button cancelButton;

		private DataRow row;
		private string columnName;

		public UpdateDiscTimeForm(Form owner, DataRow row, string columnName, UserActionType userAction)
		{
			InitializeComponent();
			Owner = owner;
			// This placement relative to the owner holds because InitializeComponent sets
			// StartPosition to Manual.
			Location = Owner.PointToScreen(new Point(30, 30));
			this.row = row;
			this.columnName = columnName;

			// Both pickers start at today's midnight, which stays shown for a new entry or when
			// the stored text is not a range.
			beginTimePicker.Value = DateTime.Today;
			endTimePicker.Value = DateTime.Today;
			if (userAction == UserActionType.Add)
			{
				Text = UIResourceManager.GetString(2150);
			}
			else
			{
				Text = UIResourceManager.GetString(2151);
				// DBNull is parsed as an empty string.
				DiscTime time = DiscDataConverter.ParseTime(row.IsNull(columnName) ? string.Empty : (string)row[columnName]);
				if (time.Type == DiscTimeType.Range)
				{
					beginTimePicker.Value = DateTime.Today.Add(time.BeginTime);
					endTimePicker.Value = DateTime.Today.Add(time.EndTime);
				}
			}
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// Seconds are dropped. Only equal begin and end times are refused, so 22:00 to 06:00
			// is accepted as it is.
			TimeSpan begin = new TimeSpan(beginTimePicker.Value.Hour, beginTimePicker.Value.Minute, 0);
			TimeSpan end = new TimeSpan(endTimePicker.Value.Hour, endTimePicker.Value.Minute, 0);
			if (begin == end)
			{
				SAMessage.ShowInformation(this, UIResourceManager.GetString(2152));
				return;
			}
			row[columnName] = DiscDataConverter.TimeToTimeField(new DiscTime(begin, end));
			DialogResult = DialogResult.OK;
		}

		private void InitializeComponent()
		{
			beginLabel = new Label();
			beginTimePicker = new DateTimePicker();
			endLabel = new Label();
			endTimePicker = new DateTimePicker();
			okButton = new Button();
			cancelButton = new Button();
			SuspendLayout();
			// 
			// beginLabel
			// 
			beginLabel.Location = new Point(8, 12);
			beginLabel.Size = new Size(30, 20);
			beginLabel.Text = "С:";
			// 
			// beginTimePicker
			// 
			beginTimePicker.Format = DateTimePickerFormat.Custom;
			beginTimePicker.CustomFormat = "HH:mm";
			beginTimePicker.ShowUpDown = true;
			beginTimePicker.Location = new Point(40, 10);
			beginTimePicker.Size = new Size(70, 20);
			beginTimePicker.TabIndex = 0;
			// 
			// endLabel
			// 
			endLabel.Location = new Point(120, 12);
			endLabel.Size = new Size(30, 20);
			endLabel.Text = "До:";
			// 
			// endTimePicker
			// 
			endTimePicker.Format = DateTimePickerFormat.Custom;
			endTimePicker.CustomFormat = "HH:mm";
			endTimePicker.ShowUpDown = true;
			endTimePicker.Location = new Point(152, 10);
			endTimePicker.Size = new Size(70, 20);
			endTimePicker.TabIndex = 1;
			// 
			// okButton
			// 
			okButton.Location = new Point(66, 44);
			okButton.Size = new Size(75, 25);
			okButton.Text = "OK";
			okButton.TabIndex = 2;
			okButton.Click += new EventHandler(okButton_Click);
			// 
			// cancelButton
			// 
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Location = new Point(147, 44);
			cancelButton.Size = new Size(75, 25);
			cancelButton.Text = "Отмена";
			cancelButton.TabIndex = 3;
			// 
			// UpdateDiscTimeForm
			// 
			AcceptButton = okButton;
			CancelButton = cancelButton;
			ClientSize = new Size(232, 78);
			Controls.Add(beginLabel);
			Controls.Add(beginTimePicker);
			Controls.Add(endLabel);
			Controls.Add(endTimePicker);
			Controls.Add(okButton);
			Controls.Add(cancelButton);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "UpdateDiscTimeForm";
			StartPosition = FormStartPosition.Manual;
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
