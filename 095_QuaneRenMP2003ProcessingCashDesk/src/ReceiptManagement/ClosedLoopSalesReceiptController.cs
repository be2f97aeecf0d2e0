/*
 * Settles a receipt's card-payment step against a client card's account on a processing server.
 * BankTerminalPayment either sends a payment document or cancels an earlier one, in both cases
 * through the remote account service created on first use. The payment's new transaction Guid is
 * returned as the TransactionInfo string, and a refund later parses that same string back into the
 * Guid of the document to cancel. When this controller prints a receipt, the primary document is
 * marked non-fiscal first.
 */
using System;

using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CommonUnits.ControllerManagement;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;
using QuaneRen.MP2003.ProcessingCenter.Service;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint;
using QuaneRen.MP2003.ProcessingCashDesk.Services.ActionDocumentServiceManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.ReceiptManagement
{
  public class ClosedLoopSalesReceiptController : ReceiptController
  {
    IAccountService accountService;
    Account account;
    /// <summary>
    /// The card whose CardCode identifies the payer in every payment document and in the returned
    /// payment parameters.
    /// </summary>
    DCard clientCard;

    public ClosedLoopSalesReceiptController(ISession session, Account account, DCard clientCard)
      : base(session)
    {
      this.account = account;
      this.clientCard = clientCard;
    }

    public override void BankTerminalPayment(PaymentData paymentData)
    {
      // A zero amount needs no account operation, so the method returns without contacting the
      // server.
      if (paymentData != null
        && paymentData.Summa == new Money(0))
        return;

      try
      {
        // A refund cancels the earlier payment document. Any other action posts a new payment for
        // the amount.
        if (paymentData.PaymentAction == PaymentAction.Refund)
        {
          //Отмена
          if (paymentData.CardPaymentParameters == null
            || String.IsNullOrEmpty(paymentData.CardPaymentParameters.TransactionInfo))
          {
            throw new MPControllerException(CultureStrings.NotInfoForRefundPayment);
          }
          Guid docIDToCancel;
          try
          {
            // TransactionInfo holds transactionID.ToString() from PaymentSum. A string that does
            // not parse as a Guid is logged and reported with the same not-enough-info message.
            docIDToCancel = new Guid(paymentData.CardPaymentParameters.TransactionInfo);
          }
          catch (Exception error)
          {
            Log.Write(error, this);
            throw new MPControllerException(CultureStrings.NotInfoForRefundPayment, error);
          }
          Presenter.ShowWait( CultureStrings.ProcessingServerWait, 
            () =>
            {              
              CancelPayment(docIDToCancel);
            });
         }
        else
        {
          Presenter.ShowWait( CultureStrings.ProcessingServerWait, 
            () =>
            {
               // The resulting parameters, with the transaction Guid in them, are written back
               // into paymentData so the caller keeps the information needed to refund later.
               paymentData.CardPaymentParameters = PaymentSum(paymentData.Summa);
            });
        } 
      }
      catch (Exception error)
      {
        // The error is shown to the cashier and logged, then rethrown so the caller also sees the
        // failure.
        MessageService.ShowAndLogException(error);
        throw;
      }
    }

    private PaymentParameters PaymentSum(Money summa)
    {
      if (summa == new Money(0))
        return null;
      Guid transactionID = Guid.NewGuid();
      // Both the currency and the payment scheme must be set in the profile. They are checked
      // before any document is built, so a missing setting fails without contacting the server.
      if (!Profile.CurrencyId.HasValue)
        throw new MPControllerException(CultureStrings.CurrencyNotSpecify);
      int? paymentScheme = Profile.Parameters.GetIntParameter(CashPvg.AccountPaymentScheme);
      if (!paymentScheme.HasValue)
        throw new MPControllerException(CultureStrings.PaymentSchemeNotSpecify);
      int paymentSchemeID = paymentScheme.Value;
      int currencyID = Profile.CurrencyId.Value;
      PaymentDocument paymentDocument = new PaymentDocument(AccountDocSource.CardPaymentInReceipt,
                                                transactionID,
                                                paymentSchemeID,
                                                currencyID,
                                                clientCard.CardCode,
                                                summa.DecimalAmount);
	    // The sales-area and cash-desk IDs mark which desk sent the document.
	    paymentDocument.SAreaID = Profile.SareaId;
	    paymentDocument.SystemID = Profile.CashDeskId;
	    AccountService.ProcessDocument(paymentDocument, false);

      // Only the amount, the card code and the transaction Guid are filled in. The other string
      // fields stay empty.
      PaymentParameters paymentParameters = new PaymentParameters(summa, "", "", clientCard.CardCode, "", TransactionType.Auto);
      paymentParameters.TransactionInfo = transactionID.ToString();
      return paymentParameters;
    }

    protected override void PrintDocuments(IReceiptPrint receipt, DocumentForPrint primaryReceipt, DocumentForPrint secondaryReceipt)
    {
      // The primary receipt is flagged non-fiscal before the base class prints. A null primary
      // receipt is passed through unchanged.
      if (primaryReceipt != null)
        primaryReceipt.IsFiscal = false;

      base.PrintDocuments(receipt, primaryReceipt, secondaryReceipt);

    }

    private void CancelPayment(Guid docIDToCancel)
    {
      // The cancel document gets its own new Guid and refers to the original payment through
      // docIDToCancel.
      CancelDocument cancelDocument = new CancelDocument(AccountDocSource.CardPaymentInReceipt,
                                                         Guid.NewGuid(), docIDToCancel);
      cancelDocument.SAreaID = Profile.SareaId;
      cancelDocument.SystemID = Profile.CashDeskId;
      AccountService.ProcessDocument(cancelDocument, false);
    }

    private IAccountService AccountService
    {
      get
      {
        // The service is created once and cached in the field, so the URL and timeout are read
        // from the profile only on first use.
        if (accountService == null)
        {
          // If the timeout parameter is not set, 5 is used.
          int serviceTimeout = Profile.Parameters.GetIntParameter( CashPvg.AccountServiceTimeout) ?? 5; 
          accountService = AccountFactory.CreateRemoteService(Profile.Parameters[CashSPvg.ProcServerUrl], serviceTimeout);
        }
        return accountService;
      }
    }

  }

}
