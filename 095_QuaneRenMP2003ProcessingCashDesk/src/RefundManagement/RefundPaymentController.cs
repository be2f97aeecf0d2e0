/*
 * Handles the payout of a refund receipt that has already been built. ShowModal stores the receipt
 * in the action document store and opens the window. PayCash and PayByCard both end in Pay, which
 * pays the whole remaining sum. The stored copy is removed only once the receipt closes, and saved
 * again after a payment that leaves it open.
 */
using System;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ReceiptManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Services.ActionDocumentServiceManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.RefundManagement
{
  /// <summary>
  /// Выплата суммы возврата наличными или на карту. Чек возврата хранится в ячейке кассы, пока он не
  /// закрыт: после перезапуска незавершённый возврат предлагается снова.
  /// </summary>
  public class RefundPaymentController : GuiController<IRefundPaymentPresenter>
  {
    private Receipt refundReceipt;

    public RefundPaymentController(ISession session)
      : base(session)
    {
    }

    /// <summary>
    /// true - возврат выплачен и чек закрыт.
    /// </summary>
    public bool ShowModal(Receipt refundReceipt)
    {
      this.refundReceipt = refundReceipt;
      // With no selected refund items, nothing is saved, no window opens and the result is false.
      if (refundReceipt.SelectedRefundItems.Length == 0)
      {
        MessageService.ShowInfo(CultureStrings.RefundItemsNotSelected);
        return false;
      }
      // The receipt is saved before the window opens, and Cancel never deletes it, so a cancelled
      // refund stays stored.
      ActionDocumentService.UniqueInstance.RefundReceiptActionDocument.Save(refundReceipt);
      base.ShowModal();
      // Ok is set only by Pay when the receipt closes, so Cancel or any unfinished payment gives
      // false.
      return FormResult == FormResult.Ok;
    }

    public Receipt RefundReceipt
    {
      get { return refundReceipt; }
    }

    /// <summary>Сколько осталось выплатить.</summary>
    public Money RefundSum
    {
      // Pay passes this value as the amount, so each payment covers the full remainder rather than
      // part of it.
      get { return refundReceipt.RestSum; }
    }

    public void PayCash()
    {
      Pay(CashDeskPaymentType.Cash, null);
    }

    /// <summary>
    /// Возврат на карту: операцию записывает контроллер чека (PaymentController), затем выплата
    /// закрывает чек. Отказ или ошибка операции уже показаны - чек ждёт выплаты.
    /// </summary>
    public void PayByCard()
    {
      PaymentData paymentData = new PaymentData(CashDeskPaymentType.Card, RefundSum);
      paymentData.PaymentAction = PaymentAction.Refund;
      paymentData.TransactionTypeForBankTerminal = TransactionType.Refund;
      paymentData.ReceiptType = Receipt.ReceiptType.Refund;
      // The card operation uses the receipt's own domain controller when it is a
      // ReceiptController, and a new one for this session otherwise.
      ReceiptController receiptController = refundReceipt.DomainCommon as ReceiptController ?? new ReceiptController(Session);
      try
      {
        receiptController.BankTerminalPayment(paymentData);
      }
      catch (Exception ex)
      {
        // A refused or failed card operation is only logged here, and Pay is skipped, so the
        // receipt and its stored copy stay as they were.
        Log.Write(ex, this);
        return;
      }
      // Pay receives the card parameters that BankTerminalPayment left in paymentData.
      Pay(CashDeskPaymentType.Card, paymentData.CardPaymentParameters);
    }

    public void Cancel()
    {
      FormResult = FormResult.Cancel;
      Hide();
    }

    private void Pay(CashDeskPaymentType paymentType, CardPaymentParameters cardPaymentParameters)
    {
      refundReceipt.CurrentPaymentType = paymentType;
      // When Payment returns false, the stored copy is left untouched.
      if (!refundReceipt.Payment(RefundSum, null, cardPaymentParameters, null))
        return;
      if (refundReceipt.IsClosed)
      {
        // The stored copy is deleted only after the receipt is closed.
        ActionDocumentService.UniqueInstance.RefundReceiptActionDocument.Delete();
        FormResult = FormResult.Ok;
        Hide();
      }
      else
      {
        // Otherwise the receipt is stored again with the payment it has just received.
        ActionDocumentService.UniqueInstance.RefundReceiptActionDocument.Save(refundReceipt);
      }
    }
  }
}
