/*
 * Lets a cashier find an earlier sale to refund, then opens the refund form for it. Show checks
 * the offline-refund permission and reports request, denied or ready events. Profile flags decide
 * which search fields apply and which source FindRefundReceipt queries: a barcode on the data
 * server, the open work day, the local cash desk, or the data server by desk, area and date. The
 * entered values are held in properties set before the search. Normal sales found are listed by
 * time. A single match goes straight to RefundBodyController, and several matches go to
 * ChooseRefundController. The form hides once one of them reports a selection.
 */
using System;
using System.Collections;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using CashDeskSys = QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CommonUnits;
using QuaneRen.MP2003.CommonUnits.ControllerManagement;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.Gateways;
using QuaneRen.MP2003.ProcessingCashDesk.OnlineServices;
using QuaneRen.MP2003.ProcessingCashDesk.Services.ActionDocumentServiceManagement;
using QuaneRen.MP2003.ProcessingCashDesk.WorkDayManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.RefundManagement
{
  public class FindRefundReceiptController : GuiController<IFindRefundReceiptPresenter>
  {
    private enum FindNumberType { None, Fiscal, System }

    private string barCode;
    private string fiscalNumber;
    private int? systemNumber;
    private int? cashDeskNumber;
    private int? sareaNumber;
    /// <summary>
    /// Defaults to the day the controller was created, so a date search can run without the cashier
    /// entering a date.
    /// </summary>
    private DateTime? receiptDate = DateTime.Today;
    private RefundReasonController refundReasonController;
    private RefundBodyController refundBodyController;
    /// <summary>
    /// The reason picked in ShowReasons. It is cleared on each Show and passed to whichever
    /// controller opens the chosen receipt.
    /// </summary>
    TxtBin refundReason = null;
    private ChooseRefundController chooseRefundController;

    public FindRefundReceiptController(ISession session)
      : base(session)
    {
      chooseRefundController = new ChooseRefundController(session);
      refundBodyController = new RefundBodyController(session);
    }

    public override void Show()
    {
			var param = new Hashtable();
      // The same Hashtable is sent with all three events. It is empty for the request event and
      // gains an ErrorDescription only in the denied case.
      CashDeskSys.EventCenter.SendEvent(CashDeskEvents.RefundReceiptFindRequest, param); 
      if (!Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.RefundReceiptOffline)))
      {
        param.Add( CashDeskEventInfo.ErrorDescription, CultureStrings.LogPermissionsDenied );
        CashDeskSys.EventCenter.SendEvent(CashDeskEvents.RefundReceiptFindDenied, param); 
      }
      else
      {
				// Clears the reason left from an earlier search, so it cannot carry over into a
				// new refund.
				refundReason = null;
        base.Show();
        CashDeskSys.EventCenter.SendEvent(CashDeskEvents.RefundReceiptFindReady, param); 
      }
    }

    public bool SearchByBarCode
    {
      get { return Profile.Parameters[CashPvg.RefundSearchByBarcodeActive]; }
    }
    
    public bool SearchByFiscalNumber
    {
      get { return Profile.Parameters[CashPvg.SearchRefundByFnumber]; }
    }

    public bool SearchBySystemNumber
    {
      // Fiscal-number search takes precedence, matching FindRefundReceipt. The system-number field
      // applies only when fiscal search is off and system search is on.
      get { return (!Profile.Parameters[CashPvg.SearchRefundByFnumber] && Profile.Parameters[CashPvg.RefundSearchBySnumberActive]); }
    }

    public bool SearchByCashDeskNumber
    {
      // The cash-desk number is needed only for data-server searches, which are used when neither
      // the work-day search nor the local-desk search is active.
      get { return !Profile.Parameters[CashPvg.SearchRefundInWorkDayActive] && !Profile.Parameters[CashPvg.RefundSearchByCashDeskNumberActive]; }
    }

    public bool SearchBySAreaNumber
    {
      // The sales-area field applies only when its flag is on and the search goes to the data
      // server.
      get { return Profile.Parameters[CashPvg.RefundSearchBySareaNumberActive] && !Profile.Parameters[CashPvg.SearchRefundInWorkDayActive] && !Profile.Parameters[CashPvg.RefundSearchByCashDeskNumberActive]; }
    }

    public bool SearchReceiptDate
    {
			// Work-day search ignores dates, so the date field is offered only outside that mode.
			get { return Profile.Parameters[CashPvg.RefundSearchByDateActive] && !Profile.Parameters[CashPvg.SearchRefundInWorkDayActive]; }
    }

    public DateTime? ReceiptDate
    {
      get { return receiptDate; }
      set { receiptDate = value; }
    }

    public int? SAreaNumber
    {
      get { return sareaNumber; }
      set { sareaNumber = value; }
    }

    public int? CashDeskNumber
    {
      get { return cashDeskNumber; }
      set { cashDeskNumber = value; }
    }

    public int? SystemNumber
    {
      get { return systemNumber; }
      set { systemNumber = value; }
    }

    public string FiscalNumber
    {
      get { return fiscalNumber; }
      set { fiscalNumber = value; }
    }

    public string Barcode
    {
      get { return barCode; }
      set { barCode = value; }
    }
    
    public void ShowReasons()
    {
      // The reason is replaced only when the modal returns true. Otherwise the previous choice, or
      // null, is kept.
      bool refundReasonSelected = RefundReasonController.ShowModal(TxtBinCls.RefundFromClient);
      if (refundReasonSelected)
      {
        refundReason = RefundReasonController.SelectedReason;
      }
    }
    public void FindRefundReceipt()
    {
      OfflineReceiptDataSet refundData = new OfflineReceiptDataSet();
      
	    FindNumberType findNumberType = FindNumberType.None;
	    // Picks one number filter. Fiscal beats system, and None loads every receipt from the
	    // chosen source.
	    if (Profile.Parameters[CashPvg.SearchRefundByFnumber])
	      findNumberType = FindNumberType.Fiscal;
	    else if (Profile.Parameters[CashPvg.RefundSearchBySnumberActive])
	      findNumberType = FindNumberType.System;

	    // Sources are checked in this order: a non-empty barcode while barcode search is on, then
	    // the open work day, then the local cash desk, and otherwise the data server.
	    if (Profile.Parameters[CashPvg.RefundSearchByBarcodeActive] && !String.IsNullOrEmpty(Barcode))
	    {
		    refundData = LoadRefundFromDataServerByBarcode(Barcode);
      }
	    else if (Profile.Parameters[CashPvg.SearchRefundInWorkDayActive])
      {
        refundData = LoadRefundInWorkDay(findNumberType);
      }
      else if (Profile.Parameters[CashPvg.RefundSearchByCashDeskNumberActive])
      {
        refundData = LoadRefundFromCurrentCashDesk(findNumberType);
      }
      else
        refundData = LoadRefundFromDataServer(findNumberType);

      // A source returns null when no work day is open or when no overload matches, and this is
      // shown as receipt not found.
      if( refundData == null)
      {        
        MessageService.ShowInfo(CultureStrings.ReceiptNotFound);
        return;
      }

      // Keeps only current SALES rows whose sales tag equals SalesType.Normal, sorted by sales
      // time. For example, three rows with one non-normal tag give two captions, and the chooser
      // opens.
      DataView dataView = new DataView(refundData.SALES, String.Format("{0}={1}",SyncConst.Sales.SalesTag, (int)SalesType.Normal), SyncConst.Sales.SalesTime, DataViewRowState.CurrentRows);
      var refundCaptions = new RefundReceiptCaption[dataView.Count];

		  for (int i = 0; i < dataView.Count; i++)
        refundCaptions[i] = new RefundReceiptCaption((OfflineReceiptDataSet.SALESRow)dataView[i].Row);

	    bool hasSelected = false;

      if (refundCaptions.Length == 0)
      {
        MessageService.ShowInfo(CultureStrings.ReceiptNotFound);
      }
      else if (refundCaptions.Length == 1)
      {
        // The body controller's return value is true when its refund payment was accepted, and
        // that is what closes this search form.
        hasSelected = refundBodyController.ShowModal(refundData, refundCaptions[0], refundReason);
      }
      else
      {
        hasSelected = chooseRefundController.ShowModal(refundData, refundCaptions, refundReason);
      }
      if (hasSelected)
        Hide();     
    }

    private OfflineReceiptDataSet LoadRefundInWorkDay(FindNumberType findNumberType)
    {
      WorkDayManager workDayManager = WorkDayManager.GetUniqueInstance();
      // Without an open work day there is nothing to search, and the null result is reported as
      // not found.
      if (!workDayManager.IsWorkDayOpen)
        return null;

	    int workDayId = workDayManager.WorkDay.WorkDayID;

      ISalesGateway salesGateway = GetGateway<ISalesGateway>();

	    switch (findNumberType)
	    {
		    case FindNumberType.None:
			    return salesGateway.LoadPaymentByWorkDayId(workDayId);
		    case FindNumberType.Fiscal:
			    return salesGateway.LoadPaymentByWorkDayIdAndFRecNum(workDayId, FiscalNumber);
		    case FindNumberType.System:
			    // SystemNumber must have a value here. Reading Value on an empty nullable throws
			    // InvalidOperationException.
			    return salesGateway.LoadPaymentByWorkDayIdAndSRecNum(workDayId, SystemNumber.Value);
		    default:
			    return null;
	    }
    }

    private RefundReasonController RefundReasonController
    {
      get
      {
        // Created on first use and reused for later reason selections.
        if (refundReasonController == null)
        {
          refundReasonController = new RefundReasonController(Session);
        }
        return refundReasonController;
      }
    }

    private RefundBodyController RefundBodyController
    {
      get
      {
        if (refundBodyController == null)
        {
          refundBodyController = new RefundBodyController(Session);
          refundBodyController.ControllerHide += OnControllerHide;
        }
        return refundBodyController;
      }
    }

    private void OnControllerHide(object sender, EventArgs args)
    {
      IGuiController controller = sender as IGuiController;
    }

    private OfflineReceiptDataSet LoadRefundFromCurrentCashDesk( FindNumberType findNumberType)
    {
      ISalesGateway salesGateway = GetGateway<ISalesGateway>();

      // With the date flag on, every query on the local gateway is limited to ReceiptDate, which
      // must be non-null.
      if (Profile.Parameters[CashPvg.RefundSearchByDateActive])
		  {
			  switch (findNumberType)
			  {
				  case FindNumberType.None:
					  return salesGateway.LoadPaymentByDate(ReceiptDate.Value);
				  case FindNumberType.Fiscal:
					  return salesGateway.LoadPaymentByFRecNumAndDate(FiscalNumber, ReceiptDate.Value);
				  case FindNumberType.System:
					  return salesGateway.LoadPaymentBySRecNumAndDate(SystemNumber.Value, ReceiptDate.Value);
			  }
		  }
      else
      {
				switch (findNumberType)
				{
          case FindNumberType.None:
            return salesGateway.LoadAllPayment();
					case FindNumberType.Fiscal:
						return salesGateway.LoadPaymentByFRecNum(FiscalNumber);
					case FindNumberType.System:
						return salesGateway.LoadPaymentBySRecNum(SystemNumber.Value);
				}
      }
      return null;
    }

    private OfflineReceiptDataSet LoadRefundFromDataServer(FindNumberType findNumberType)
    {
      var refundRecOnlineService = OnlineServiceManager.GetUniqueInstance().RefundRec;

      // The online refund service must be running. Otherwise the search fails with an
      // OnlineRefundNotRun error instead of returning null.
      if (!refundRecOnlineService.IsRunning())
        throw new MPControllerException(CultureStrings.OnlineRefundNotRun);

      // The date and sales-area flags choose one of four overload sets, and every one of them
      // needs CashDeskNumber. For example, with the date flag on, the area flag off and fiscal
      // search, the call is GetReceiptFData(CashDesk, date, desk, fiscal).
      if (Profile.Parameters[CashPvg.RefundSearchByDateActive] && Profile.Parameters[CashPvg.RefundSearchBySareaNumberActive])
      {
        switch (findNumberType)
        {
          case FindNumberType.None:
            return refundRecOnlineService.GetReceiptData(SystemType.CashDesk, ReceiptDate.Value, SAreaNumber.Value, CashDeskNumber.Value);
          case FindNumberType.Fiscal:
            return refundRecOnlineService.GetReceiptFData(SystemType.CashDesk, ReceiptDate.Value, SAreaNumber.Value, CashDeskNumber.Value, FiscalNumber);
          case FindNumberType.System:
            return refundRecOnlineService.GetReceiptSData(SystemType.CashDesk, ReceiptDate.Value, SAreaNumber.Value, CashDeskNumber.Value, SystemNumber.Value);
        }
      }
      else if (Profile.Parameters[CashPvg.RefundSearchByDateActive])
      {
        switch (findNumberType)
        {
          case FindNumberType.None:
            return refundRecOnlineService.GetReceiptData(SystemType.CashDesk, ReceiptDate.Value, CashDeskNumber.Value);
          case FindNumberType.Fiscal:
            return refundRecOnlineService.GetReceiptFData(SystemType.CashDesk, ReceiptDate.Value, CashDeskNumber.Value, FiscalNumber);
          case FindNumberType.System:
            return refundRecOnlineService.GetReceiptSData(SystemType.CashDesk, ReceiptDate.Value, CashDeskNumber.Value, SystemNumber.Value);
        }
      }
      else if (Profile.Parameters[CashPvg.RefundSearchBySareaNumberActive])
      {
        switch (findNumberType)
        {
          case FindNumberType.None:
            return refundRecOnlineService.GetReceiptData(SystemType.CashDesk, SAreaNumber.Value, CashDeskNumber.Value);
          case FindNumberType.Fiscal:
            return refundRecOnlineService.GetReceiptFData(SystemType.CashDesk, SAreaNumber.Value, CashDeskNumber.Value, FiscalNumber);
          case FindNumberType.System:
            return refundRecOnlineService.GetReceiptSData(SystemType.CashDesk, SAreaNumber.Value, CashDeskNumber.Value, SystemNumber.Value);
        }
      }
      else
      {
        switch (findNumberType)
        {
          case FindNumberType.None:
            return refundRecOnlineService.GetReceiptData(SystemType.CashDesk, CashDeskNumber.Value);
          case FindNumberType.Fiscal:
            return refundRecOnlineService.GetReceiptFData(SystemType.CashDesk, CashDeskNumber.Value, FiscalNumber);
          case FindNumberType.System:
            return refundRecOnlineService.GetReceiptSData(SystemType.CashDesk, CashDeskNumber.Value, SystemNumber.Value);
        }
      }

      return null;
    }

    private OfflineReceiptDataSet LoadRefundFromDataServerByBarcode(string barcode)
    {
      var refundRecOnlineService = OnlineServiceManager.GetUniqueInstance().RefundRec;

      if (!refundRecOnlineService.IsRunning())
        throw new MPControllerException(CultureStrings.OnlineRefundNotRun);
      
      // Barcode lookups ignore every other search field and the number type.
      return refundRecOnlineService.GetReceiptData(SystemType.CashDesk, barcode);
    }
  }
}
