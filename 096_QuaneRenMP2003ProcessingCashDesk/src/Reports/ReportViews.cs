/*
 * Builds the report windows of the cashier menu. Each window creates a ReportParamsPanel with its
 * own Print and Back handlers, asks it for date or number rows, and keeps the returned pickers in
 * fields. It then adds the panel and its button strip to the form. Print reads those fields and
 * hands the values to the controller. The Z report windows close with FormResult.Ok only when the
 * controller's Print returns true. Back closes every window, and in the Z report windows it sets
 * FormResult.Cancel first.
 */
using System;
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Reports;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Reports
{
    /// <summary>
    /// Window of the saved sales report: period and Print.
    /// </summary>
    public class ReportPrintSavedSalesView : ReportPrintSavedSalesView1
    {
        private readonly DateTimePicker dateFrom;
        private readonly DateTimePicker dateTo;

        public ReportPrintSavedSalesView()
            : base()
        {
            // The panel wires both handlers to its own buttons, so clicks reach print_Click and
            // back_Click without further wiring here.
            ReportParamsPanel panel = new ReportParamsPanel(new EventHandler(print_Click), new EventHandler(back_Click));
            dateFrom = panel.AddDate(CultureStrings.DateFrom);
            dateTo = panel.AddDate(CultureStrings.DateTo);
            Controls.Add(panel);
            Controls.Add(panel.Buttons);
            // In Windows Forms, docked controls are laid out in reverse z-order. Bringing the
            // fill-docked panel to the front makes it take only the space left above the
            // bottom-docked button strip.
            panel.BringToFront();
        }

        private void print_Click(object sender, EventArgs e)
        {
            // Date strips the time part, so the controller gets two midnight values, for example
            // the 1st to the 5th at 00:00. The window stays open after printing.
            Controller.Print(dateFrom.Value.Date, dateTo.Value.Date);
        }

        private void back_Click(object sender, EventArgs e)
        {
            Controller.Hide();
        }
    }

    /// <summary>
    /// Window of the Z reports by date: period and Print.
    /// </summary>
    public class ReportPrintZByDateView : ReportPrintZByDateView1
    {
        private readonly DateTimePicker dateFrom;
        private readonly DateTimePicker dateTo;

        public ReportPrintZByDateView()
            : base()
        {
            ReportParamsPanel panel = new ReportParamsPanel(new EventHandler(print_Click), new EventHandler(back_Click));
            dateFrom = panel.AddDate(CultureStrings.DateFrom);
            dateTo = panel.AddDate(CultureStrings.DateTo);
            Controls.Add(panel);
            Controls.Add(panel.Buttons);
            panel.BringToFront();
        }

        private void print_Click(object sender, EventArgs e)
        {
            // If Print returns false, the window stays open with the period unchanged so the
            // cashier can correct it and try again.
            if (Controller.Print(dateFrom.Value, dateTo.Value))
            {
                Controller.FormResult = FormResult.Ok;
                Controller.Hide();
            }
        }

        private void back_Click(object sender, EventArgs e)
        {
            // FormResult is set before Hide, so anything reading the result after the window
            // closes sees Cancel.
            Controller.FormResult = FormResult.Cancel;
            Controller.Hide();
        }
    }

    /// <summary>
    /// The Windows Forms designer cannot open a form whose direct base class is generic.
    /// </summary>
    public class ReportPrintZByDateView1 : ChildBaseForm<ReportPrintZByDateController, IReportPrintZByDatePresenter>
    {
    }

    /// <summary>
    /// Window of the Z reports by number: first and last number and Print.
    /// </summary>
    public class ReportPrintZByNumberView : ReportPrintZByNumberView1
    {
        private readonly NumericUpDown numberFrom;
        private readonly NumericUpDown numberTo;

        public ReportPrintZByNumberView()
            : base()
        {
            ReportParamsPanel panel = new ReportParamsPanel(new EventHandler(print_Click), new EventHandler(back_Click));
            numberFrom = panel.AddNumber(CultureStrings.NumberFrom);
            numberTo = panel.AddNumber(CultureStrings.NumberTo);
            Controls.Add(panel);
            Controls.Add(panel.Buttons);
            panel.BringToFront();
        }

        private void print_Click(object sender, EventArgs e)
        {
            // AddNumber limits both pickers to whole numbers from 1 to 99999, so the cast to int
            // always fits. For example, 12 and 15 reach Print as the ints 12 and 15.
            if (Controller.Print((int)numberFrom.Value, (int)numberTo.Value))
            {
                Controller.FormResult = FormResult.Ok;
                Controller.Hide();
            }
        }

        private void back_Click(object sender, EventArgs e)
        {
            Controller.FormResult = FormResult.Cancel;
            Controller.Hide();
        }
    }

    /// <summary>
    /// The Windows Forms designer cannot open a form whose direct base class is generic.
    /// </summary>
    public class ReportPrintZByNumberView1 : ChildBaseForm<ReportPrintZByNumberController, IReportPrintZByNumberPresenter>
    {
    }

    /// <summary>
    /// Window of the fast reports: only Back (no fast report engine here).
    /// </summary>
    public class ChooseFastReportView : ChooseFastReportView1
    {
        public ChooseFastReportView()
            : base()
        {
            // A null print handler makes the panel add only the Back button.
            ReportParamsPanel panel = new ReportParamsPanel(null, new EventHandler(back_Click));
            Controls.Add(panel);
            Controls.Add(panel.Buttons);
            panel.BringToFront();
        }

        private void back_Click(object sender, EventArgs e)
        {
            Controller.Hide();
        }
    }
}
