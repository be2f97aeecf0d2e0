/*
 * Counts cash by denomination. InitView builds one label-and-counter row per controller
 * denomination. Every counter change sends the denomination and count to the controller and
 * redraws the totals. The totals label always shows the counted sum. The drawer sum and the
 * difference are added only when the controller can supply them without an exception.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.WorkDayManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ExtendedMenu
{
    /// <summary>
    /// Окно денежного калькулятора: количество по каждому номиналу, пересчитанная сумма, сумма
    /// наличных по принтеру и расхождение.
    /// </summary>
    public class CashCalculatorView : CashCalculatorView1
    {
        private readonly TableLayoutPanel countPanel;
        private readonly Label totalLabel;
        /// <summary>
        /// InitView runs on every load of the form, so this flag keeps the rows, and their
        /// ValueChanged handlers, from being added a second time.
        /// </summary>
        private bool rowsBuilt;

        public CashCalculatorView()
            : base()
        {
            textLabel.Visible = false;
            countPanel = new TableLayoutPanel();
            countPanel.Dock = DockStyle.Fill;
            countPanel.ColumnCount = 2;
            countPanel.AutoScroll = true;
            totalLabel = new Label();
            totalLabel.Dock = DockStyle.Bottom;
            totalLabel.Height = 72;
            totalLabel.Font = new Font("Arial", 12F, FontStyle.Bold);
            Controls.Add(countPanel);
            Controls.Add(totalLabel);
            // Bring-to-front order sets how docking is resolved. The bottom label is brought
            // forward last, so it claims its strip first and the panel fills what is left.
            countPanel.BringToFront();
            totalLabel.BringToFront();
        }

        protected override void InitView()
        {
            base.InitView();
            if (!rowsBuilt)
            {
                rowsBuilt = true;
                foreach (decimal denomination in Controller.Denominations)
                {
                    Label caption = new Label();
                    // Denominations are shown with up to two decimals in the current culture. For
                    // example, 100 shows "100" and 0.5 shows "0.5".
                    caption.Text = denomination.ToString("0.##", CultureInfo.CurrentCulture);
                    caption.Font = new Font("Arial", 12F, FontStyle.Bold);
                    caption.TextAlign = ContentAlignment.MiddleRight;
                    NumericUpDown count = new NumericUpDown();
                    // A count can range from 0 up to 100000 per denomination.
                    count.Maximum = 100000;
                    count.Font = new Font("Arial", 12F);
                    // The Tag carries the denomination, so one shared handler knows which row
                    // changed.
                    count.Tag = denomination;
                    count.ValueChanged += new EventHandler(count_ValueChanged);
                    countPanel.Controls.Add(caption);
                    countPanel.Controls.Add(count);
                }
            }
            // Totals are drawn on every load, before any count is entered.
            ShowTotals();
        }

        private void count_ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown count = (NumericUpDown)sender;
            // Counters show no decimal places by default and stay at or below 100000, so the cast
            // to int keeps the entered count.
            Controller.SetCount((decimal)count.Tag, (int)count.Value);
            ShowTotals();
        }

        private void ShowTotals()
        {
            string text = CultureStrings.CountedSum + " " + Controller.CountedSum;
            try
            {
                // The whole right side is evaluated before the += is applied. If either CashSum or
                // Difference throws, neither line is added and the label keeps only the counted
                // sum.
                text += Environment.NewLine + CultureStrings.CashSumInDrawer + " " + Controller.CashSum
                    + Environment.NewLine + CultureStrings.Difference + " " + Controller.Difference;
            }
            catch (Exception exception)
            {
                // Без принтера видна только пересчитанная сумма.
                QuaneRen.Globals.Log.Write(exception, this);
            }
            totalLabel.Text = text;
        }
    }

    /// <summary>
    /// The Windows Forms designer cannot open a form whose direct base class is generic.
    /// </summary>
    public class CashCalculatorView1 : DialogBoxBaseForm<CashCalculatorController, ICashCalculatorPresenter>
    {
    }
}
