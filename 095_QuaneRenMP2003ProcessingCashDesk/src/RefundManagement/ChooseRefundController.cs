using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.RefundManagement
{
  /// <summary>
  /// Выбор чека из нескольких найденных для возврата: выбранный открывается в строках возврата.
  /// </summary>
  public class ChooseRefundController : GuiController<IChooseRefundPresenter>
  {
    private readonly RefundBodyController refundBodyController;
    private OfflineReceiptDataSet refundData;
    private RefundReceiptCaption[] captions = new RefundReceiptCaption[0];
    private TxtBin refundReason;
    private bool refundDone;

    public ChooseRefundController(ISession session)
      : base(session)
    {
      refundBodyController = new RefundBodyController(session);
    }

    /// <summary>
    /// true - по одному из чеков сделан возврат.
    /// </summary>
    public bool ShowModal(OfflineReceiptDataSet refundData, RefundReceiptCaption[] captions, TxtBin refundReason)
    {
      this.refundData = refundData;
      this.captions = captions;
      this.refundReason = refundReason;
      refundDone = false;
      base.ShowModal();
      return refundDone;
    }

    public RefundReceiptCaption[] Captions
    {
      get { return captions; }
    }

    /// <summary>
    /// Возврат по чеку caption; сделан - окно выбора закрывается.
    /// </summary>
    public void Choose(RefundReceiptCaption caption)
    {
      if (caption == null)
        return;
      if (refundBodyController.ShowModal(refundData, caption, refundReason))
      {
        refundDone = true;
        FormResult = FormResult.Ok;
        Hide();
      }
    }

    public void Cancel()
    {
      FormResult = FormResult.Cancel;
      Hide();
    }
  }
}
