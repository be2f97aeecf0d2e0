/*
 * Lets the cashier pick a refund reason from the store's text reference: ShowModal loads the
 * reasons and opens the window, and Select or Cancel closes it with a result.
 */
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Gateways;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.RefundManagement
{
  /// <summary>
  /// Выбор причины возврата из текстового справочника торговой точки (TXTBIN класса причины).
  /// </summary>
  public class RefundReasonController : GuiController<IRefundReasonPresenter>
  {
    private TxtBin[] reasons = new TxtBin[0];
    private TxtBin selectedReason;

    public RefundReasonController(ISession session)
      : base(session)
    {
    }

    /// <summary>
    /// Причины класса txtBinCls; true - кассир выбрал причину (SelectedReason).
    /// </summary>
    public bool ShowModal(TxtBinCls txtBinCls)
    {
      // The previous choice is cleared, so a canceled window never returns an old reason.
      selectedReason = null;
      // A null result from the gateway is treated as no reasons, and then no window opens.
      reasons = GetGateway<ITxtBinGateway>().Load(Profile.SareaId, txtBinCls) ?? new TxtBin[0];
      if (reasons.Length == 0)
      {
        MessageService.ShowInfo(CultureStrings.RefundReasonsNotFound);
        return false;
      }
      base.ShowModal();
      return FormResult == FormResult.Ok && selectedReason != null;
    }

    public TxtBin[] Reasons
    {
      get { return reasons; }
    }

    public TxtBin SelectedReason
    {
      get { return selectedReason; }
    }

    public void Select(TxtBin reason)
    {
      // A null pick is ignored and the window stays open.
      if (reason == null)
        return;
      selectedReason = reason;
      FormResult = FormResult.Ok;
      Hide();
    }

    public void Cancel()
    {
      FormResult = FormResult.Cancel;
      Hide();
    }
  }
}
