/*
 * SimpleReceipt wraps a non-fiscal domain Receipt for the cash desk. It gets that receipt in one
 * of three ways: it opens a new one, it restores one from the bytes passed to the restaurant
 * constructor, or it loads a postponed receipt from a data server. Each Open overload first
 * cancels any open receipt. It then builds a fresh DomainCommon wired to OnDomainMessageEvent,
 * creates and opens the receipt, and reports success when DomainMessageFlag is still false
 * afterwards. Postponed receipts are stored as a serialized blob in one row sent to
 * PostponedRecOnlineService. They are found again by matching the session id kept in the
 * CashierName column.
 */
using System;
using System.IO;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;

using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.Globals;
using static QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.CashDeskSys.OnlineServices;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.Wrappers {
	///<summary>Обертка Чека</summary>
	public sealed class SimpleReceipt : ReceiptWrapperBase {

		/// <summary>
		/// Backing field for the Receipt property that the base class works through. It stays null
		/// until Open, LoadPostponedRec or the byte-array constructor assigns it, and
		/// SetReceiptToNull clears it again.
		/// </summary>
		private QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt receipt;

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
		public SimpleReceipt ( int sessID, int sareaID, int systemID, int cashierID, string cashierName, int workdayID, Hashtable dbParam, SystemType systemType, int cashProfileID ) :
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
		public SimpleReceipt ( int sessID, int sareaID, int systemID, int cashierID, string cashierName, int workdayID, IMPDataBase localDB, SystemType systemType, int cashProfileID ) :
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
		public SimpleReceipt ( int sessID, int sareaID, int systemID, int cashierID, string cashierName, int workdayID, SystemType systemType, int cashProfileID ) :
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
		public SimpleReceipt ( int sessID, int sareaID, int systemID, int cashierID, string cashierName, int workdayID, byte[] restaurantReceiptData, Hashtable dbParam, SystemType systemType, int cashProfileID ) {
			// This constructor does not chain to a base constructor, so it assigns the session
			// fields itself before Init receives the area, system, profile and connection
			// parameters.
			SessID = sessID;			
			CashierID = cashierID;
			WorkdayID = workdayID;
			SystemType = systemType;
			CashProfileID = cashProfileID;
			CashierName = cashierName;

			Init ( sareaID, systemID, cashProfileID, dbParam );

			// Falls back to the shared singleton holder when Init left no data holder, so
			// DomainCommon below always receives one.
			if ( ReceiptDataHolder == null ) {
				ReceiptDataHolder = SharedDataHolder.Instance.DataHolder;
			}

			RefreshConnection ();

			// The final false argument differs from the restaurant wrapper, which passes true in
			// the same position.
			DomainCommon = new DomainCommon ( sessID, sareaID, systemID, cashierID, cashierName, workdayID, PrintManager, ReceiptDataHolder, cashProfileID, false);
			DomainCommon.MessageEvent += new DomainCommon.MessageEventHandler ( OnDomainMessageEvent );

			// The restored receipt is not opened here; it keeps whatever state was serialized and
			// is only flagged as a web restaurant receipt.
			receipt = DeserializeReceipt(restaurantReceiptData, this.DomainCommon);
			receipt.IsWebRestaurant = true;
		}
		
		#region Receipt

		///<summary>Создание чека</summary>
		///<returns>true.если создание чека успешно</returns>
		public override bool Open () {
			// Chains Open() to Open(false) and then to Open(CashierID, CashierName, false), so all
			// three paths use the current cashier and the same body.
			return this.Open(false);
		}

		///<summary>Создание чека</summary>
		///<returns>true.если создание чека успешно</returns>
		public override bool Open(bool useExternalBankTerminal) {
			return Open(CashierID, CashierName, useExternalBankTerminal);
		}

		///<summary>Открытие чека для другого кассира</summary>
		///<param name="cashierID">cashierID</param>
		///<param name="cashierName">cashierName</param>
		///<returns>true.если сумма чека равна нуля</returns>
		public override bool Open ( int cashierID, string cashierName) {
            return Open(cashierID, cashierName, false);
		}

        ///<summary>Открытие чека для другого кассира</summary>
        ///<param name="cashierID">cashierID</param>
        ///<param name="cashierName">cashierName</param>
        ///<param name="useExternalBankTerminal">Призак необходимости вывода суммы безнальной оплаты на внешний банковский терминал</param>
        ///<returns>true.если сумма чека равна нуля</returns>
        public override bool Open(int cashierID, string cashierName, bool useExternalBankTerminal)
        {
            // An open receipt must be cancelled first. If cancelling fails, the method returns
            // false and no new receipt is built.
            if (IsOpen && !CancelReceipt())
            {
                return false;
            }

            // A new DomainCommon is built for every receipt so it carries the cashier passed in,
            // which may differ from the wrapper's own CashierID.
            this.DomainCommon = new DomainCommon( SessID, SAreaID, SystemID, cashierID, cashierName, WorkdayID, this.PrintManager, this.ReceiptDataHolder, this.CashProfileID, false);
            DomainCommon.MessageEvent += new DomainCommon.MessageEventHandler(OnDomainMessageEvent);

            // Slot number 0 is used here; Open(int slotNumber) passes its own slot instead.
            receipt = new QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt(this.DomainCommon, Receipt.ReceiptType.NoFiscal, 0, useExternalBankTerminal, SystemType);

            // The flag is cleared right before receipt.Open, so only messages raised during
            // opening count. The method returns true when none were raised.
            DomainMessageFlag = false;
            receipt.Open();

            return (!DomainMessageFlag);
		}

		///<summary>AddReceiptEnvironment. Обертка метода ReceiptEnvironment.AddEnvironment</summary>
		///<param name="key">key</param>
		///<param name="value">value</param>
		public void AddReceiptEnvironment ( Guid key, object value ) {
			// Works as an upsert: an existing key has its value replaced, and Add is reached only
			// for a new key, so repeated keys never hit a duplicate-key Add.
			if ( Receipt.ReceiptEnvironment.ContainsKey ( key ) ) {
				Receipt.ReceiptEnvironment [ key ] = value;
				return;
			}
			Receipt.ReceiptEnvironment.Add ( key, value );
		}

		///<summary>GetReceiptEnvironment. Обертка метода ReceiptEnvironment.GetEnvironment</summary>
		///<param name="key">key</param>
		///<returns>otvet</returns>
		public object GetReceiptEnvironment ( Guid key ) {
			// Returns null for a missing key, so callers cannot tell a missing key from a stored
			// null value.
			if ( Receipt.ReceiptEnvironment.ContainsKey ( key ) ) {
				return Receipt.ReceiptEnvironment [ key ];
			}
			return null;
		}

		///<summary>Сохранение отложенного чека</summary>
		///<param name="dataServerAdress">dataServerAdress</param>
		///<param name="sessionId">sessionId</param>
		public void SavePostponedRec ( string dataServerAdress, string sessionId ) {
			try {
				// Nothing is sent when no receipt is open or it has no items; the call just
				// returns.
				if ( !IsOpen || ItemsCount == 0 ) {
					return;
				}
				PostponedRecOnlineService service = new PostponedRecOnlineService ( dataServerAdress, 60000 );
				// Clone copies only the service table's schema, giving an empty table whose new
				// row has the columns the service expects.
				System.Data.DataTable receiptTable = service.PostponedTable.Clone ();
				System.Data.DataRow row = receiptTable.NewRow ();
				DateTime now = DateTime.Now;

				row[ SyncConst.PostponedRec.CashierID ] = CashierID;
				// The session id string goes into the CashierName column, and LoadPostponedRec
				// matches rows on exactly this column.
				row[ SyncConst.PostponedRec.CashierName ] = sessionId;
				// SystemNumber becomes the postponed number. Together with SessID, SystemID and
				// SareaID it is the key LoadPostponedRec passes to GetReceipt.
				row[ SyncConst.PostponedRec.PostponedRecNum ] = SystemNumber;
				row[ SyncConst.PostponedRec.PostponedRecTime ] = DateTimeHelper.ToLogDate ( now );
				row[ SyncConst.PostponedRec.SareaID ] = SAreaID;
				row[ SyncConst.PostponedRec.SessID ] = SessID;
				row[ SyncConst.PostponedRec.SystemID ] = SystemID;
				row[ SyncConst.UpdateNumField ] = 1;
				row[ SyncConst.DelFlagField ] = 0;

				// The discount time is set to the same now as the row time before serializing, so
				// the stored blob carries that timestamp.
				Receipt.DiscountDateTime = now;

				row[ SyncConst.PostponedRec.PostponedRecData ] = SerializeReceipt ();

				receiptTable.Rows.Add ( row );

				service.AddReceipt ( receiptTable );
			} catch ( Exception e ) {
				Log.Write ( e.Message, Log.MessageType.Error );
				throw;
			}
		}

		///<summary>Загрузка чека из отложенных</summary>
		///<param name="dataServerAdress">dataServerAdress</param>
		///<param name="sessionId">sessionId</param>
		///<returns>true.если чек успешно загружен</returns>
		public bool LoadPostponedRec (string dataServerAdress, string sessionId) {
			try {
				PostponedRecOnlineService service = new PostponedRecOnlineService ( dataServerAdress, 60000 );
				// Only receipts of this sale area from the last 24 hours are fetched. The first
				// row whose CashierName equals sessionId wins, and later matches are ignored.
				foreach ( System.Data.DataRow row in service.GetAllReceiptsFromSarea ( new TimeSpan ( 24, 0, 0 ), SAreaID ).Rows ) {
						
					// A non-string value such as DBNull makes this cast throw. The catch below
					// turns that into a false result.
					if ((string)row[SyncConst.PostponedRec.CashierName] != sessionId) {
						continue;
					}

					int receiptSessionId = Convert.ToInt32(row[SyncConst.PostponedRec.SessID]);
					int systemId = Convert.ToInt32(row[SyncConst.PostponedRec.SystemID]);
					int postRecNum = Convert.ToInt32(row[SyncConst.PostponedRec.PostponedRecNum]);
					int sareaId = Convert.ToInt32(row[SyncConst.PostponedRec.SareaID]);
						
					System.Data.DataTable receiptTable = service.GetReceipt(postRecNum, receiptSessionId, systemId, sareaId);

					// If the matching row has no stored receipt, the method returns false at once
					// without trying further rows.
					if (receiptTable.Rows.Count == 0) {
						return false;
					}

					// An existing DomainCommon is reused; a new one wired to OnDomainMessageEvent
					// is created only when none is set.
					if ( DomainCommon == null ) {
						DomainCommon = new DomainCommon ( SessID, SAreaID, SystemID, CashierID, CashierName, WorkdayID, PrintManager, ReceiptDataHolder, CashProfileID, false);
						DomainCommon.MessageEvent += new DomainCommon.MessageEventHandler ( OnDomainMessageEvent );
					}

					// The loaded receipt replaces the field directly, without the cancel step the
					// Open overloads perform.
					receipt = DeserializeReceipt((byte[])receiptTable.Rows[0][SyncConst.PostponedRec.PostponedRecData], DomainCommon);
					return true;
				}
			} catch (Exception e) {
				Log.Write( e.Message, Log.MessageType.Error );
			}
			return false;
		}

		///<summary>Создание товарного чека</summary>
		///<param name="slotNumber">номер слота</param>
		///<returns>true.если создание чека успешно</returns>
		public bool Open ( int slotNumber ) {
			// Same sequence as the other Open overloads, but with the wrapper's own cashier, no
			// external bank terminal and the given slot.
			if ( IsOpen ) {
				if (!CancelReceipt()) {
					return false;
				}
			}

            DomainCommon = new DomainCommon( SessID, SAreaID, SystemID, CashierID, CashierName, WorkdayID, PrintManager, ReceiptDataHolder, CashProfileID, false);
			DomainCommon.MessageEvent += new DomainCommon.MessageEventHandler ( OnDomainMessageEvent );

            receipt = new QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt(this.DomainCommon, Receipt.ReceiptType.NoFiscal, slotNumber, false, SystemType);
		
			DomainMessageFlag = false;
			receipt.Open ();
			
			return ( !DomainMessageFlag );
		}

		#endregion Receipt

		///<summary>SetGamesCount</summary>
		///<param name="receiptItemIndex">receiptItemIndex</param>
		///<param name="gamesCount">gamesCount</param>
		public void SetGamesCount ( int receiptItemIndex, int gamesCount ) {
			// Zero games is accepted. The index must lie in 0..Length-1, so with 3 items only 0, 1
			// and 2 pass.
			CheckCreated ();
			if ( gamesCount < 0 ) {
				throw new ArgumentOutOfRangeException ( "gamesCount is negative" );
			}
			if ( receiptItemIndex < 0 || receiptItemIndex >= receipt.ReceiptItems.Length ) {
				throw new ArgumentOutOfRangeException ( "receiptItemIndex" );
			}
			receipt.ReceiptItems[ receiptItemIndex ].GamesCount = gamesCount;
		}

		#region Receipt abstract

		///<summary>Receipt. Чек</summary>
		protected override QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt Receipt {
			get {
				// The base class reaches the wrapped receipt through this override.
				return receipt;
			}
		}

		///<summary>SetReceiptToNull. Реализация чистой функции</summary>
		protected override void SetReceiptToNull () {
			// The base class calls this to drop the wrapped receipt.
			receipt = null;
		}

		#endregion Receipt abstract

		#region Properties

		///<summary>DiscountDateTime</summary>
		public DateTime DiscountDateTime {
			get {
				// With no receipt the getter returns the current time and the setter discards the
				// value, so a set followed by a get yields DateTime.Now.
				return ( receipt != null ) ? receipt.DiscountDateTime : DateTime.Now;
			}
			set {
				if ( receipt != null ) {
					receipt.DiscountDateTime = value;
				}
			}
		}

		#endregion

		#region Serialization

		///<summary>DeserializeReceipt</summary>
		///<param name="data">data</param>
		///<param name="domainCommon">domainCommon</param>
		///<returns>QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt</returns>
		private static QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt DeserializeReceipt ( byte[] data, IDomainCommon domainCommon ) {
			QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt receipt;
			try {
				// ReceiptBinder controls how type names in the stream are resolved into types
				// during deserialization.
				MemoryStream ms = new MemoryStream ( data );
				BinaryFormatter bf = new BinaryFormatter ();
				bf.Binder = new ReceiptBinder ();
				receipt = (QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt)bf.Deserialize ( ms );
				// Links the restored receipt to the caller's DomainCommon before it is returned
				// and used.
				receipt.InitAfterDeserialization ( domainCommon, true );
			} catch ( Exception e ) {
				// Logs the whole exception and rethrows. The constructor therefore fails, while
				// LoadPostponedRec catches the exception and returns false.
				Log.Write ( e );
				throw;
			}

			return receipt;
		}

		#endregion
	}
}
