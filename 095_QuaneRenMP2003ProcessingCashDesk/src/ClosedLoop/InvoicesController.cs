namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop
{
    using System;

    using CommonUnits.SessionManagement;
    using ProcessingCashDesk.Services.ActionDocumentServiceManagement;
    using QuaneRen.Globals.Units;
    using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
    using QuaneRen.MP2003.Globals.CashDesk;

    /// <summary>
    /// Возврат по накладной клиента: чеки продаж со счёта клиента, каждый - готовый чек возврата.
    /// Список чеков строится по продажам, которые онлайн-сервис возвратов данных отдаёт по документам
    /// счёта (ClosedLoopController.ShowInvoices, RefundPosition); здесь - выбор чека и его строк, возврат
    /// и продолжение прерванного возврата, сохранённого в ячейке кассы.
    /// </summary>
    public class InvoicesController : GuiController<IInvoicesPresenter>
    {
        private Receipt currentReceipt;
        private RefundReceiptCaption[] receipts = new RefundReceiptCaption[0];
        private bool refundAllowed;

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
        /// Чеки накладной (у каждого - чек возврата). refundAllowed = false: получены не все продажи
        /// накладной (суммы счёта и чеков не сошлись), чеки только показываются, вернуть их нельзя.
        /// </summary>
        public void Show(RefundReceiptCaption[] receipts, bool refundAllowed)
        {
            this.receipts = receipts;
            this.refundAllowed = refundAllowed;
            currentReceipt = null;
            ShowModal();
        }

        public RefundReceiptCaption[] Receipts
        {
            get { return receipts; }
        }

        public bool RefundAllowed
        {
            get { return refundAllowed; }
        }

        /// <summary>
        /// Выбранный кассиром чек: если строки к возврату ещё не выбраны, выбираются все полностью.
        /// </summary>
        public void SelectReceipt(RefundReceiptCaption caption)
        {
            currentReceipt = caption == null ? null : caption.Receipt;
            if (currentReceipt != null && currentReceipt.SelectedRefundItems.Length == 0)
            {
                currentReceipt.SetMaxAllRefundItems();
            }
        }

        /// <summary>
        /// Строка чека к возврату полностью (selected) или не возвращается.
        /// </summary>
        public void SelectItem(Receipt.OfflineReceiptItem item, bool selected)
        {
            item.SelectedCount = selected ? item.Count : new Quantity(0, item.Count.Type, item.Count.PartialType);
        }

        /// <summary>
        /// Прерванный возврат: без оплат он снова показывается кассиру, с оплатами - доводится до конца.
        /// </summary>
        public void RestoreActionDocument(Receipt refundReceipt)
        {
            currentReceipt = refundReceipt;
            refundAllowed = true;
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
        /// Возвращает остаток чека возврата на счёт, которым оплачен чек-основание (иначе - наличными), и закрывает
        /// чек; ячейка кассы освобождается, когда чек закрыт.
        /// </summary>
        public bool Refund()
        {
            if (currentReceipt == null)
            {
                return false;
            }
            if (!refundAllowed)
            {
                MessageService.ShowWarning(CultureStrings.NotReceiveAllSalesForInvoice);
                return false;
            }
            if (currentReceipt.SelectedRefundItems.Length == 0)
            {
                MessageService.ShowInfo(CultureStrings.RefundItemsNotSelected);
                return false;
            }
            ActionDocumentService.UniqueInstance.InvoiceRefundReceiptActionDocument.Save(currentReceipt);
            try
            {
                // чек оплачен со счёта процессингового центра: сумма возвращается на счёт (InvoiceReceiptController),
                // иначе выплачивается наличными
                CardPaymentParameters card = null;
                currentReceipt.CurrentPaymentType = CashDeskPaymentType.Cash;
                if (currentReceipt.NeedPayment && !string.IsNullOrEmpty(currentReceipt.RefundAccountDocument))
                {
                    PaymentData paymentData = new PaymentData(CashDeskPaymentType.Card, currentReceipt.RestSum);
                    paymentData.PaymentAction = PaymentAction.Refund;
                    paymentData.CardPaymentParameters = new CardPaymentParameters();
                    paymentData.CardPaymentParameters.TransactionInfo = currentReceipt.RefundAccountDocument;
                    ((ReceiptManagement.ReceiptController)currentReceipt.DomainCommon).BankTerminalPayment(paymentData);
                    card = paymentData.CardPaymentParameters;
                    currentReceipt.CurrentPaymentType = CashDeskPaymentType.Card;
                }
                Presenter.ShowWait(CultureStrings.ReceiptClosing, delegate()
                {
                    if (currentReceipt.NeedPayment)
                    {
                        currentReceipt.Payment(currentReceipt.RestSum, null, card, null);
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
