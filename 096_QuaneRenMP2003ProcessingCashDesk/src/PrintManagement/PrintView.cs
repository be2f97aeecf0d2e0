using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ClosedLoop;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.PrintManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.PrintManagement
{
    /// <summary>
    /// Вопрос об оплате при печати (PrintController.ShowPaymentQuestion): текст вопроса, «Назад» закрывает окно.
    /// </summary>
    public class PrintView : ClosedLoopDialogView<PrintController, IPrintPresenter>
    {
        protected override void RefreshView()
        {
            textLabel.Text = Controller.PaymentQuestionText;
        }
    }
}
