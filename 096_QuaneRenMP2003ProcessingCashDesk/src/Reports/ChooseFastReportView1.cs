using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Reports;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Reports
{
    /// <summary>
    /// For making a report-entity with choose and edit properties about two entities(Sale and Product)
    /// and for printing the entity as a report throw the FastReport
    /// Сообщение: Для того чтобы сделать сущность-отчет с возможностью выбора и редактирования свойств 
    /// двух сущностей(чек и продукт) и печати отчета с помощью FastReport
    /// </summary>
    public class ChooseFastReportView1
        : 
        ChildBaseForm<ChooseFastReportController, IChooseFastReportPresenter>
    {
        /// <summary>
        /// Only forwards to the base constructor. All form behaviour comes from ChildBaseForm,
        /// typed on ChooseFastReportController and IChooseFastReportPresenter. Changing either type
        /// argument changes which controller and presenter this form pairs with.
        /// </summary>
        public ChooseFastReportView1() : base() { }
    }
}
