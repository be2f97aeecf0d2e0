namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop
{
    using System;

    using CommonUnits.SessionManagement;
    using ProcessingCashDesk.Services.ActionDocumentServiceManagement;
    using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
    using QuaneRen.MP2003.Globals.CashDesk;

    /// <summary>
    /// Возврат по накладной клиента: чеки продаж со счёта клиента, каждый - готовый чек возврата.
    /// Список чеков строится по продажам, которые онлайн-сервис возвратов данных отдаёт по документам
    /// счёта (ClosedLoopController.ShowInvoices, под REFUND_LOOKUP); здесь - возврат одного чека и
    /// продолжение прерванного возврата, сохранённого в ячейке кассы.
    /// </summary>
    public class InvoicesController : GuiController<IInvoicesPresenter>
    {
        private Receipt currentReceipt;

        public InvoicesController(ISession session) : base(session)
        {
        }

        /// <summary>
        /// Чек возврата, который показан или выполняется.
        /// </summary>
        public Receipt CurrentReceipt
        {
            get { return currentReceipt; }
        }

        /// <summary>
        /// Прерванный возврат: без оплат он снова показывается кассиру, с оплатами - доводится до конца.
        /// </summary>
        public void RestoreActionDocument(Receipt refundReceipt)
        {
            currentReceipt = refundReceipt;
            if (refundReceipt.Payments.Length == 0)
            {
                ShowModal();
            }
            else
            {
                Refund();
            }
        }

        /// <summary>
        /// Выплачивает клиенту остаток чека возврата наличными и закрывает чек; ячейка кассы освобождается,
        /// когда чек закрыт.
        /// </summary>
        public bool Refund()
        {
            if (currentReceipt == null)
            {
                return false;
            }
            try
            {
                Presenter.ShowWait(CultureStrings.ReceiptClosing, delegate()
                {
                    currentReceipt.CurrentPaymentType = CashDeskPaymentType.Cash;
                    while (currentReceipt.NeedPayment)
                    {
                        currentReceipt.Payment(currentReceipt.RestSum, null, null, null);
                    }
                });
            }
            catch (Exception err)
            {
                MessageService.ShowAndLogException(err);
                return false;
            }
            if (currentReceipt.IsOpen)
            {
                return false;
            }
            ActionDocumentService.UniqueInstance.InvoiceRefundReceiptActionDocument.Delete();
            currentReceipt = null;
            FormResult = FormResult.Ok;
            Hide();
            return true;
        }

        public void Cancel()
        {
            FormResult = FormResult.Cancel;
            Hide();
        }
    }
}
