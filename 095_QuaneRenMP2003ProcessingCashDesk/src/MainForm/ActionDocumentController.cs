/*
 * Restores operations that were left unfinished in the cash desk's action document store.
 * LoadSavedDocument must run first. It loads the seven document slots held by the
 * ActionDocumentService singleton and gives each the helper it needs: one shared PrintController
 * for the two close slots, the IClientLoader gateway for open deposit, open credit and charge, and
 * receipt controllers for the two refund slots. RestoreActionDocuments then walks the slots in a
 * fixed order. For each pending document it asks the cashier whether to resume it, sends a resumed
 * document to the controller of its operation and deletes a discarded one. Errors are shown and
 * logged per attempt, and the walk goes on.
 */
using System;
using QuaneRen.Globals;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.ActionDocument;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ReceiptManagement;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.ProcessingCashDesk.Service;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.RefundManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.PrintManagement;
using QuaneRen.MP2003.ProcessingCashDesk.SessionManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Gateways;
using QuaneRen.MP2003.ProcessingCashDesk.Services.ActionDocumentServiceManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.MainForm
{
    public class ActionDocumentController : CommonController
    {
        public ActionDocumentController(ISession session)
            : base(session)
        {
        }


        public void LoadSavedDocument()
        {
            PrintController printController = new PrintController(Session);
            // One PrintController instance is shared by both close slots.
            ActionDocumentService.CloseDepositActionDocument.Load(printController);
            ActionDocumentService.CloseCreditActionDocument.Load(printController);
            // Open deposit, open credit and charge slots each get the IClientLoader gateway,
            // fetched separately per call.
            ActionDocumentService.OpenDepositActionDocument.Load(GetGateway<IClientLoader>());
            ActionDocumentService.OpenCreditActionDocument.Load(GetGateway<IClientLoader>());
            ActionDocumentService.RefundReceiptActionDocument.Load(new ReceiptController(Session));
            ActionDocumentService.InvoiceRefundReceiptActionDocument.Load(new InvoiceReceiptController(Session));
            ActionDocumentService.ChargeAccountActionDocument.Load(GetGateway<IClientLoader>());
        }

        /// <summary>
        /// Slots are handled in this order: close deposit, close credit, open deposit, open credit,
        /// invoice refund, refund receipt, then charge account. Each step settles every pending
        /// document of its slot before the next slot is asked about.
        /// </summary>
        public void RestoreActionDocuments()
        {
            RestoreCloseDepositActionDocument();
            RestoreCloseCreditActionDocument();
            RestoreOpenDepositActionDocument();
            RestoreOpenCreditActionDocument();
            InvoiceRefundReceiptActionDocument();
            RefundReceiptActionDocument();
            ChargeAccountActionDocument();
        }


        #region Private
        /// <summary>
        /// Reads the singleton on each use, so all methods here act on the same service that
        /// MainFormController initialises before calling LoadSavedDocument.
        /// </summary>
        private ActionDocumentService ActionDocumentService { get { return ActionDocumentService.UniqueInstance; } }

        private void RestoreCloseDepositActionDocument()
        {
            // The loop ends only when CurrentDocument becomes null. A declined document is
            // deleted, and continue re-checks the slot. On the resume path, RestoreActionDocument
            // must empty the slot. After an exception, the same document is offered again.
            while (ActionDocumentService.CloseDepositActionDocument.CurrentDocument != null)
            {
                try
                {
                    if (!ConfirmRestore(CultureStrings.RestoreCloseDepositActionDocumenQuestion))
                    {
                        ActionDocumentService.CloseDepositActionDocument.Delete();
                        continue;
                    }
                    // A fresh controller bound to this controller's session is built for each
                    // document.
                    CloseDepositAccountController closeDepositAccountController = new CloseDepositAccountController(Session);
                    closeDepositAccountController.RestoreActionDocument(ActionDocumentService.CloseDepositActionDocument.CurrentDocument);
                }
                catch (Exception ex)
                {
                    MessageService.ShowAndLogException(ex);
                }
            }
        }

        /// <summary>
        /// Same delete-or-resume loop as the close-deposit case, for the close-credit slot and
        /// CloseCreditAccountController.
        /// </summary>
        private void RestoreCloseCreditActionDocument()
        {
            while (ActionDocumentService.CloseCreditActionDocument.CurrentDocument != null)
            {
                try
                {
                    if (!ConfirmRestore(CultureStrings.RestoreCloseCreditActionDocumenQuestion))
                    {
                        ActionDocumentService.CloseCreditActionDocument.Delete();
                        continue;
                    }
                    CloseCreditAccountController closeCreditAccountController = new CloseCreditAccountController(Session);
                    closeCreditAccountController.RestoreActionDocument(ActionDocumentService.CloseCreditActionDocument.CurrentDocument);
                }
                catch (Exception ex)
                {
                    MessageService.ShowAndLogException(ex);
                }
            }
        }

        /// <summary>
        /// Same loop for the open-deposit slot, resumed through OpenDepositLoopController.
        /// </summary>
        private void RestoreOpenDepositActionDocument()
        {
            while (ActionDocumentService.OpenDepositActionDocument.CurrentDocument != null)
            {
                try
                {
                    if (!ConfirmRestore(CultureStrings.RestoreOpenDepositActionDocumenQuestion))
                    {
                        ActionDocumentService.OpenDepositActionDocument.Delete();
                        continue;
                    }
                    OpenDepositLoopController openDepositController = new OpenDepositLoopController(Session);
                    openDepositController.RestoreActionDocument(ActionDocumentService.OpenDepositActionDocument.CurrentDocument);
                }
                catch (Exception ex)
                {
                    MessageService.ShowAndLogException(ex);
                }
            }
        }

        /// <summary>
        /// Same loop for the open-credit slot, resumed through OpenCreditLoopController.
        /// </summary>
        private void RestoreOpenCreditActionDocument()
        {
            while (ActionDocumentService.OpenCreditActionDocument.CurrentDocument != null)
            {
                try
                {
                    if (!ConfirmRestore(CultureStrings.RestoreOpenCreditActionDocumenQuestion))
                    {
                        ActionDocumentService.OpenCreditActionDocument.Delete();
                        continue;
                    }
                    OpenCreditLoopController openCreditController = new OpenCreditLoopController(Session);
                    openCreditController.RestoreActionDocument(ActionDocumentService.OpenCreditActionDocument.CurrentDocument);
                }
                catch (Exception ex)
                {
                    MessageService.ShowAndLogException(ex);
                }
            }
        }

        /// <summary>
        /// Restores the invoice refund slot through InvoicesController, using the same
        /// delete-or-resume loop.
        /// </summary>
        private void InvoiceRefundReceiptActionDocument()
        {
            while (ActionDocumentService.InvoiceRefundReceiptActionDocument.CurrentDocument != null)
            {
                try
                {
                    if (!ConfirmRestore(CultureStrings.RestoreInvoiceRefundReceiptActionDocumenQuestion))
                    {
                        ActionDocumentService.InvoiceRefundReceiptActionDocument.Delete();
                        continue;
                    }
                    InvoicesController invoicesController = new InvoicesController(Session);
                    invoicesController.RestoreActionDocument(ActionDocumentService.InvoiceRefundReceiptActionDocument.CurrentDocument);
                }
                catch (Exception ex)
                {
                    MessageService.ShowAndLogException(ex);
                }
            }
        }


        /// <summary>
        /// Restores the refund receipt slot through RefundBodyController, using the same loop.
        /// </summary>
        private void RefundReceiptActionDocument()
        {
            while (ActionDocumentService.RefundReceiptActionDocument.CurrentDocument != null)
            {
                try
                {
                    if (!ConfirmRestore(CultureStrings.RestoreRefundReceiptActionDocumenQuestion))
                    {
                        ActionDocumentService.RefundReceiptActionDocument.Delete();
                        continue;
                    }
                    RefundBodyController refundBodyController = new RefundBodyController(Session);
                    refundBodyController.RestoreActionDocument(ActionDocumentService.RefundReceiptActionDocument.CurrentDocument);
                }
                catch (Exception ex)
                {
                    MessageService.ShowAndLogException(ex);
                }
            }
        }

        /// <summary>
        /// Restores the charge account slot through ChargeLoopController, using the same loop.
        /// </summary>
        private void ChargeAccountActionDocument()
        {
            while (ActionDocumentService.ChargeAccountActionDocument.CurrentDocument != null)
            {
                try
                {
                    if (!ConfirmRestore(CultureStrings.RestoreChargeAccountActionDocumenQuestion))
                    {
                        ActionDocumentService.ChargeAccountActionDocument.Delete();
                        continue;
                    }
                    ChargeLoopController chargeLoopController = new ChargeLoopController(Session);
                    chargeLoopController.RestoreActionDocument(ActionDocumentService.ChargeAccountActionDocument.CurrentDocument);
                }
                catch (Exception ex)
                {
                    MessageService.ShowAndLogException(ex);
                }
            }
        }


        /// <summary>
        /// Returns true when the cashier agrees to resume. A refusal is not final: a warning then
        /// asks whether to clear the document. Only confirming that warning returns false, so the
        /// caller deletes the document. Cancelling the warning asks the original question again.
        /// Example: No, then No on the warning, then Yes gives true.
        /// </summary>
        private bool ConfirmRestore(string msg)
        {
            while (!MessageService.ShowQuestion(msg, CultureStrings.ActionDocumenServiceCaption))
            {
                if (MessageService.ShowWarningConfirm(CultureStrings.ClearActionDocumenQuestion))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
