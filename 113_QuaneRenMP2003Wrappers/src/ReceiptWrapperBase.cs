/*
 * Wraps a cash-desk domain receipt behind a simpler API that reports outcomes as booleans, result
 * objects or exceptions. Subclasses supply the live receipt through the abstract Receipt property
 * and clear it through SetReceiptToNull. Nearly every operation clears domainMessageFlag, calls
 * the domain, then checks the flag, because OnDomainMessageEvent sets it and stores the message
 * text and kind. Those values stay readable through LastMessage and LastMessageType. The
 * constructors set up one process-wide data holder, print manager and device manager under
 * SharedDataHolder.Guard, and an instance may also hold its own receipt data holder.
 * BinaryFormatter turns a receipt into bytes, and a nested binder limits which types may be bound
 * when such bytes are read back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using static QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using Article = QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Article;

namespace QuaneRen.MP2003.Wrappers {
	public abstract class ReceiptWrapperBase {
		/// <summary>
		/// Wrapper-side mirror of the domain message kinds; ToActionMessageType fills it from
		/// domain events, and None, the enum default, is what LastMessageType reports before any
		/// message has arrived.
		/// </summary>
		public enum ActionMessageType {
			None,
			Info,
			Warning,
			Error,
			Question,
			ErrorQuestion,
			WarningQuestion
		}

		/// <summary>
		/// Runs no Init and no connection refresh, so the shared holders, device manager and
		/// receipt data holder are left as they are.
		/// </summary>
		protected ReceiptWrapperBase() { }

		/// <summary>
		/// Stores the session and cashier values, then runs Init so the shared data holder and
		/// device manager exist before the receipt holder falls back to the shared one and
		/// connections are refreshed.
		/// </summary>
		public ReceiptWrapperBase(int sessID, int sareaID, int systemID, int cashierID,
			string cashierName, int workdayID, System.Collections.Hashtable dbParam,
			SystemType systemType, int cashProfileID) {
			this.sessID = sessID;
			this.cashierID = cashierID;
			this.workdayID = workdayID;
			this.systemType = systemType;
			this.cashProfileID = cashProfileID;
			this.cashierName = cashierName;
			Init(sareaID, systemID, cashProfileID, dbParam);
			// In this class Init leaves receiptDataHolder unset, so this takes the shared holder
			// unless an override of Init assigned ReceiptDataHolder.
			if ( receiptDataHolder == null ) {
				receiptDataHolder = SharedDataHolder.Instance.DataHolder;
			}
			RefreshConnection();
		}

		/// <summary>
		/// With a null localDB this takes the same path as the Hashtable constructor, where Init
		/// loads connection parameters itself; otherwise the receipt gets a private DataHolder
		/// connected to that database.
		/// </summary>
		public ReceiptWrapperBase(int sessID, int sareaID, int systemID, int cashierID,
			string cashierName, int workdayID, IMPDataBase localDB,
			SystemType systemType, int cashProfileID) {
			this.sessID = sessID;
			this.cashierID = cashierID;
			this.workdayID = workdayID;
			this.systemType = systemType;
			this.cashProfileID = cashProfileID;
			this.cashierName = cashierName;
			if ( localDB == null ) {
				Init(sareaID, systemID, cashProfileID, (System.Collections.Hashtable)null);
			} else {
				Init(sareaID, systemID, cashProfileID, localDB);
				receiptDataHolder = new DataHolder();
				receiptDataHolder.Connect(localDB);
			}
			if ( receiptDataHolder == null ) {
				receiptDataHolder = SharedDataHolder.Instance.DataHolder;
			}
			RefreshConnection();
		}

		public ReceiptWrapperBase(int sessID, int sareaID, int systemID, int cashierID,
			string cashierName, int workdayID, SystemType systemType, int cashProfileID)
			: this(sessID, sareaID, systemID, cashierID, cashierName, workdayID,
				(System.Collections.Hashtable)null, systemType, cashProfileID) { }

		public int SAreaID {
			get { return sareaID; }
			protected set { sareaID = value; }
		}

		public int SystemID {
			get { return systemID; }
			protected set { systemID = value; }
		}

		public int SessID {
			get { return sessID; }
			protected set { sessID = value; }
		}

		public int WorkdayID {
			get { return workdayID; }
			protected set { workdayID = value; }
		}

		public int CashierID {
			get { return cashierID; }
			protected set { cashierID = value; }
		}

		/// <summary>
		/// Reports the cashier who opened the current receipt, and falls back to the logged-in
		/// cashierID only while no receipt exists, so this getter never throws.
		/// </summary>
		public int OpenCashierID {
			get { return (Receipt == null)
				? cashierID : Receipt.CashierId; }
		}

		public string CashierName {
			get { return cashierName; }
			protected set { cashierName = value; }
		}

		public string OpenCashierName {
			get {
				CheckCreated();
				return Receipt.CashierName;
			}
		}

		public int CashProfileID {
			get { return cashProfileID; }
			protected set { cashProfileID = value; }
		}

		public int ItemsCount {
			get {
				CheckCreated();
				return Receipt.ReceiptItems.Length;
			}
		}

		/// <summary>
		/// Counts only items not cancelled; ItemsCount includes cancelled lines too, so a receipt
		/// with 3 items of which 1 is cancelled gives 3 there and 2 here.
		/// </summary>
		public int ItemsCountNotCancel {
			get {
				CheckCreated();
				int count = 0;
				foreach ( Receipt.ReceiptItem item in Receipt.ReceiptItems ) {
					if ( !item.IsCancel ) {
						count++;
					}
				}
				return count;
			}
		}

		public int SystemNumber {
			get {
				CheckCreated();
				return Receipt.SystemNumber;
			}
		}

		public Money ReceiptSum {
			get {
				CheckCreated();
				return Receipt.ReceiptSum;
			}
		}

		public Money ReceiptRestSum {
			get {
				CheckCreated();
				return Receipt.RestSum;
			}
		}

		public Money TotalDiscount {
			get {
				CheckCreated();
				return Receipt.TotalDiscount;
			}
		}

		public bool IsReceiptItemInfoMode {
			get {
				CheckCreated();
				return Receipt.IsReceiptItemInfoMode;
			}
		}

		public void EndReceiptItemInfoMode(bool commit) {
			CheckCreated();
			Receipt.EndReceiptItemInfoMode(commit);
		}

		/// <summary>
		/// Does nothing when the receipt has no current item, and does not check the domain message
		/// flag, so a rejected quantity shows only through LastMessage.
		/// </summary>
		public void SetReceiptItemCount(Quantity quantity) {
			CheckCreated();
			if ( Receipt.CurrentReceiptItem != null ) {
				Receipt.CurrentReceiptItem.Count = quantity;
			}
		}

		/// <summary>
		/// Read straight from the current cash profile's parameters, without CheckCreated, so it
		/// does not need an open receipt.
		/// </summary>
		public System.Drawing.Image CurrentMediaImage {
			get {
				return DomainCommon.CurrentCashProfile.Parameters.GetImageParameter(
					CashBPvg.CashBCurrentMediaPicture);
			}
		}

		public string CurrentMediaUrl {
			get {
				return DomainCommon.CurrentCashProfile.Parameters.GetStringParameter(
					CashSPvg.CashSCurrentMediaUrl);
			}
		}

		/// <summary>
		/// Returns a fresh snapshot made by CreateReceiptItem each time, so later changes to the
		/// domain item do not show in an earlier result.
		/// </summary>
		public SimpleReceiptItem CurrentReceiptItem {
			get {
				CheckCreated();
				if ( Receipt.CurrentReceiptItem == null ) {
					return null;
				}
				return CreateReceiptItem(Receipt.CurrentReceiptItem);
			}
		}

		public System.DateTime OpenTime {
			get {
				CheckCreated();
				return Receipt.OpenTime;
			}
		}

		/// <summary>
		/// Refreshes the shared holder first, then the receipt-specific one; when receiptDataHolder
		/// is the shared holder itself, that holder is refreshed twice.
		/// </summary>
		public void RefreshConnection() {
			SharedDataHolder.Instance.DataHolder.RefreshConnection();
			if ( receiptDataHolder != null ) {
				receiptDataHolder.RefreshConnection();
			}
		}

		public bool IsWebRestaurant {
			get {
				CheckCreated();
				return Receipt.IsWebRestaurant;
			}
		}

		/// <summary>
		/// Unlike most members this does not throw when no receipt exists; it simply reports false.
		/// </summary>
		public virtual bool IsOpen {
			get { return (Receipt != null) && Receipt.IsOpen; }
		}

		public virtual bool CancelReceipt() {
			return CancelReceipt((TxtBinInfo)null);
		}

		/// <summary>
		/// Wraps the three integers as a cancel reason with an empty text and passes them to the
		/// internal overload, which sets the receipt's CancelReason before cancelling.
		/// </summary>
		public virtual bool CancelReceipt(int txtBinID, int txtBinCls, int txtBinKey) {
			TxtBinInfo txtBinInfo = new TxtBinInfo(txtBinID,
				(TxtBinCls)txtBinCls, txtBinKey, "");
			return CancelReceipt(txtBinInfo);
		}

		/// <summary>
		/// A domain message raised while paying becomes an Exception carrying that message, so
		/// callers see a rejected payment as a throw, not a return value.
		/// </summary>
		public virtual void Payment(Money sum) {
			CheckCreated();
			DomainMessageFlag = false;
			Receipt.Payment(sum, null, null, null);

			if ( DomainMessageFlag ) {
				throw new Exception(message);
			}
		}

		public virtual void Payment(Money sum, PaymentParameters paymentParameters) {
			CheckCreated();
			DomainMessageFlag = false;
			// The parameters are stored on domainCommon before Receipt.Payment runs, so the
			// payment call sees them.
			domainCommon.PaymentParameters = paymentParameters;
			Receipt.Payment(sum, null, null, null);

			if ( DomainMessageFlag ) {
				throw new Exception(message);
			}
		}

		public virtual CashDeskPaymentType PaymentType {
			get {
				CheckCreated();
				return Receipt.CurrentPaymentType;
			}
		}

		/// <summary>
		/// The payment type is applied through a property setter; a domain message raised during
		/// that assignment turns the result into false.
		/// </summary>
		public virtual bool SetPaymentType(CashDeskPaymentType paymentType) {
			CheckCreated();
			domainMessageFlag = false;
			Receipt.CurrentPaymentType = paymentType;
			if ( domainMessageFlag ) {
				return false;
			} else {
				return true;
			}
		}

		/// <summary>
		/// Three outcomes: true when the card loaded without a domain message; false with the
		/// domain's message when one was raised; false with the generic unknown-error text when
		/// loading failed silently.
		/// </summary>
		public virtual bool AddDiscountCard(string code) {
			CheckCreated();
			domainMessageFlag = false;
			bool result = Receipt.LoadDiscountCard(
				code, default(QuaneRen.MP2003.CashDesk.Globals.CashProfile.Device), false);
			if ( result && !domainMessageFlag ) {
				return true;
			} else if ( domainMessageFlag ) {
				return false;
			} else {
				if ( !result ) {
					messageType = ActionMessageType.Error;
					message = CultureStrings.ErrUnknownErr;
				}
				return false;
			}
		}

		/// <summary>
		/// Tries the code first as an article; when that fails or raises a message, it tries the
		/// same code as a discount card, so a card number scanned into the item field still works.
		/// </summary>
		public bool AddReceiptItem(string code) {
			CheckCreated();
			domainMessageFlag = false;
			bool result = Receipt.AddReceiptItem(code,
				default(QuaneRen.MP2003.CashDesk.Globals.CashProfile.Device), null, false, true);

			if ( result && !domainMessageFlag ) {
				return true;
			}

			// Keeps the text from the article attempt so that, if the card attempt also raises a
			// message, both texts end up in LastMessage separated by a space.
			StringBuilder messageBuilder = new StringBuilder(message);

			domainMessageFlag = false;
			result = Receipt.LoadDiscountCard(code, default(QuaneRen.MP2003.CashDesk.Globals.CashProfile.Device), false);

			if ( domainMessageFlag ) {
				messageBuilder.Append(" ");
				messageBuilder.Append(message);
				message = messageBuilder.ToString();
				return false;
			} else if ( !result ) {
				messageType = ActionMessageType.Error;
				message = CultureStrings.ErrUnknownErr;
			}
			// True here means the code was accepted as a discount card, not as an article.
			return result;
		}

		public Article GetArtInfo(string code) {
			return new Article(code, Receipt.PriceLevelId, (IDomainCommon)domainCommon, null, null);
		}

		/// <summary>
		/// Like AddReceiptItem(string) but with no discount-card fallback: a failed add returns
		/// false, keeping the domain message when one was raised and otherwise setting the generic
		/// unknown-error message.
		/// </summary>
		public bool AddReceiptItemNotDiscount(string code) {
			CheckCreated();
			domainMessageFlag = false;
			bool result = Receipt.AddReceiptItem(code,
				default(QuaneRen.MP2003.CashDesk.Globals.CashProfile.Device), null, false, true);

			if ( result && !domainMessageFlag ) {
				return true;
			} else {
				StringBuilder messageBuilder = new StringBuilder(message);

				if ( domainMessageFlag ) {

					messageBuilder.Append(" ");
					messageBuilder.Append(message);
					message = messageBuilder.ToString();
					return false;
				} else if ( !result ) {
					messageType = ActionMessageType.Error;
					message = CultureStrings.ErrUnknownErr;
				}
			}
			return result;
		}

		/// <summary>
		/// Makes the parent item current before adding, then adds the pack as a modificator
		/// (isModificator true); an unknown parentItemID throws MPException from
		/// GetCashDeskReceiptItem.
		/// </summary>
		public virtual bool AddReceiptItem(int parentItemID, int modificatorPackID) {
			CheckCreated();
			Receipt.CurrentReceiptItem = GetCashDeskReceiptItem(parentItemID);
			return AddReceiptItem(modificatorPackID);
		}

		/// <summary>
		/// After a successful add it reads back the receipt's current item; false from the add
		/// gives null, and a missing current item after success throws.
		/// </summary>
		public virtual SimpleReceiptItem AddTrackedReceiptItem(int parentItemID, int modificatorPackID) {
			if ( !AddReceiptItem(parentItemID, modificatorPackID) )
				return null;
			if ( Receipt.CurrentReceiptItem == null )
				throw new MPException("Current receipt item is null");
			return CreateReceiptItem(Receipt.CurrentReceiptItem);
		}

		public virtual bool AddReceiptItem(int packID, Quantity quantity) {
			return AddReceiptItem(packID, quantity, false);
		}

		/// <summary>
		/// The decimal overload passes the quantity on to the domain call, while the Quantity
		/// overload checks it but does not pass it to Receipt.AddReceiptItem.
		/// </summary>
		public virtual bool AddReceiptItem(int packID, decimal quantity) {
			return AddReceiptItem(packID, quantity, false);
		}

		public virtual SimpleReceiptItem AddTrackedReceiptItem(int packID, Quantity quantity) {
			if ( !AddReceiptItem(packID, quantity) )
				return null;
			if ( Receipt.CurrentReceiptItem == null )
				throw new MPException("Current receipt item is null");
			return CreateReceiptItem(Receipt.CurrentReceiptItem);
		}

		public SimpleReceiptItem GetReceiptItem(int itemID) {
			CheckCreated();
			return CreateReceiptItem(GetCashDeskReceiptItem(itemID));
		}

		/// <summary>
		/// Zero is rejected before any domain call; a domain message raised by setting the count,
		/// or by leaving item-info mode afterwards, makes the result false.
		/// </summary>
		public virtual bool SetItemQuantity(int itemID, Quantity quantity) {
			CheckCreated();
			if ( quantity.Amount == 0 ) {
				throw new ArgumentOutOfRangeException("quantity can't be 0");
			}
			domainMessageFlag = false;
			GetCashDeskReceiptItem(itemID).Count = quantity;
			if ( domainMessageFlag ) {
				return false;
			}
			// Leaving item-info mode happens only after the count was accepted, and it can raise
			// its own domain message, which is why the flag is checked again.
			if ( Receipt.IsReceiptItemInfoMode ) {
				Receipt.IsReceiptItemInfoMode = false;
				if ( domainMessageFlag ) {
					return false;
				}
			}
			return true;
		}

		public virtual SimpleReceiptItem SetTrackedItemQuantity(int itemID, Quantity quantity) {
			if ( !SetItemQuantity(itemID, quantity) )
				return null;
			if ( Receipt.CurrentReceiptItem == null )
				throw new MPException("Current receipt item is null");
			return CreateReceiptItem(Receipt.CurrentReceiptItem);
		}

		public virtual bool CancelReceiptItem(int itemID, int txtBinID, int txtBinCls, int txtBinKey) {
			TxtBinInfo txtBinInfo = new TxtBinInfo(txtBinID,
				(TxtBinCls)txtBinCls, txtBinKey, "");
			return CancelReceiptItem(itemID, txtBinInfo);
		}

		public virtual bool CancelReceiptItem(int itemID) {
			return CancelReceiptItem(itemID, (TxtBinInfo)null);
		}


		/// <summary>
		/// Cancels every non-cancelled item whose article code or barcode equals the code, so two
		/// lines of one article are both cancelled; the first domain message stops the loop and
		/// returns false, with earlier matches already cancelled.
		/// </summary>
		public virtual bool CancelReceiptItem(String code) {
			CheckCreated();
			domainMessageFlag = false;
			bool res = false;
			foreach ( Receipt.ReceiptItem item in this.Receipt.ReceiptItems ) {
				if ( !item.IsCancel ) {
					if ( item.ArticleCode.ToString().Equals(code) || item.BarCode.Equals(code) ) {
						// No reason is attached for cancels by code, and the reason is reset so a
						// reason left from an earlier cancel does not carry over to this item.
						Receipt.CancelReason = null;
						item.Cancel();
						if ( domainMessageFlag ) {
							return false;
						} else {
							res = true;
						}
					}
				}
			}

			if ( res ) {
				return true;
			} else {
				messageType = ActionMessageType.Error;
				message = CultureStrings.ErrItemNotFound;
				return false;
			}
		}

		/// <summary>
		/// Builds a snapshot per item in receipt order, cancelled items included; an empty receipt
		/// gives an empty array.
		/// </summary>
		public SimpleReceiptItem[] GetReceiptItems() {
			CheckCreated();
			SimpleReceiptItem[] items = new SimpleReceiptItem[Receipt.ReceiptItems.Length];
			for ( int i = 0; i < Receipt.ReceiptItems.Length; i++ ) {
				Receipt.ReceiptItem curReceiptItem = Receipt.ReceiptItems[i];
				items[i] = CreateReceiptItem(curReceiptItem);
			}
			return items;
		}

		public ActionMessageType LastMessageType {
			get { return messageType; }
		}

		public string LastMessage {
			get { return message; }
		}

		/// <summary>
		/// BinaryFormatter writes the whole receipt object graph; the web-restaurant flag is
		/// cleared for the write and restored in finally even when serialization throws, so the
		/// stored bytes always carry it as false.
		/// </summary>
		public virtual byte[] SerializeReceipt() {
			CheckCreated();
			bool wasWebRestaurant = Receipt.IsWebRestaurant;
			Receipt.IsWebRestaurant = false;
			byte[] result;
			try {
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter serializer
					= new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				System.IO.MemoryStream stream = new System.IO.MemoryStream();
				serializer.Serialize(stream, Receipt);
				stream.Close();
				// GetBuffer returns the stream's internal array, which can be longer than the
				// bytes actually written.
				result = stream.GetBuffer();
			} finally {
				Receipt.IsWebRestaurant = wasWebRestaurant;
			}
			return result;
		}

		/// <summary>
		/// Admits what SerializeReceipt writes: the types of the program and its plug-ins (assemblies
		/// outside the framework) and, of the framework's, only plain values and the collections holding them.
		/// </summary>
		public sealed class ReceiptBinder : System.Runtime.Serialization.SerializationBinder {
			/// <summary>
			/// Resolves the type by name and assembly without throwing; an unresolvable name gives
			/// null, which IsAllowedType rejects, so the caller gets a SerializationException.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName) {
				Type type = Type.GetType(typeName + ", " + assemblyName, false);
				if (!IsAllowedType(type))
					throw new System.Runtime.Serialization.SerializationException("Type is not allowed: " + typeName);
				return type;
			}

			/// <summary>
			/// Checks recursively, e.g. List&lt;Dictionary&lt;string,int&gt;&gt; passes because
			/// both generic layers live in System.Collections.Generic and string and int are
			/// allowed; int[] passes through its element type; delegates are refused before the
			/// assembly test.
			/// </summary>
			private static bool IsAllowedType(Type type) {
				if (type == null || typeof(Delegate).IsAssignableFrom(type))
					return false;
				if (type.IsArray)
					return IsAllowedType(type.GetElementType());
				if (type.IsGenericType && (type.Namespace == "System.Collections.Generic" || type.GetGenericTypeDefinition() == typeof(Nullable<>))) {
					foreach (Type argument in type.GetGenericArguments())
						if (!IsAllowedType(argument))
							return false;
					return true;
				}
				if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
					|| type == typeof(TimeSpan) || type == typeof(Guid) || type == typeof(object) || type == typeof(System.Collections.Hashtable))
					return true;
				// Any other type passes only when it comes from neither the core library's
				// assembly nor the global assembly cache.
				return type.Assembly != typeof(object).Assembly && !type.Assembly.GlobalAssemblyCache;
			}
		}

		public void BlockModificators() {
			Receipt.BlockModificators();
		}

		/// <summary>
		/// Two calls make one online item: a call without parameters asks the domain which
		/// parameters the article needs and returns them; a later call with filled parameters sends
		/// them and adds the item.
		/// </summary>
		public OnlineItemActionResult TryAddOnlineReceiptItem(int packID,
			decimal quantity, string ukz, string si, SimpleOnlineArticleTransactionParameter[] parameters) {
			CheckCreated();
			domainMessageFlag = false;
			try {

				//Если параметров нет то пробуем получит параметры.
				if ( parameters == null || parameters.Length == 0 ) {

					domainCommon.InitOnlineArticleTransactionParameterForReceive();
					
					// The return value of this add is not checked; only a domain message with
					// non-empty text becomes an exception.
					Receipt.AddReceiptItemFromPack(packID,
						default(QuaneRen.MP2003.CashDesk.Globals.CashProfile.Device), false, true, quantity, ukz, si);
					if ( domainMessageFlag && !string.IsNullOrEmpty(LastMessage) )
						throw new Exception(CultureStrings.GetOnlineArtExtFailed + LastMessage);
					//Конструируем массив параметров для возврата.
					List<SimpleOnlineArticleTransactionParameter> simpleParamList
						= new List<SimpleOnlineArticleTransactionParameter>();
					// The result flag tells the caller whether there are parameters to fill; false
					// with an empty array means none were requested.
					if ( domainCommon.OnlineArticleTransactionParameters.Length == 0 ) {
						return new OnlineItemActionResult(false, simpleParamList.ToArray());
					} else {
						foreach ( QuaneRen.MP2003.CashDesk.Globals.OnlineArticleServices.OnlineArticleTransactionParameter param in domainCommon.OnlineArticleTransactionParameters ) {
							simpleParamList.Add(new SimpleOnlineArticleTransactionParameter(param));
						}
						return new OnlineItemActionResult(true, simpleParamList.ToArray());
					}
				} else {

					//Конструируем массив параметров для отправки.
					List<QuaneRen.MP2003.CashDesk.Globals.OnlineArticleServices.OnlineArticleTransactionParameter> paramList
						= new List<QuaneRen.MP2003.CashDesk.Globals.OnlineArticleServices.OnlineArticleTransactionParameter>();
					foreach ( SimpleOnlineArticleTransactionParameter param in parameters ) {
						QuaneRen.MP2003.CashDesk.Globals.OnlineArticleServices.OnlineArticleTransactionParameter newParam
							= new QuaneRen.MP2003.CashDesk.Globals.OnlineArticleServices.OnlineArticleTransactionParameter(param.Id, param.Description, param.IndicatorOut, param.NeedFill);
						// Value is copied separately because the domain parameter constructor
						// takes only the id, description, indicator and need-fill flag.
						newParam.Value = param.Value;
						paramList.Add(newParam);
					}


					domainCommon.InitOnlineArticleTransactionParameterForSend(paramList.ToArray());

					// When sending, the result always reports true with no parameters, and a
					// failed add is signalled only through IsAddItemError.
					OnlineItemActionResult result = new OnlineItemActionResult(true, new SimpleOnlineArticleTransactionParameter[0]);

					if ( !AddReceiptItem(packID, quantity) ) {
						result.IsAddItemError = true;
						return result;
					}
					return result;
				}
			} catch ( Exception ex ) {
				// Any failure in either phase logs the exception and resets the domain's pending
				// online parameters before rethrowing, so a half-done exchange is not reused by
				// the next call.
				Log.Write(ex);
				domainCommon.ResetOnlineArticleTransactionParameters();
				throw;
			}
		}

		public DiscValues ReceiptDiscount {
			get {
				CheckCreated();
				return Receipt.ReceiptDiscount;
			}
		}

		//Закрываем access на следующие методы, чтобы они не были доступны в пользовательском проекте.
		#region close methods

		internal virtual bool CancelReceiptItem(int itemID, TxtBinInfo txtBinInfo) {
			// Cancels only the first item with the matching id, with the given reason on the
			// receipt; an unknown id sets the item-not-found message and returns false.
			CheckCreated();
			domainMessageFlag = false;
			for ( int i = 0; i < Receipt.ReceiptItems.Length; i++ ) {
				Receipt.ReceiptItem curReceiptItem = Receipt.ReceiptItems[i];
				if ( curReceiptItem.ItemId == itemID ) {
					Receipt.CancelReason = txtBinInfo;
					curReceiptItem.Cancel();
					if ( domainMessageFlag ) {
						return false;
					}
					return true;
				}
			}
			messageType = ActionMessageType.Error;
			message = CultureStrings.ErrItemNotFound;
			return false;
		}

		/// <summary>
		/// After the domain cancels, the receipt is dropped through SetReceiptToNull and the
		/// message handler is detached from domainCommon, so later calls need a newly opened
		/// receipt; the result is false if the cancel raised a domain message.
		/// </summary>
		internal virtual bool CancelReceipt(TxtBinInfo txtBinInfo) {
			CheckCreated();
			Receipt.CancelReason = txtBinInfo;
			domainMessageFlag = false;
			if ( Receipt != null ) {
				Receipt.CancelReceipt();
				SetReceiptToNull();
			}
			if ( domainCommon != null ) {
				domainCommon.MessageEvent -= OnDomainMessageEvent;
				domainCommon = null;
			}
			return !domainMessageFlag;
		}

		internal DomainCommon DomainCommon {
			get { return domainCommon; }
			set { domainCommon = value; }
		}

		internal PrintManager PrintManager {
			get { return printManager; }
			set { printManager = value; }
		}

		/// <summary>
		/// Every domain message lands here: it sets the flag the public methods check, stores the
		/// text and the mapped kind, tells the domain to break off the current operation, and logs
		/// the message as handled.
		/// </summary>
		internal void OnDomainMessageEvent(object sender, DomainCommon.MessageEventArgs arg) {
			domainMessageFlag = true;
			message = arg.Message;
			messageType = ToActionMessageType(arg.MessageType);
			domainCommon.SetBreakByError();
			Log.Write(arg.MessageType.ToString() + ": " + arg.Message,
				QuaneRen.Globals.Log.MessageType.HandledAndNotShowed);
		}

		/// <summary>
		/// The device manager gets its own DomainCommon built on the shared data holder and the
		/// device cash profile, which must be loaded before this call; on failure the static field
		/// is reset to null so the next Init retries.
		/// </summary>
		internal virtual void InitDeviceManager(int sareaID, int systemID, PrintManager printManager) {
			try {
				deviceManager = DeviceManager.GetUniqueInstance();
				deviceManager.DomainCommon = new DomainCommon(1, sareaID,
					systemID, 1, "", 1, printManager, SharedDataHolder.Instance.DataHolder,
					ReceiptProfileFactory.CashProfileForDevices, false);
				deviceManager.Init();
			} catch ( Exception ) {
				deviceManager = null;
				throw;
			}
		}

		#endregion close methods

		#region protected

		/// <summary>
		/// Searches by ItemId, cancelled items included, and throws MPException with the
		/// item-not-found text instead of returning null.
		/// </summary>
		protected Receipt.ReceiptItem GetCashDeskReceiptItem(int itemID) {
			CheckCreated();
			for ( int i = 0; i < Receipt.ReceiptItems.Length; i++ ) {
				Receipt.ReceiptItem curReceiptItem = Receipt.ReceiptItems[i];
				if ( curReceiptItem.ItemId == itemID ) {
					return curReceiptItem;
				}
			}
			throw new MPException(CultureStrings.ErrItemNotFound);
		}

		/// <summary>
		/// The pack id goes to the domain as a keyboard-entered code; either a false return or a
		/// domain message fails the add, and only the silent case gets the generic unknown-error
		/// message.
		/// </summary>
		protected virtual bool AddReceiptItem(int packID, Quantity quantity, bool isModificator) {
			CheckCreated();
			domainMessageFlag = false;
			if ( quantity.Amount == 0 ) {
				throw new ArgumentOutOfRangeException("quantity can't be 0");
			}
			if ( !Receipt.AddReceiptItem(packID.ToString(),
				default(QuaneRen.MP2003.CashDesk.Globals.CashProfile.Device),
				ArticleInputType.Keyboard, isModificator, true) || domainMessageFlag ) {
				if ( !domainMessageFlag ) {
					messageType = ActionMessageType.Error;
					message = CultureStrings.ErrUnknownErr;
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Always adds as a modificator and checks no quantity; it serves the parent/modificator
		/// overload after that has set the current item.
		/// </summary>
		protected bool AddReceiptItem(int packID) {
			CheckCreated();
			domainMessageFlag = false;
			if ( !Receipt.AddReceiptItem(packID.ToString(),
				default(QuaneRen.MP2003.CashDesk.Globals.CashProfile.Device),
				ArticleInputType.Keyboard, true, true) || domainMessageFlag ) {
				if ( !domainMessageFlag ) {
					messageType = ActionMessageType.Error;
					message = CultureStrings.ErrUnknownErr;
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same flow as the Quantity overload, but the decimal quantity goes on to the domain add,
		/// which the other overloads do not pass.
		/// </summary>
		protected virtual bool AddReceiptItem(int packID, decimal quantity, bool isModificator) {
			CheckCreated();
			domainMessageFlag = false;
			if ( quantity == decimal.Zero ) {
				throw new ArgumentOutOfRangeException("quantity can't be 0");
			}
			if ( !Receipt.AddReceiptItem(packID.ToString(),
				default(QuaneRen.MP2003.CashDesk.Globals.CashProfile.Device),
				ArticleInputType.Keyboard, isModificator, true, quantity) || domainMessageFlag ) {
				if ( !domainMessageFlag ) {
					messageType = ActionMessageType.Error;
					message = CultureStrings.ErrUnknownErr;
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Copies the domain item's values into a new SimpleReceiptItem, which owns no link back to
		/// the receipt.
		/// </summary>
		protected static SimpleReceiptItem CreateReceiptItem(Receipt.ReceiptItem item) {
			SimpleReceiptItem res = new SimpleReceiptItem(item.BarCode, item.ArticleCode, item.PackId,
				item.ArticleName, item.ShortArticleName, item.UnitName);
			res.Quantity = item.Count;
			res.TotalCost = item.TotalCost;
			res.TotalDiscountSum = item.TotalDiscountSum;
			res.Price = item.Price;
			res.IsCanceled = item.IsCancel;
			res.IsModificator = item.IsModificator;
			res.IsTariffication = item.IsTariffication;
			res.IsParentModificator = item.IsParentModificator;
			res.ItemWasServedUp = item.ItemWasServedUp;
			res.ItemID = item.ItemId;
			res.IsSaved = item.IsSaved;
			res.IsFirstSaved = item.IsFirstSaved;
			res.TotalBonusSum = item.TotalBonusSum;
			res.BonusSum = item.BonusSum;
			res.ReceiptBonusSum = item.ReceiptBonusSum;
			res.CountView = item.CountView;
			res.TarifficationStatus = ParseTarrificationStatus(item.TarifficationStatus);
			res.RestForCanceledItemCount = item.RestForCanceledItemCount;
			// With no current package, or no minimum-age property, the age restriction becomes 0.
			res.AgeRestriction = (int)(item.CurrentPackage?.GetNumberProperty(
				SyncConst.NumProperty.PropertyKey.MinAge) ?? 0);
			// True only when the package has this number property and it equals 1; a missing
			// package or property gives false.
			res.IsOfflineCertificate = item.CurrentPackage?.GetNumberProperty(
				SyncConst.NumProperty.PropertyKey.KKMPrintType) == 1;
			res.Image = item.Image;
			res.ImageArray = item.ImageArray;

			// A null ParentItemID marks a top-level line; otherwise it holds the id of the item
			// this one hangs under.
			if ( item.ParentItem != null ) {
				res.ParentItemID = item.ParentItem.ItemId;
			} else {
				res.ParentItemID = null;
			}

			return res;
		}

		protected SystemType SystemType {
			get { return systemType; }
			set { systemType = value; }
		}

		protected bool DomainMessageFlag {
			get { return domainMessageFlag; }
			set { domainMessageFlag = value; }
		}

		protected string Message {
			get { return message; }
			set { message = value; }
		}

		protected ActionMessageType MessageType {
			get { return messageType; }
			set { messageType = value; }
		}

		protected DataHolder ReceiptDataHolder {
			get { return receiptDataHolder; }
			set { receiptDataHolder = value; }
		}

		protected QuaneRen.MP2003.CashDesk.CashDeskSys.DeviceManager DeviceManager {
			get { return deviceManager; }
			set { deviceManager = value; }
		}

		/// <summary>
		/// Guards every member that reads the receipt; subclasses may override it, for example to
		/// demand an open receipt.
		/// </summary>
		protected virtual void CheckCreated() {
			if ( Receipt == null ) {
				throw new MPException(CultureStrings.ReceiptNotCreatedOrOpened);
			}
		}

		/// <summary>
		/// Runs under the shared guard so concurrent wrappers create the shared data holder, print
		/// manager and device manager only once; the cash profile for devices is loaded before
		/// InitDeviceManager because that method reads it from ReceiptProfileFactory.
		/// </summary>
		protected virtual void Init(int sareaID, int systemID, int cashProfileID, System.Collections.Hashtable dbParam) {
			this.sareaID = sareaID;
			this.systemID = systemID;
			//блокируем, чтобы другие посетители лишний раз не лезли делать то же самое
			lock ( SharedDataHolder.Guard ) {
				if ( dbParam == null ) {
					// A null parameter table means the connection parameters are read from the
					// stored settings.
					dbParam = RDMSCommon.LoadConnectionParams();
				}
				if ( SharedDataHolder.Instance.DataHolder == null ) {
					SharedDataHolder.Instance.InitDataHolder(dbParam);
				}
				if ( printManager == null ) {
					printManager = new PrintManager();
				}

				if ( deviceManager == null ) {
					InitCashProfileForDevices(dbParam, cashProfileID);
					InitDeviceManager(sareaID, systemID, printManager);
				}
			}
		}

		/// <summary>
		/// Same one-time setup as the Hashtable overload, but the shared holder is initialized from
		/// the database's own parameters and the profile is read through that open database.
		/// </summary>
		protected virtual void Init(int sareaID, int systemID, int cashProfileID, IMPDataBase dataBase) {
			if ( dataBase == null ) {
				throw new ArgumentNullException("dataBase");
			}

			this.sareaID = sareaID;
			this.systemID = systemID;
			//блокируем, чтобы другие посетители лишний раз не лезли делать то же самое
			lock ( SharedDataHolder.Guard ) {
				if ( SharedDataHolder.Instance.DataHolder == null ) {
					SharedDataHolder.Instance.InitDataHolder(dataBase.DBParam);
				}
				if ( printManager == null ) {
					printManager = new PrintManager();
				}

				if ( deviceManager == null ) {
					InitCashProfileForDevices(dataBase, cashProfileID);
					InitDeviceManager(sareaID, systemID, printManager);
				}
			}
		}

		/// <summary>
		/// Locks the database object itself so two callers sharing one connection do not load the
		/// profile through it at the same time.
		/// </summary>
		protected virtual void InitCashProfileForDevices(IMPDataBase localDB, int cashProfileID) {
			lock ( localDB ) {
				ReceiptProfileFactory.InitCashProfileForDevices(localDB, cashProfileID);
			}
		}

		/// <summary>
		/// Opens a temporary connection just to load the profile and always closes it, even when
		/// loading throws.
		/// </summary>
		protected virtual void InitCashProfileForDevices(
			System.Collections.Hashtable dbParam, int cashProfileID) {

			MPBaseMediator db = new MPBaseMediator();
			try {
				db.Open(dbParam, false, false);
				InitCashProfileForDevices(db, cashProfileID);
			} finally {
				db.Close();
			}
		}

		/// <summary>
		/// Maps each domain kind to the same-named wrapper kind; any other value throws
		/// MPException, so a new domain kind fails loudly here instead of being shown as None.
		/// </summary>
		protected static ActionMessageType ToActionMessageType(
			QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.MessageType messageType) {

			if ( messageType == QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.MessageType.Error ) {
				return ActionMessageType.Error;
			} else if ( messageType == QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.MessageType.ErrorQuestion ) {
				return ActionMessageType.ErrorQuestion;
			} else if ( messageType == QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.MessageType.Info ) {
				return ActionMessageType.Info;
			} else if ( messageType == QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.MessageType.Question ) {
				return ActionMessageType.Question;
			} else if ( messageType == QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.MessageType.Warning ) {
				return ActionMessageType.Warning;
			} else if ( messageType == QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.MessageType.WarningQuestion ) {
				return ActionMessageType.WarningQuestion;
			}
			throw new MPException(String.Format(CultureStrings.UnknownCashDeskMessageType, messageType));
		}

		/// <summary>
		/// Converts by member name, ignoring case, so both enums must keep matching names; a status
		/// with no counterpart makes Enum.Parse throw ArgumentException.
		/// </summary>
		protected static SimpleReceiptItem.ReceiptItemTarifficationStatus ParseTarrificationStatus(Receipt.ReceiptItem.ReceiptItemTarifficationStatus status) {
			return (SimpleReceiptItem.ReceiptItemTarifficationStatus)Enum.Parse(typeof(SimpleReceiptItem.ReceiptItemTarifficationStatus), status.ToString(), true);
		}

		#endregion protected

		/// <summary>
		/// The Open overloads are left to subclasses; the cashier overloads let a receipt be opened
		/// for a cashier other than the one given to the constructor.
		/// </summary>
		public abstract bool Open();
		public abstract bool Open(bool useExternalBankTerminal);
		public abstract bool Open(int cashierID, string cashierName);
		public abstract bool Open(int cashierID, string cashierName, bool useExternalBankTerminal);

		protected abstract QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt Receipt { get; }
		protected abstract void SetReceiptToNull();

		private int sareaID;
		private int systemID;
		private int sessID;
		private int cashierID;
		private string cashierName;
		private int workdayID;
		private int cashProfileID;
		/// <summary>
		/// Starts empty so LastMessage is a string even before any domain message arrives.
		/// </summary>
		private string message = "";
		private SystemType systemType;
		private DomainCommon domainCommon;
		/// <summary>
		/// Set only by OnDomainMessageEvent and cleared by each operation before its domain call;
		/// reading it after the call tells whether that call raised a message.
		/// </summary>
		private bool domainMessageFlag;
		private ActionMessageType messageType;
		private DataHolder receiptDataHolder;
		/// <summary>
		/// Static, so one device manager is shared by every wrapper in the process; it is created
		/// by the first Init and recreated only after a failed setup leaves it null.
		/// </summary>
		private static QuaneRen.MP2003.CashDesk.CashDeskSys.DeviceManager deviceManager;
		/// <summary>
		/// Static like the device manager and created once, by the first Init, under the shared
		/// guard.
		/// </summary>
		private static PrintManager printManager;
	}
}
