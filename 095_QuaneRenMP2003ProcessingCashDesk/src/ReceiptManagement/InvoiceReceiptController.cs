/*
 * Handles bank terminal cancellations and refunds for invoice receipts by sending them to the
 * processing server instead of the terminal flow used by the base receipt controller. The incoming
 * card transaction info must hold the identifier of the original account document. That identifier
 * is used to build either a cancel document or a refund document, and the document is passed to a
 * remote account service. The service is created on first use and then reused. Printing follows
 * the base path, but the primary receipt is forced to be non-fiscal.
 */
using System;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CommonUnits.ControllerManagement;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;
using QuaneRen.MP2003.ProcessingCenter.Service;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.ReceiptManagement
{
    public class InvoiceReceiptController : ReceiptController
    {
        /// <summary>
        /// Cached remote account service; stays null until the AccountService property first builds
        /// it.
        /// </summary>
        IAccountService accountService;

        public InvoiceReceiptController(ISession session)
            : base(session)
        {}

        public override void BankTerminalPayment(PaymentData paymentData)
        {
            // A zero amount is a no-op. A null paymentData skips this check and falls to the else
            // branch below, which throws.
            if (paymentData != null && paymentData.Summa == new Money(0))
                return;

            try
            {
                // Without non-empty transaction info there is no original document to cancel or
                // refund, so the method raises NotInfoForRefundPayment; the outer catch shows it
                // and rethrows.
                if (paymentData != null && paymentData.CardPaymentParameters != null &&
                    !string.IsNullOrEmpty(paymentData.CardPaymentParameters.TransactionInfo))
                {
                    Guid docIDToRefund;
                    try
                    {
                        // Transaction info must parse as a Guid. A malformed string is logged and
                        // reported as missing refund information instead of a format error.
                        docIDToRefund = new Guid(paymentData.CardPaymentParameters.TransactionInfo);
                    }
                    catch (Exception ex)
                    {
                        Log.Write(ex, this);
                        throw new MPControllerException(CultureStrings.NotInfoForRefundPayment, ex);
                    }

                    ((IPresenter)Presenter).ShowWait(CultureStrings.ProcessingServerWait, delegate
                                                                            {
                                                                                
                                                                                // CancelPayment voids the whole original document.
                                                                                // Any other action refunds only paymentData.Summa
                                                                                // against it.
                                                                                if (paymentData.PaymentAction == PaymentAction.CancelPayment)
                                                                                    CancelPayment(docIDToRefund);
                                                                                else
                                                                                    RefundSum(paymentData.CardPaymentParameters, docIDToRefund, paymentData.Summa);
                                                                            });


                }
                else
                    throw new MPControllerException(CultureStrings.NotInfoForRefundPayment);
            }
            catch (Exception ex)
            {
                // Every failure here, including the ones thrown above, is shown to the user and
                // logged, then rethrown so the caller can abort its own flow.
                MessageService.ShowAndLogException(ex);
                throw;
            }
        }

        /// <summary>
        /// Receipts of this type are never printed as fiscal; only the flag is changed before the
        /// shared printing logic runs.
        /// </summary>
        protected override void PrintDocuments(IReceiptPrint receipt, DocumentForPrint primaryReceipt, DocumentForPrint secondaryReceipt)
        {
            if (primaryReceipt != null)
            {
                primaryReceipt.IsFiscal = false; // у этого типа чека нет фискального чека, печатаем нефискальный
            }

            base.PrintDocuments(receipt, primaryReceipt, secondaryReceipt);
        }

        /// <summary>
        /// Registers a partial or full refund on the processing server. It then hands the new
        /// refund document's identifier back through the payment parameters.
        /// </summary>
        private void RefundSum(PaymentParameters paymentParameters, Guid docIDToRefund, Money money)
        {
            if (money == new Money(0))
                return;

            // The refund gets its own new identifier, distinct from the original document it
            // refers to.
            var refundID = Guid.NewGuid();
            var document = new PaymentRefundDocument(AccountDocSource.CashDesk, refundID, docIDToRefund, money.DecimalAmount);
            document.SAreaID = Profile.SareaId;
            document.SystemID = Profile.CashDeskId;
            // The document is tagged with this cash desk's sales area and desk id from the profile
            // before it is sent.
            AccountService.ProcessDocument(document, false);
            // Overwriting TransactionInfo replaces the original document id with the refund id, so
            // whatever reads these parameters next sees the refund, not the payment.
            paymentParameters.TransactionInfo = refundID.ToString();

        }

        private void CancelPayment(Guid docIDToCancel)
        {
            // A cancel document references only the original document id and carries no amount.
            var document = new CancelDocument(AccountDocSource.CashDesk, Guid.NewGuid(), docIDToCancel);
            document.SAreaID = Profile.SareaId;
            document.SystemID = Profile.CashDeskId;
            AccountService.ProcessDocument(document, false);
        }

        /// <summary>
        /// Lazily creates the remote account service from the profile's processing server URL, then
        /// returns the same instance on later calls.
        /// </summary>
        IAccountService AccountService
        {
            get
            {
                if (accountService == null)
                {
                    // Falls back to 5 when the timeout parameter is not set. For example, with no
                    // parameter configured, the service is created with timeOut = 5.
                    var timeOut = Profile.Parameters.GetIntParameter(CashPvg.ProcessingServiceTimeout).HasValue? Profile.Parameters.GetIntParameter(CashPvg.ProcessingServiceTimeout).Value : 5;
                    accountService = AccountFactory.CreateRemoteService(Profile.Parameters[CashSPvg.ProcServerUrl], timeOut);
                }
                return accountService;
            }

        }
    }
}
