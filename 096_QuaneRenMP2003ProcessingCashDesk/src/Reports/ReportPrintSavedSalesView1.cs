using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Reports;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Reports
{
    /// <summary>
    /// View for the controller which  print products or service from saved sales
    /// Сообщение: Отображение для конторллера который print products или service из сохранненого чека
    /// </summary>
    public class ReportPrintSavedSalesView1
        : ChildBaseForm<ReportPrintSavedSalesController, IReportPrintSavedSalesPresenter>
    {
        /// <summary>
        /// Only forwards to the base constructor. The form is bound to
        /// ReportPrintSavedSalesController and IReportPrintSavedSalesPresenter through the
        /// ChildBaseForm type arguments.
        /// </summary>
        public ReportPrintSavedSalesView1() : base() { }
    }
}
