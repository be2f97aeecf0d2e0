using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ClosedLoop
{
    /// <summary>
    /// Возврат по накладной: сумма чека возврата, «Вернуть» выплачивает её и закрывает чек.
    /// </summary>
    public class InvoicesView : ClosedLoopDialogView<InvoicesController, IInvoicesPresenter>
    {
        public InvoicesView()
        {
            AddButton(CultureStrings.ClosedLoopRefund, delegate { Run(delegate { Controller.Refund(); }); });
        }

        protected override void Back()
        {
            Controller.Cancel();
        }

        protected override void RefreshView()
        {
            if (Controller.CurrentReceipt != null)
            {
                textLabel.Text = string.Format(CultureStrings.ClosedLoopRefundSum, Controller.CurrentReceipt.ReceiptSum);
            }
        }
    }
}
