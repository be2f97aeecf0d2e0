/*
 * Entry point for a refund. It does nothing unless WorkDayController reports an open session. It
 * then resumes a refund receipt saved in the refund action document, or opens the search form when
 * there is none.
 */
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CommonUnits.ControllerManagement;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.WorkDayManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Services.ActionDocumentServiceManagement;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.RefundManagement
{
  public class RefundReceiptController : GuiController<IRefundReceiptPresenter>
  {
    private FindRefundReceiptController findRefundReceiptController;
    private RefundBodyController refundBodyController;
    WorkDayController workDayController;

    public RefundReceiptController( ISession session ) : base( session )
    {
      findRefundReceiptController = new FindRefundReceiptController(session);
      refundBodyController = new RefundBodyController(session);
      workDayController = new WorkDayController( session );
    }

    public override void Show()
    {
			if (!workDayController.CheckOpenSession())
        return;

      Receipt refundReceipt = LoadSavedReceipt();
      if (refundReceipt == null)
        findRefundReceiptController.Show();
      else
        refundBodyController.RestoreActionDocument(refundReceipt);
    }

    /// <summary>
    /// A non-null result means an earlier refund was left unfinished. It is passed to
    /// RestoreActionDocument instead of starting a new search.
    /// </summary>
    private Receipt LoadSavedReceipt()
    {
      return ActionDocumentService.UniqueInstance.RefundReceiptActionDocument.CurrentDocument;
    }
  }
}
