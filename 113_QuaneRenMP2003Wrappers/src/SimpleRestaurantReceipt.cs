using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.Devices.Printers;
using QuaneRen.MP2003.CashDesk.Globals;
using static QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.CashDesk.CashDeskSys.OnlineServices;

namespace QuaneRen.MP2003.Wrappers {

	///<summary>Обертка Чека Ресторан</summary>
	public sealed class SimpleRestaurantReceipt : ReceiptWrapperBase {

		private RestaurantReceipt receipt;

		///<summary>Конструктор чека двухуровневая</summary>
		///<param name="sessID">сессия кассира</param>
		///<param name="sareaID">sareaID</param>
		///<param name="systemID">номер кассы в САРее</param>
		///<param name="cashierID">cashierID</param>
		///<param name="cashierName">cashierName</param>
		///<param name="workdayID">workdayID</param>
		///<param name="dbParam">информация подключения к базе данных кассового модуля</param>
		///<param name="systemType">системный тип оборудования</param>
		///<param name="cashProfileID">cashProfileID</param>
		public SimpleRestaurantReceipt ( int sessID, int sareaID, int systemID, int cashierID, string cashierName, int workdayID, Hashtable dbParam, SystemType systemType, int cashProfileID ) :
			base ( sessID, sareaID, systemID, cashierID, cashierName, workdayID, dbParam, systemType, cashProfileID ) {}

		///<summary>Конструктор чека трехуровневая</summary>
		///<param name="sessID">сессия кассира</param>
		///<param name="sareaID">sareaID</param>
		///<param name="systemID">номер кассы в САРее</param>
		///<param name="cashierID">cashierID</param>
		///<param name="cashierName">cashierName</param>
		///<param name="workdayID">workdayID</param>
		///<param name="localDB">IMPDataBase</param>
		///<param name="systemType">системный тип оборудования</param>
		///<param name="cashProfileID">cashProfileID</param>
		public SimpleRestaurantReceipt ( int sessID, int sareaID, int systemID, int cashierID, string cashierName, int workdayID, IMPDataBase localDB, SystemType systemType, int cashProfileID ) :
			base ( sessID, sareaID, systemID, cashierID, cashierName, workdayID, localDB, systemType, cashProfileID ) {}

		///<summary>Конструктор чека трехуровневая</summary>
		///<param name="sessID">сессия кассира</param>
		///<param name="sareaID">sareaID</param>
		///<param name="systemID">номер кассы в САРее</param>
		///<param name="cashierID">cashierID</param>
		///<param name="cashierName">cashierName</param>
		///<param name="workdayID">workdayID</param>
		///<param name="systemType">системный тип оборудования</param>
		///<param name="cashProfileID">cashProfileID</param>
		public SimpleRestaurantReceipt ( int sessID, int sareaID, int systemID, int cashierID, string cashierName, int workdayID, SystemType systemType, int cashProfileID ) :
			base ( sessID, sareaID, systemID, cashierID, cashierName, workdayID, systemType, cashProfileID ) {}

		///<summary>Конструктор чека ресторан (рестоводы)</summary>
		///<param name="sessID">сессия кассира</param>
		///<param name="sareaID">sareaID</param>
		///<param name="systemID">номер кассы в САРее</param>
		///<param name="cashierID">cashierID</param>
		///<param name="cashierName">cashierName</param>
		///<param name="workdayID">workdayID</param>
		///<param name="restaurantReceiptData">restaurantReceiptData</param>
		///<param name="dbParam">информация подключения к базе данных кассового модуля</param>
		///<param name="systemType">системный тип оборудования</param>
		///<param name="cashProfileID">cashProfileID</param>
		public SimpleRestaurantReceipt ( int sessID, int sareaID, int systemID, int cashierID, string cashierName, int workdayID, byte[] restaurantReceiptData, Hashtable dbParam, SystemType systemType, int cashProfileID ) {
			SessID = sessID;			
			CashierID = cashierID;
			WorkdayID = workdayID;
			SystemType = systemType;
			CashProfileID = cashProfileID;
			CashierName = cashierName;

			Init ( sareaID, systemID, cashProfileID, dbParam );

			if ( ReceiptDataHolder == null ) {
				ReceiptDataHolder = SharedDataHolder.Instance.DataHolder;
			}

			RefreshConnection ();

			DomainCommon = new DomainCommon ( sessID, sareaID, systemID, cashierID, cashierName, workdayID, PrintManager, ReceiptDataHolder, cashProfileID, true);
			DomainCommon.MessageEvent += new DomainCommon.MessageEventHandler ( OnDomainMessageEvent );

			receipt = DeserializeReceipt(restaurantReceiptData, this.DomainCommon);
			receipt.IsWebRestaurant = true;
		}

		#region Receipt

		///<summary>Создание чека</summary>
		///<returns>true.если создание чека успешно</returns>
		public override bool Open () {
			return this.Open ( false );
		}

		///<summary>Создание чека</summary>
		///<returns>true.если создание чека успешно</returns>
		public override bool Open ( bool useExternalBankTerminal ) {
			return Open ( CashierID, CashierName, useExternalBankTerminal );
		}

		///<summary>Открытие чека для другого кассира</summary>
		///<param name="cashierID">cashierID</param>
		///<param name="cashierName">cashierName</param>
		///<returns>true.если сумма чека равна нуля</returns>
		public override bool Open ( int cashierID, string cashierName ) {
            return Open(cashierID, cashierName, false);
		}

        ///<summary>Открытие чека для другого кассира</summary>
        ///<param name="cashierID">cashierID</param>
        ///<param name="cashierName">cashierName</param>
        ///<param name="useExternalBankTerminal">Призак необходимости вывода суммы безнальной оплаты на внешний банковский терминал</param>
        ///<returns>true.если сумма чека равна нуля</returns>
        public override bool Open(int cashierID, string cashierName, bool useExternalBankTerminal)
        {
            if ( IsOpen ) {
                if ( !CancelReceipt ( ) ) {
                    return false;
                }
            }

            this.DomainCommon = new DomainCommon( SessID, SAreaID, SystemID, cashierID, cashierName, WorkdayID, this.PrintManager, this.ReceiptDataHolder, this.CashProfileID, true);
            DomainCommon.MessageEvent += new DomainCommon.MessageEventHandler(OnDomainMessageEvent);

            receipt = new RestaurantReceipt(this.DomainCommon, new EmptyRestaurantReceiptService(), Receipt.ReceiptType.NoFiscal, 0);

            DomainMessageFlag = false;
            receipt.IsWebRestaurant = true;
            receipt.Open();

            return (!DomainMessageFlag);
		}

		///<summary>SetItemWasServedUp. Признак подачи позиции</summary>
		///<param name="itemID">itemID</param>
		///<param name="isServedUp">isServedUp</param>
		///<returns>bool</returns>
		public bool SetItemWasServedUp ( int itemID, bool isServedUp ) {
			CheckCreated ();
			DomainMessageFlag = false;
			GetCashDeskReceiptItem ( itemID ).ItemWasServedUp = isServedUp;
			if ( DomainMessageFlag ) {
				return false;
			}
			return true;
		}

		#endregion Receipt

		#region Properties

		///<summary>HallNumber</summary>
		public int HallNumber {
			get {
				CheckCreated ();
				return receipt.HallNumber;
			}
			set {
				CheckCreated ();
				receipt.HallNumber = value;
			}
		}

		///<summary>PlaceNumber</summary>
		public int PlaceNumber {
			get {
				CheckCreated ();
				return receipt.PlaceNumber;
			}
			set {
				CheckCreated ();
				receipt.PlaceNumber = value;
			}
		}

		///<summary>ChairNumber</summary>
		public int ChairNumber {
			get {
				CheckCreated ();
				return receipt.ChairNumber;
			}
			set {
				CheckCreated ();
				receipt.ChairNumber = value;
			}
		}
		#region OPA

		///<summary>OnlinePrint</summary>
		///<returns>bool</returns>
		public bool OnlinePrint () {
			CheckCreated ();
			DomainMessageFlag = false;
			return receipt.OnlinePrint ();
		}

		///<summary>NeedOnlinePrint</summary>
		public bool NeedOnlinePrint {
			get {
				CheckCreated ();
				return receipt.NeedOnlinePrint;
			}
		}

		///<summary>NoFirstSaved</summary>
		public bool NoFirstSaved {
			get {
				return receipt.NoFirstSaved;
			}
			set {
				receipt.NoFirstSaved = value;
			}
		}

		///<summary>PrintOrderInfo</summary>
		public PrinterOrderInfo PrintOrderInfo {
			get {
				return receipt.GetInfo ();
			}
		}

		///<summary>SetOrderData</summary>
		///<param name="hallNumber">hallNumber</param>
		///<param name="placeNumber">placeNumber</param>
		///<param name="orderNumber">orderNumber</param>
		///<returns>bool</returns>
		public bool SetOrderData ( int hallNumber, int placeNumber, int orderNumber ) {
			CheckCreated ();
			DomainMessageFlag = false;
			receipt.SetOrderData ( hallNumber, placeNumber, orderNumber );
			return ( !DomainMessageFlag );
		}
		#endregion
		
		///<summary>GetModificators</summary>
		///<param name="itemID">itemID</param>
		///<returns>ArtInfoWrapper[]</returns>
		public ArtInfoWrapper[] GetModificators ( int itemID ) {
			CheckCreated ();
			return CreateArtInfoList ( GetCashDeskReceiptItem ( itemID ).Modificators );
		}

		///<summary>TarifficationItem</summary>
		public SimpleReceiptItem TarifficationItem {
			get {
				CheckCreated ();
				QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt.ReceiptItem item = Receipt.TarifficationItem;
				if ( item == null ) {
					return null;
				}
				return CreateReceiptItem ( item );
			}
		}

		///<summary>TarifficationStart</summary>
		///<param name="itemID">itemID</param>
		///<param name="hallNumber">hallNumber</param>
		///<param name="placeNumber">placeNumber</param>
		///<returns>bool</returns>
		public bool TarifficationStart ( int itemID, int hallNumber, int placeNumber ) {
			CheckCreated ();
			DomainMessageFlag = false;
			GetCashDeskReceiptItem ( itemID ).TarifficationStart ( hallNumber, placeNumber );
			return ( !DomainMessageFlag );
		}

		///<summary>TarifficationStop</summary>
		///<param name="itemID">itemID</param>
		///<returns>bool</returns>
		public bool TarifficationStop ( int itemID ) {
			CheckCreated ();
			DomainMessageFlag = false;
			GetCashDeskReceiptItem ( itemID ).TarifficationStop ();
			return ( !DomainMessageFlag );
		}

		///<summary>TarifficationPause</summary>
		///<param name="itemID">itemID</param>
		///<returns>bool</returns>
		public bool TarifficationPause ( int itemID ) {
			CheckCreated ();
			DomainMessageFlag = false;
			GetCashDeskReceiptItem ( itemID ).TarifficationPause ();
			return ( !DomainMessageFlag );
		}

		///<summary>RefreshTarifficationStatus</summary>
		///<param name="itemID">itemID</param>
		///<returns>bool</returns>
		public bool RefreshTarifficationStatus ( int itemID ) {
			CheckCreated ();
			DomainMessageFlag = false;
			GetCashDeskReceiptItem ( itemID ).RefreshTarifficationStatus ();
			return ( !DomainMessageFlag );
		}

		///<summary>SetIsSaved</summary>
		public void SetIsSaved () {
			CheckCreated ();
			receipt.SetIsSaved ();
		}

		#endregion

		#region IWrapperContext Members

		///<summary>OrderNumber. Номер заказа</summary>
		public int OrderNumber {
			get {
				CheckCreated ();
				return receipt.OrderNumber;
			}
			set {
				CheckCreated ();
				receipt.OrderNumber = value;
			}
		}

		#endregion

		#region IWrapperContext Members

		///<summary>GuestCount. Количество гостей</summary>
		public int GuestCount {
			get {
				CheckCreated ();
				return receipt.GuestCount;
			}
		}

		#endregion

		///<summary>PrintOrderFlag. Призна печати отчета по заказу</summary>
		public bool PrintOrderFlag {
			get {
				CheckCreated ();
				return receipt.PrintOrderFlag;
			}
			set {
				CheckCreated ();
				receipt.SetPrintOrderFlag ( value );
			}
		}

		#region NWrapper IWrapperContext

		///<summary>IncreaseTrackedItemQuantity. Добавление позиции нетяжелых весовых товаров в чек</summary>
		///<param name="itemID">itemID</param>
		///<param name="quantity">quantity</param>
		///<returns>NReceiptItem</returns>
		public QuaneRen.MP2003.Wrappers.SimpleReceiptItem IncreaseTrackedItemQuantity ( int itemID, QuaneRen.Globals.Units.Quantity quantity ) {
			GetReceiptItem ( itemID );
			if ( !SetItemQuantity ( itemID, quantity ) ) {
				return null;
			}
			if ( Receipt.CurrentReceiptItem == null ) {
				throw new MPException("Current receipt item is null");
			}
			return CreateReceiptItem ( Receipt.CurrentReceiptItem );
		}

		///<summary>DecreaseTrackedItemQuantity. Уменьшение позиции нетяжелых весовых товаров в чек</summary>
		///<param name="itemID">itemID</param>
		///<param name="quantity">quantity</param>
		///<param name="txtBinID">txtBinID</param>
		///<param name="txtBinCls">txtBinCls</param>
		///<param name="txtBinKey">txtBinKey</param>
		///<returns></returns>
		public QuaneRen.MP2003.Wrappers.SimpleReceiptItem DecreaseTrackedItemQuantity (int itemID, QuaneRen.Globals.Units.Quantity quantity, int txtBinID, int txtBinCls, int txtBinKey ) {
			GetReceiptItem ( itemID );
			if ( !SetItemQuantity ( itemID, quantity ) ) {
				return null;
			}
			if ( Receipt.CurrentReceiptItem == null ) {
				throw new MPException("Current receipt item is null");
			}
			TxtBinInfo info = new TxtBinInfo(txtBinID, (QuaneRen.MP2003.Entities.TxtBinCls)txtBinCls, txtBinKey, string.Empty);
			Receipt.CancelReason = info;

			return CreateReceiptItem ( Receipt.CurrentReceiptItem );
		}

		internal override bool CancelReceipt(TxtBinInfo txtBinInfo) {
			CheckCreated ();
			this.Receipt.CancelReason = txtBinInfo;
			this.DomainMessageFlag = false;
			bool result = this.Receipt.CancelReceipt();
			this.SetReceiptToNull();
			if (this.DomainCommon != null) {
				this.DomainCommon.MessageEvent -= new DomainCommon.MessageEventHandler(this.OnDomainMessageEvent);
				this.DomainCommon = null;
			}
			if ( DomainMessageFlag ) {
				throw new MPException ( LastMessage );
			}
			return result;
		}
		#endregion

		#region Receipt abstract

		///<summary>Receipt. Чек</summary>
		protected override QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt Receipt {
			get {
				return receipt;
			}
		}

		///<summary>SetReceiptToNull. Реализация чистой функции</summary>
		protected override void SetReceiptToNull () {
			receipt = null;
		}

		#endregion Receipt abstract

		#region Helpers

		private static ArtInfoWrapper[] CreateArtInfoList ( ArtInfo[] modificators ) {
			List<ArtInfoWrapper> list = new List<ArtInfoWrapper> ();
			foreach (ArtInfo artInfo in modificators ) {
				ArtInfoWrapper artInfoWrapper = new ArtInfoWrapper ();
				artInfoWrapper.ArtCode = artInfo.ArtCode;
				artInfoWrapper.ArticleName = artInfo.ArticleName;
				artInfoWrapper.GrpId = artInfo.GrpId;
				artInfoWrapper.PackId = artInfo.PackId;
				list.Add ( artInfoWrapper );
			}
			return list.ToArray ();
		}

		#endregion

		#region Serialization

		///<summary>DeserializeReceipt</summary>
		///<param name="data">data</param>
		///<param name="domainCommon">domainCommon</param>
		///<returns>RestaurantReceipt</returns>
		private static RestaurantReceipt DeserializeReceipt ( byte[] data, IDomainCommon domainCommon ) {
			RestaurantReceipt receipt;
			try {
				MemoryStream ms = new MemoryStream ( data );
				BinaryFormatter bf = new BinaryFormatter ();
				bf.Binder = new ReceiptBinder ();
				receipt = (RestaurantReceipt)bf.Deserialize ( ms );
				receipt.InitAfterDeserialization (domainCommon,new EmptyRestaurantReceiptService(), true);
			} catch ( Exception e ) {
				Log.Write ( e );
				throw;
			}

			return receipt;
		}

		#endregion
	}
}
