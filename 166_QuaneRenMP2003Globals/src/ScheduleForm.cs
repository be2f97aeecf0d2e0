/*
 * Builds a fixed-size modal dialog in code for editing a ScheduleParam: start date, launch time,
 * launch day, period value and period unit. The caller assigns Param, calls Execute and then reads
 * Param back. Execute copies Param into the controls before showing the form. Only the OK button's
 * click handler replaces Param, with a new object built from the controls. Cancel leaves the
 * assigned object in place, untouched.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Диалог настройки расписания (ScheduleParam): дата начала, время запуска,
	/// день запуска и период повторения.
	/// </summary>
	public class ScheduleForm : Form
	{
		#region Members

		private readonly DateTimePicker dtpDayStartFrom;
		private readonly DateTimePicker dtpStartAtTime;
		private readonly NumericUpDown nudStartAtDay;
		private readonly NumericUpDown nudPeriodVal;
		private readonly ComboBox cbPeriodTp;
		/// <summary>
		/// Never null, because the Param setter replaces null with a new ScheduleParam.
		/// </summary>
		private ScheduleParam param = new ScheduleParam();

		#endregion

		#region Constructor

		public ScheduleForm()
		{
			Text = "Расписание";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(320, 200);

			dtpDayStartFrom = new DateTimePicker();
			dtpDayStartFrom.Format = DateTimePickerFormat.Short;
			dtpStartAtTime = new DateTimePicker();
			dtpStartAtTime.Format = DateTimePickerFormat.Time;
			dtpStartAtTime.ShowUpDown = true;
			nudStartAtDay = new NumericUpDown();
			nudStartAtDay.Minimum = 0;
			// The limits 0 to 255 fit a byte, so the byte casts in btnOk_Click cannot overflow.
			nudStartAtDay.Maximum = byte.MaxValue;
			nudPeriodVal = new NumericUpDown();
			nudPeriodVal.Minimum = 0;
			nudPeriodVal.Maximum = byte.MaxValue;
			cbPeriodTp = new ComboBox();
			cbPeriodTp.DropDownStyle = ComboBoxStyle.DropDownList;
			// Fills the list with every declared PeriodType value. ShowParam adds any other value
			// it meets.
			foreach (PeriodType periodType in Enum.GetValues(typeof(PeriodType)))
				cbPeriodTp.Items.Add(periodType);

			AddRow("Начиная с даты:", dtpDayStartFrom, 0);
			AddRow("Время запуска:", dtpStartAtTime, 1);
			AddRow("День запуска:", nudStartAtDay, 2);
			AddRow("Период:", nudPeriodVal, 3);
			AddRow("Единица периода:", cbPeriodTp, 4);

			Button btnOk = new Button();
			btnOk.Text = "OK";
			btnOk.DialogResult = DialogResult.OK;
			btnOk.SetBounds(152, 165, 75, 25);
			// The handler runs before ShowDialog returns, so Param already holds the edited values
			// when Execute reports OK.
			btnOk.Click += new EventHandler(btnOk_Click);
			Button btnCancel = new Button();
			btnCancel.Text = "Отмена";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.SetBounds(233, 165, 75, 25);
			Controls.Add(btnOk);
			Controls.Add(btnCancel);
			AcceptButton = btnOk;
			CancelButton = btnCancel;
		}

		#endregion

		#region Public members

		/// <summary>
		/// Параметры расписания: до Execute - исходные, после OK - изменённые.
		/// Исходный объект не изменяется: после OK свойство возвращает новый.
		/// </summary>
		public ScheduleParam Param
		{
			get { return param; }
			set { param = value != null ? value : new ScheduleParam(); }
		}

		/// <summary>
		/// Показать диалог
		/// </summary>
		public DialogResult Execute()
		{
			ShowParam();
			// Returns the closing button's DialogResult. Param holds a new object only after OK.
			return ShowDialog();
		}

		#endregion

		#region Private members

		private void AddRow(string caption, Control control, int row)
		{
			Label label = new Label();
			label.Text = caption;
			// Rows are 29 pixels apart. Row 4 puts its label at y = 131 and its control at y =
			// 128, above the buttons at y = 165.
			label.SetBounds(12, 15 + row * 29, 120, 20);
			control.SetBounds(140, 12 + row * 29, 168, 20);
			Controls.Add(label);
			Controls.Add(control);
		}

		private void ShowParam()
		{
			// Values are clamped because DateTimePicker rejects a Value outside its range, for
			// example DateTime.MinValue.
			dtpDayStartFrom.Value = ClampDate(param.DayStartFrom);
			dtpStartAtTime.Value = ClampDate(param.StartAtTime);
			nudStartAtDay.Value = param.StartAtDay;
			nudPeriodVal.Value = param.PeriodVal;
			// A PeriodTp that is not in the list is added first, so SelectedItem can find it and
			// an unchanged OK keeps it.
			if (!cbPeriodTp.Items.Contains(param.PeriodTp))
				cbPeriodTp.Items.Add(param.PeriodTp);
			cbPeriodTp.SelectedItem = param.PeriodTp;
		}

		private static DateTime ClampDate(DateTime value)
		{
			if (value < DateTimePicker.MinimumDateTime)
				return DateTimePicker.MinimumDateTime;
			if (value > DateTimePicker.MaximumDateTime)
				return DateTimePicker.MaximumDateTime;
			return value;
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			ScheduleParam result = new ScheduleParam();
			// Only the date part is kept. The time picker's full Value, including its date, goes
			// into StartAtTime.
			result.DayStartFrom = dtpDayStartFrom.Value.Date;
			result.StartAtTime = dtpStartAtTime.Value;
			result.StartAtDay = (byte)nudStartAtDay.Value;
			result.PeriodVal = (byte)nudPeriodVal.Value;
			// If nothing is selected, SelectedItem is null and the unit falls back to
			// PeriodType.NONE.
			result.PeriodTp = cbPeriodTp.SelectedItem is PeriodType ? (PeriodType)cbPeriodTp.SelectedItem : PeriodType.NONE;
			param = result;
		}

		#endregion
	}
}
