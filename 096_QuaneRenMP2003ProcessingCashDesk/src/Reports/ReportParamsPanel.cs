using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIControlls;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Reports
{
    /// <summary>
    /// Parameters of a report window: rows of caption and value, then the Print (when print is
    /// given) and Back buttons.
    /// </summary>
    public class ReportParamsPanel : TableLayoutPanel
    {
        private readonly FlowLayoutPanel buttons;

        public ReportParamsPanel(EventHandler print, EventHandler back)
        {
            Dock = DockStyle.Fill;
            ColumnCount = 2;
            Padding = new Padding(20);
            buttons = new FlowLayoutPanel();
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 48;
            AddButton(CultureStrings.Back, back);
            if (print != null)
            {
                AddButton(CultureStrings.Print, print);
            }
        }

        /// <summary>
        /// The buttons go to the bottom of the window that holds the panel.
        /// </summary>
        public FlowLayoutPanel Buttons
        {
            get { return buttons; }
        }

        private void AddButton(string text, EventHandler click)
        {
            FlatButton button = new FlatButton();
            button.Size = new Size(160, 36);
            button.Text = text;
            button.Click += click;
            buttons.Controls.Add(button);
        }

        /// <summary>
        /// A row: the caption and the control of its value.
        /// </summary>
        public T AddRow<T>(string caption, T value) where T : Control
        {
            Label label = new Label();
            label.Text = caption;
            label.AutoSize = true;
            label.Font = new Font("Arial", 12F, FontStyle.Bold);
            value.Font = new Font("Arial", 12F);
            value.Width = 220;
            Controls.Add(label);
            Controls.Add(value);
            return value;
        }

        /// <summary>
        /// A date row (today by default).
        /// </summary>
        public DateTimePicker AddDate(string caption)
        {
            DateTimePicker date = new DateTimePicker();
            date.Format = DateTimePickerFormat.Short;
            date.Value = DateTime.Today;
            return AddRow(caption, date);
        }

        /// <summary>
        /// A number row (from 1).
        /// </summary>
        public NumericUpDown AddNumber(string caption)
        {
            NumericUpDown number = new NumericUpDown();
            number.Minimum = 1;
            number.Maximum = 99999;
            return AddRow(caption, number);
        }
    }
}
