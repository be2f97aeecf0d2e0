/*
 * Edits a tariff time in a modal dialog with a name box and two time-only pickers.
 * AddModifyTarifTimeParameters loads the object's Begin and End text into the pickers and shows
 * the dialog. On OK it writes the name and both times back as HH:mm text in the invariant culture.
 * DataIsValid requires a name and an end later than the start.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using Keys = QuaneRen.MP2003.SAManager.GUI.Consts.ResourceKeys.TarifTimeManagement;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.TarifTimeManagement
{
    /// <summary>
    /// Tariff time dialog: name, the time of day it begins and ends (HH:mm).
    /// </summary>
    public sealed class AddModifyTarifTimeParametersForm : AddModifyTemplateForm
    {
        /// <summary>
        /// One pattern serves for parsing the stored text, formatting it back and the pickers'
        /// display.
        /// </summary>
        private const string TimeFormat = "HH:mm";

        private TextBox tbName;
        private DateTimePicker dtpBegin;
        private DateTimePicker dtpEnd;

        public AddModifyTarifTimeParametersForm(Form owner, string captionText)
            : base(owner)
        {
            InitializeComponent();
            Text = captionText;
        }

        public DialogResult AddModifyTarifTimeParameters(TarifTime tarifTime)
        {
            tbName.Text = tarifTime.Name;
            dtpBegin.Value = ToDateTime(tarifTime.Begin);
            dtpEnd.Value = ToDateTime(tarifTime.End);

            DialogResult dialogResult = ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                tarifTime.Name = tbName.Text.Trim();
                // For example, 9:05 is saved as "09:05"; the picker's date part is dropped.
                tarifTime.Begin = dtpBegin.Value.ToString(TimeFormat, CultureInfo.InvariantCulture);
                tarifTime.End = dtpEnd.Value.ToString(TimeFormat, CultureInfo.InvariantCulture);
            }
            return dialogResult;
        }

        protected override bool DataIsValid()
        {
            if (tbName.Text.Trim().Length == 0)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Keys.EnterTrfTimeNameMessage));
                return false;
            }
            // Compares minutes since midnight, so 08:00–08:00 and 22:00–06:00 are both rejected. A
            // tariff time therefore cannot cross midnight.
            if (dtpEnd.Value.TimeOfDay.TotalMinutes <= dtpBegin.Value.TimeOfDay.TotalMinutes)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString((int)Keys.EndDateShoudBeGreaterThanBeginDate));
                return false;
            }
            return true;
        }

        private static DateTime ToDateTime(string time)
        {
            DateTime value;
            // Text that does not parse, such as null on a new tariff time, becomes midnight. The
            // time is then put on today's date so the picker gets an ordinary date.
            if (!DateTime.TryParseExact(time, TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
                value = DateTime.MinValue;
            return DateTime.Today.Add(value.TimeOfDay);
        }

        private void InitializeComponent()
        {
            tbName = new TextBox();
            dtpBegin = new DateTimePicker();
            dtpEnd = new DateTimePicker();
            panel2.SuspendLayout();
            SuspendLayout();
            tbName.MaxLength = 255;
            foreach (DateTimePicker picker in new DateTimePicker[] { dtpBegin, dtpEnd })
            {
                picker.Format = DateTimePickerFormat.Custom;
                picker.CustomFormat = TimeFormat;
                picker.ShowUpDown = true;
            }
            AddRow("Наименование:", tbName, "tbName", 20);
            AddRow("Начало:", dtpBegin, "dtpBegin", 48);
            AddRow("Окончание:", dtpEnd, "dtpEnd", 76);
            ClientSize = new Size(360, 160);
            panel2.ResumeLayout(false);
            ResumeLayout(false);
        }

        private void AddRow(string caption, Control control, string name, int y)
        {
            Label label = new Label();
            label.Text = caption;
            label.Location = new Point(10, y + 3);
            label.Size = new Size(100, 16);
            control.Name = name;
            control.Location = new Point(116, y);
            control.Size = new Size(226, 20);
            panel2.Controls.Add(label);
            panel2.Controls.Add(control);
        }
    }
}
