/*
 * Shows the lines of one chosen sale for refund, lets the cashier set how many of each to return,
 * and hands the resulting refund Receipt to RefundPaymentController. ShowModal builds the receipt
 * in the refund action-document slot from offline sale data. RestoreActionDocument resumes a saved
 * one. ShowModal returns true only after Accept got a successful payment, which tells the search
 * form to close too. Exit drops the receipt's cash slot without paying.
 */
using System;
using System.Collections;
using System.Linq;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using CashDeskSys = QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CommonUnits;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ReceiptManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Gateways;
using QuaneRen.MP2003.ProcessingCashDesk.Services.ActionDocumentServiceManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.RefundManagement
{
  public class RefundBodyController : GuiController<IRefundBodyPresenter>
  {
    private RefundPaymentController refundPaymentController;
    /// <summary>
    /// Set to false before each modal display and to true only by Hide(true) after a successful
    /// payment. ShowModal returns this value.
    /// </summary>
    private bool hidePreviousForm;
    private Receipt refundReceipt;
    public RefundBodyController(ISession session)
      : base(session)
    {
      this.refundPaymentController = new RefundPaymentController(session);
    }
    public void RestoreActionDocument(Receipt refundReceipt)
    {
      this.refundReceipt = refundReceipt;
      // A saved receipt with no payments reopens the editing form. One that already has payments
      // goes straight to Accept to finish the refund payment.
      if (refundReceipt.Payments.Length == 0)
      {
        Presenter.ShowModal();
      }
      else
        Accept();
    }
    public bool ShowModal(OfflineReceiptDataSet offlineDataSet, RefundReceiptCaption refundReceiptCaption, TxtBin refundReason )
    {
      try
      {
        // The receipt occupies the refund action document's slot. Any failure while building or
        // loading it is shown and logged, and false is returned without opening the form.
        refundReceipt = new Receipt(new ReceiptController( Session ),Receipt.ReceiptType.Refund, ActionDocumentService.UniqueInstance.RefundReceiptActionDocument.SlotNumber, true, SystemType.CashDesk);
        if( refundReason != null )
        {
          // Copies the selected reason's ID, class, key and text into the receipt.
          refundReceipt.RefundReason = new TxtBinInfo( refundReason.TxtBinID, refundReason.TxtBinCls, refundReason.TxtBinKey, refundReason.TxtBinText );
        }
        refundReceipt.LoadOfflineData(offlineDataSet, refundReceiptCaption, ActionDocumentService.UniqueInstance.RefundReceiptActionDocument.SlotNumber);
      }
      catch (Exception ex)
      {
        MessageService.ShowAndLogException(ex);
        return false;
      }
      hidePreviousForm = false;
      Presenter.ShowModal();
      return hidePreviousForm;
    }
    public Receipt RefundReceipt
    {
      get { return refundReceipt; }
    }
    public void ClearItems()
    {
			RefundReceipt.ClearRefundItems();
    }
    public void AddItems()
    {
			RefundReceipt.SetMaxAllRefundItems();
    }
    public void SetCount(Receipt.OfflineReceiptItem offlineReceiptItem)
    {
			// Lines with an empty original count cannot be adjusted, so no events fire for them.
			if (offlineReceiptItem.Count.IsEmpty)
				return;

			var param = new Hashtable();
			param.Add(CashDeskEventInfo.Quantity, offlineReceiptItem.Count);
			param.Add(CashDeskEventInfo.SelectedQuantity, offlineReceiptItem.SelectedCount);
			param.Add(CashDeskEventInfo.Document, RefundReceipt);
			param.Add(CashDeskEventInfo.ReceiptItem, offlineReceiptItem);

			CashDeskSys.EventCenter.SendEvent(CashDeskEvents.ReceiptItemEnterQuantityStart, param);
      if (!Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.CashDeskEnterItemsQuantity)))
			{
				param.Add(CashDeskEventInfo.ErrorDescription, CultureStrings.LogPermissionsDenied);
				CashDeskSys.EventCenter.SendEvent(CashDeskEvents.ReceiptItemEnterQuantityError, param);
				return;
			}

      Quantity quantity;
      // The prompt starts from the current selection, or from the full count if nothing is
      // selected yet, and the original count is passed as the limit. Only a confirmed value that
      // differs from the selection is stored and reported with the finish event.
      if (KeyboardService.GetQuantity(out quantity, (!offlineReceiptItem.SelectedCount.IsEmpty) ? offlineReceiptItem.SelectedCount : offlineReceiptItem.Count, offlineReceiptItem.Count))
			  if (offlineReceiptItem.SelectedCount != quantity)
			  {
			    offlineReceiptItem.SelectedCount = quantity;
          CashDeskSys.EventCenter.SendEvent(CashDeskEvents.ReceiptItemEnterQuantityFinish, param);
			  }
    }

    public Receipt.OfflineReceiptItem SetReceiptItem(string artText)
    {
      int artCode;
      // Text that parses as an integer can match an article code. Any text can also match a
      // barcode, and the first line that matches is adjusted and returned.
      bool isArtCode = int.TryParse(artText, out artCode);
      foreach (Receipt.OfflineReceiptItem receiptItem in refundReceipt.RefundReceiptItems)
      {
        if ((isArtCode && receiptItem.ArticleCode == artCode) ||
            receiptItem.BarCode == artText)
        {
          SetCount(receiptItem);
          return receiptItem;
        }
      }
      return null;
    }
    public void Accept()
    {
      // Without the online-refund permission, Accept returns silently and the form stays open.
      if (!Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.RefundReceiptOnline)))
        return;

      if (refundReceipt == null||
        !refundPaymentController.ShowModal(refundReceipt))
        return;

			Hide(true);
    }
    public void Exit()
    {
      if (RefundReceipt != null )
      {
        try
        {
          // Failing to delete the slot is only logged, so Exit still closes the form.
          GetGateway<ICashSlotGateway>().Delete(RefundReceipt.ReceiptSlot);
        }
        catch (Exception ex)
        {
          Log.Write(ex, this);
        }
      }
      Hide();
    }

    private void Hide(bool hidePreviousForm)
    {
      this.hidePreviousForm = hidePreviousForm;
      this.Hide();
    } 
  }
}
