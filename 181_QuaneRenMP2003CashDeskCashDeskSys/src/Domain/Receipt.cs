using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using QuaneRen.Devices.Printers;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Чек кассы: товары (по штрих-коду, коду статьи или упаковки, по цене уровня цен), скидки модуля
	/// скидок профиля, оплаты. Оплата на сумму чека и больше закрывает чек: он печатается на основном
	/// принтере, его строки пишутся в SALES (доп. данные - в SALESEXT) смены кассы (SESS), сдача
	/// остаётся в RestSum. Ошибки ввода сообщаются интерфейсу (IDomainCommon.ShowDomainMessage), чек
	/// при этом не меняется.
	/// </summary>
	public partial class Receipt : IReceiptPrint
	{
		/// <summary>
		/// Вид чека.
		/// </summary>
		public enum ReceiptType
		{
			Sale,
			Refund,
			Nulabel,
			/// <summary>Нефискальный чек (обёртки чека).</summary>
			NoFiscal,
			/// <summary>Внесение денег в кассу.</summary>
			In = 4,
			/// <summary>Возврат (имя кассы процессинга).</summary>
			Return = Refund,
			/// <summary>Текстовый документ (письмо).</summary>
			Letter = NoFiscal,
			SalesReceipt = Sale,
			RefundReceipt = Refund,
			// имена модулей скидок: возврат, аннулирование закрытого чека (в том числе части его строк)
			Back = Refund,
			ClosingStorno = Nulabel,
			PartialCancel = Nulabel,
			ReturnOfGoods = Refund,
			RevokedBackOfGoods = Nulabel
		}

		/// <summary>
		/// Строка чека.
		/// </summary>
		public partial class ReceiptItem
		{
			private readonly Receipt receipt;
			private readonly Article article;
			private readonly List<DiscValues> offers = new List<DiscValues>();
			private readonly List<string> extValuesOfLoyalty = new List<string>();
			private Quantity count;

			internal ReceiptItem(Receipt receipt, Article article, Quantity count)
			{
				this.receipt = receipt;
				this.article = article;
				this.count = count;
				Price = article.Price;
				MinPrice = article.MinPrice;
				ExtMinPrice = article.ExtMinPrice;
				BonusMinPrice = article.BonusMinPrice;
				OfferDescription = string.Empty;
				BonusDescription = string.Empty;
				DiscOfferOnlineCupon = DiscOnlineCupon = SalesOfferOnlineCupon = string.Empty;
				BonusOfferOnlineCupon = BonusOnlineCupon = string.Empty;
				BarcExtData = string.Empty;
			}

			public Receipt Receipt
			{
				get { return receipt; }
			}

			public Article GetArticle()
			{
				return article;
			}

			public Article.Package CurrentPackage
			{
				get { return article.Pack; }
			}

			public int ArticleCode
			{
				get { return article.ArtCode; }
			}

			public string ArticleName
			{
				get { return article.ArticleName; }
			}

			/// <summary>Краткое название товара (нет - полное).</summary>
			public string ShortArticleName
			{
				get { return string.IsNullOrEmpty(article.ShortName) ? article.ArticleName : article.ShortName; }
			}

			/// <summary>Номер строки в чеке (с 1, по порядку ввода).</summary>
			public int ItemId { get; internal set; }

			/// <summary>Услуга, а не товар: свойство упаковки KKMPrintType - предмет расчёта 4 (услуга).</summary>
			public bool IsService
			{
				get { return CurrentPackage != null && CurrentPackage.GetNumberProperty(SyncConst.NumProperty.PropertyKey.KKMPrintType) == 4; }
			}

			public Quantity Count
			{
				get { return count; }
				set { count = value; }
			}

			/// <summary>Цена единицы (уровня цен строки).</summary>
			public Money Price { get; private set; }

			public Money MinPrice { get; private set; }

			public Money ExtMinPrice { get; private set; }

			public Money BonusMinPrice { get; private set; }

			/// <summary>Уровень цен строки (скидка уровнем цен меняет его).</summary>
			public int PriceLevelId { get; private set; }

			/// <summary>Стоимость без скидок.</summary>
			public Money Cost
			{
				get { return Price * count; }
			}

			/// <summary>Акционная скидка строки.</summary>
			public Money OfferSum { get; set; }

			public string OfferDescription { get; set; }

			public int OfferId { get; set; }

			/// <summary>Доля скидки чека на строку.</summary>
			public Money ReceiptDiscountSum { get; set; }

			public Money BonusSum { get; set; }

			public Money ReceiptBonusSum { get; set; }

			public int BonusId { get; set; }

			public string BonusDescription { get; set; }

			public Money TotalDiscountSum
			{
				get { return OfferSum + ReceiptDiscountSum; }
			}

			/// <summary>Стоимость со скидками.</summary>
			public Money TotalCost
			{
				get { return Cost - TotalDiscountSum; }
			}

			public bool IsCancel { get; internal set; }

			/// <summary>Строка-добавка (модификатор): скидки на неё не считаются.</summary>
			public bool IsAddition { get; internal set; }

			/// <summary>Акции (строки DISC), которые действуют на товар.</summary>
			public List<DiscValues> Offers
			{
				get { return offers; }
			}

			public List<string> ExtValuesOfLoyalty
			{
				get { return extValuesOfLoyalty; }
			}

			public Quantity ArticleSetCount { get; set; }

			public Quantity BonusArticleSetCount { get; set; }

			public int GamesCount { get; set; }

			public string BarcExtData { get; set; }

			/// <summary>Штрихкод упаковки товара строки.</summary>
			public string BarCode
			{
				get { return CurrentPackage != null ? CurrentPackage.Barcode : null; }
			}

			public string DiscOfferOnlineCupon { get; set; }

			public string DiscOnlineCupon { get; set; }

			public string SalesOfferOnlineCupon { get; set; }

			public string BonusOfferOnlineCupon { get; set; }

			public string BonusOnlineCupon { get; set; }

			/// <summary>
			/// Цена уровня prcLevel; true - цена строки стала другой.
			/// </summary>
			public bool SetPriceLevel(int prcLevel)
			{
				if (prcLevel == PriceLevelId)
				{
					return false;
				}
				Money old = Price;
				if (!article.LoadPrice(DomainDb.Open(receipt.DomainCommon), prcLevel))
				{
					return false;
				}
				PriceLevelId = prcLevel;
				Price = article.Price;
				MinPrice = article.MinPrice;
				ExtMinPrice = article.ExtMinPrice;
				return old != Price;
			}

			/// <summary>Уровень цен чека.</summary>
			public void ResetPriceLevel()
			{
				if (PriceLevelId != receipt.PriceLevelId && article.LoadPrice(DomainDb.Open(receipt.DomainCommon), receipt.PriceLevelId))
				{
					Price = article.Price;
					MinPrice = article.MinPrice;
					ExtMinPrice = article.ExtMinPrice;
				}
				PriceLevelId = receipt.PriceLevelId;
			}

			internal void InitPriceLevel(int level)
			{
				PriceLevelId = level;
			}
		}

		/// <summary>
		/// Строка, введённая без справочника товаров (offline): код, упаковка, цена и количество, как их
		/// ввёл кассир.
		/// </summary>
		[Serializable]
		public partial class OfflineReceiptItem
		{
			public OfflineReceiptItem(int articleCode, int packId, Money price, Quantity selectedCount)
			{
				ArticleCode = articleCode;
				PackId = packId;
				Price = price;
				SelectedCount = selectedCount;
			}

			public int ArticleCode { get; private set; }

			public int PackId { get; private set; }

			public Money Price { get; private set; }

			public Quantity SelectedCount { get; set; }

			public Money TotalCost
			{
				get { return Price * SelectedCount; }
			}
		}

		[NonSerialized]
		private IDomainCommon domainCommon;
		private readonly ReceiptType receiptType;
		private readonly int slot;
		private readonly SystemType systemType;
		private readonly List<ReceiptItem> receiptItems = new List<ReceiptItem>();
		private readonly List<PaymentData> payments = new List<PaymentData>();
		private readonly Dictionary<Guid, object> receiptTmpEnvironment = new Dictionary<Guid, object>();
		private readonly Dictionary<Guid, object> receiptEnvironment = new Dictionary<Guid, object>();
		private readonly Dictionary<SalesExtKeys, string> salesExtData = new Dictionary<SalesExtKeys, string>();
		private readonly List<string> coupons = new List<string>();
		private readonly List<string> bankTerminalClientSlips = new List<string>();
		private Money restSum;
		private bool isClosed;
		private bool isCanceled;

		public Receipt(IDomainCommon domainCommon, ReceiptType receiptType, int slot)
			: this(domainCommon, receiptType, slot, false, SystemType.CashDesk)
		{
		}

		/// <summary>
		/// Чек в слоте slot; isTemporary - чек, который не становится текущим в слотах кассы.
		/// </summary>
		public Receipt(IDomainCommon domainCommon, ReceiptType receiptType, int slot, bool isTemporary, SystemType systemType)
		{
			this.domainCommon = domainCommon;
			this.receiptType = receiptType;
			this.slot = slot;
			this.systemType = systemType;
			PriceLevelId = 1;
			CurrentPaymentType = CashDeskPaymentType.Cash;
			TmpOnlineCupon = string.Empty;
			DiscountDateTime = DateTime.Now;
			SystemNumber = NextSystemNumber();
			ReceiptBarcode = string.Format("{0:D4}{1:D4}{2:D6}", CurrentCashProfile.SareaId, CurrentCashProfile.CashDeskId, SystemNumber);
			if (!isTemporary)
			{
				CashDeskDomainService.GetUniqueInstance().Slots.SetReceipt(slot, this);
			}
		}

		#region Свойства

		public IDomainCommon DomainCommon
		{
			get { return domainCommon; }
		}

		public ReceiptType Type
		{
			get { return receiptType; }
		}

		public int Slot
		{
			get { return slot; }
		}

		public SystemType SystemType
		{
			get { return systemType; }
		}

		public CashProfile CurrentCashProfile
		{
			get { return domainCommon != null && domainCommon.CurrentCashProfile != null ? domainCommon.CurrentCashProfile : CashProfile.GetUniqueInstance(); }
		}

		public int CurrentCashDeskId
		{
			get { return CurrentCashProfile.CashDeskId; }
		}

		/// <summary>Номер чека кассы (SALESNUM).</summary>
		public int SystemNumber { get; private set; }

		public string ReceiptBarcode { get; private set; }

		/// <summary>Уровень цен чека.</summary>
		public int PriceLevelId { get; set; }

		/// <summary>Время, по которому проверяются даты и время скидок.</summary>
		public DateTime DiscountDateTime { get; set; }

		public ReceiptItem[] ReceiptItems
		{
			get { return receiptItems.ToArray(); }
		}

		public ReceiptItem[] ReceiptItemsWithoutCancel
		{
			get { return receiptItems.FindAll(delegate(ReceiptItem i) { return !i.IsCancel; }).ToArray(); }
		}

		public ReceiptItem CurrentReceiptItem { get; set; }

		/// <summary>Скидка чека (по карте клиента); null - нет.</summary>
		public DiscValues ReceiptDiscount { get; set; }

		public bool ReceiptDiscountActive { get; set; }

		public bool ReceiptBonusActive { get; set; }

		/// <summary>Данные модуля скидок на время одного расчёта.</summary>
		public Dictionary<Guid, object> ReceiptTmpEnvironment
		{
			get { return receiptTmpEnvironment; }
		}

		/// <summary>Данные модулей на время жизни чека.</summary>
		public Dictionary<Guid, object> ReceiptEnvironment
		{
			get { return receiptEnvironment; }
		}

		/// <summary>Дополнительные данные продажи (пишутся в SALESEXT).</summary>
		public Dictionary<SalesExtKeys, string> SalesExtData
		{
			get { return salesExtData; }
		}

		public string TmpOnlineCupon { get; set; }

		/// <summary>Чек печатается ссылкой (QR) на него: фискальный принтер ПКС выводит ссылку покупателю.</summary>
		public bool IsPrintToQrLink { get; set; }

		/// <summary>Электронная почта покупателя, на которую ПКС отправляет чек (пусто - не отправлять).</summary>
		public string ClientEmail { get; set; }

		/// <summary>Оплата идёт (окно оплаты открыто).</summary>
		public bool IsPaymentMode { get; set; }

		/// <summary>Чек напечатан на основном принтере.</summary>
		public bool IsPrinted { get; private set; }

		public bool IsOpen
		{
			get { return !isClosed && !isCanceled; }
		}

		public bool IsClosed
		{
			get { return isClosed; }
		}

		public bool IsCanceled
		{
			get { return isCanceled; }
		}

		public PaymentData[] Payments
		{
			get { return payments.ToArray(); }
		}

		public CashDeskPaymentType CurrentPaymentType { get; set; }

		/// <summary>Сумма чека со скидками.</summary>
		public Money ReceiptSum
		{
			get
			{
				Money sum = new Money(0);
				foreach (ReceiptItem item in receiptItems)
				{
					if (!item.IsCancel)
					{
						sum += item.TotalCost;
					}
				}
				foreach (OfflineReceiptItem item in SelectedRefundItems)
				{
					sum += item.TotalCost;
				}
				return sum;
			}
		}

		public Money ReceiptSumWithoutDiscount
		{
			get
			{
				Money sum = new Money(0);
				foreach (ReceiptItem item in receiptItems)
				{
					if (!item.IsCancel)
					{
						sum += item.Cost;
					}
				}
				return sum;
			}
		}

		/// <summary>Скидка чека: сумма скидок живых строк.</summary>
		public Money TotalDiscount
		{
			get
			{
				Money sum = new Money(0);
				foreach (ReceiptItem item in receiptItems)
				{
					if (!item.IsCancel)
					{
						sum += item.TotalDiscountSum;
					}
				}
				return sum;
			}
		}

		/// <summary>Слипы банковского терминала для покупателя за оплаты чека (отмена оплаты их снимает).</summary>
		public List<string> BankTerminalClientSlips
		{
			get { return bankTerminalClientSlips; }
		}

		/// <summary>Кассир чека - вошедший кассир (никто не вошёл - пустая строка).</summary>
		public string CashierName
		{
			get
			{
				if (domainCommon != null)
				{
					return domainCommon.CurrentCashierName ?? string.Empty;
				}
				Cashier cashier = CashDeskDomainService.GetUniqueInstance().CurrentCashier;
				return cashier != null ? cashier.CashierName : string.Empty;
			}
		}

		public Money PaymentSum
		{
			get
			{
				Money sum = new Money(0);
				foreach (PaymentData p in payments)
				{
					sum += p.Summa;
				}
				return sum;
			}
		}

		/// <summary>
		/// Открытый чек - сколько осталось оплатить; закрытый - сдача.
		/// </summary>
		public Money RestSum
		{
			get
			{
				if (isClosed)
				{
					return restSum;
				}
				Money rest = ReceiptSum - PaymentSum;
				return rest < new Money(0) ? new Money(0) : rest;
			}
		}

		/// <summary>Чек ждёт оплаты (строки чека или выбранные строки возврата).</summary>
		public bool NeedPayment
		{
			get { return IsOpen && (receiptItems.Count > 0 || SelectedRefundItems.Length > 0) && PaymentSum < ReceiptSum; }
		}

		/// <summary>Номер чека, который дал принтер при печати.</summary>
		public string FiscalNumber { get; private set; }

		public SessionInfo Session { get; private set; }

		#endregion

		#region Модуль скидок

		private IDiscount DiscountLib
		{
			get
			{
				IDiscount lib = domainCommon != null ? domainCommon.DiscountLib : null;
				return lib ?? CashDeskDomainService.GetUniqueInstance().DiscountLib;
			}
		}

		/// <summary>Пересчёт скидок чека модулем скидок.</summary>
		public void Recalc()
		{
			IDiscount lib = DiscountLib;
			if (lib == null)
			{
				return;
			}
			lib.CalcDiscount(this, IsPaymentMode);
			lib.CalcBonus(this);
		}

		/// <summary>Открывает чек заново (после закрытия окна оплаты).</summary>
		public void Open()
		{
			IsPaymentMode = false;
		}

		public bool ContainsCoupon(string offerCode)
		{
			return coupons.Contains(offerCode);
		}

		public void AddCoupon(string offerCode)
		{
			if (!coupons.Contains(offerCode))
			{
				coupons.Add(offerCode);
			}
		}

		public void ResetArticleSetCount()
		{
			foreach (ReceiptItem item in receiptItems)
			{
				item.ArticleSetCount = new Quantity(0, item.Count.Type);
			}
		}

		public void ResetBonusArticleSetCount()
		{
			foreach (ReceiptItem item in receiptItems)
			{
				item.BonusArticleSetCount = new Quantity(0, item.Count.Type);
			}
		}

		/// <summary>Количество товара строки receiptItem в живых строках чека (строка, ещё не добавленная в чек, не входит).</summary>
		public Quantity GetReceiptItemsCount(ReceiptItem receiptItem)
		{
			Quantity result = new Quantity(0, receiptItem.Count.Type);
			foreach (ReceiptItem item in receiptItems)
			{
				if (!item.IsCancel && item.ArticleCode == receiptItem.ArticleCode)
				{
					result += item.Count;
				}
			}
			return result;
		}

		/// <summary>Количество товара с кодом artCode в живых строках.</summary>
		public Quantity GetReceiptItemsArtCodeCount(int artCode)
		{
			return Count(delegate(ReceiptItem i) { return i.ArticleCode == artCode; });
		}

		/// <summary>Количество товаров группы grpCode в живых строках.</summary>
		public Quantity GetReceiptItemsArtGrpCodeCount(int grpCode)
		{
			return Count(delegate(ReceiptItem i) { return i.GetArticle().ContainsGroup(grpCode); });
		}

		/// <summary>Количество товаров со значением лояльности из extValues в живых строках.</summary>
		public Quantity GetReceiptItemsLoyExtValueCount(IEnumerable<string> extValues)
		{
			List<string> values = new List<string>(extValues);
			return Count(delegate(ReceiptItem i)
			{
				foreach (string v in i.ExtValuesOfLoyalty)
				{
					if (values.Contains(v))
					{
						return true;
					}
				}
				return false;
			});
		}

		/// <summary>Стоимость товара строки receiptItem в живых строках чека (строка, ещё не добавленная в чек, не входит).</summary>
		public Money GetReceiptItemsCost(ReceiptItem receiptItem)
		{
			Money result = new Money(0);
			foreach (ReceiptItem item in receiptItems)
			{
				if (!item.IsCancel && item.ArticleCode == receiptItem.ArticleCode)
				{
					result += item.Cost;
				}
			}
			return result;
		}

		private Quantity Count(Predicate<ReceiptItem> match)
		{
			Quantity result = new Quantity(0, Quantity.QuantityTypes.Piece);
			bool first = true;
			foreach (ReceiptItem item in receiptItems)
			{
				if (!item.IsCancel && match(item))
				{
					result = first ? item.Count : result + item.Count;
					first = false;
				}
			}
			return result;
		}

		#endregion

		#region Товары

		public bool AddReceiptItem(string code)
		{
			return AddReceiptItem(code, null, null, false, true);
		}

		/// <summary>
		/// Добавляет товар по коду (штрих-код, код статьи или упаковки) количеством 1. Неизвестный код,
		/// товар без цены, запрет продажи модулем скидок - сообщение об ошибке и false, чек не меняется.
		/// </summary>
		public bool AddReceiptItem(string code, CashProfile.Device device, ArticleInputType? inputType, bool isModificator, bool showMessage)
		{
			return AddItem(code, device, inputType, isModificator, showMessage, 1m);
		}

		/// <summary>
		/// Строка товара сразу с количеством quantity (дробное - вес): клиенты событий получают её количество и сумму.
		/// </summary>
		private bool AddItem(string code, CashProfile.Device device, ArticleInputType? inputType, bool isModificator, bool showMessage, decimal quantity)
		{
			if (!IsOpen)
			{
				return Error(CashDeskStings.GetString(CashDeskStings.ReceiptIsClosed), showMessage);
			}
			Article article;
			try
			{
				article = new Article(code, PriceLevelId, domainCommon);
			}
			catch (MPDomainException ex)
			{
				return Error(ex.Message, showMessage);
			}
			if (!article.HasPrice)
			{
				return Error(string.Format(CashDeskStings.GetString(CashDeskStings.ArticleHasNoPrice), article.ArticleName), showMessage);
			}
			ReceiptItem item = new ReceiptItem(this, article, quantity == 1m ? new Quantity(1, Quantity.QuantityTypes.Piece)
				: new Quantity(quantity, decimal.Truncate(quantity) != quantity ? Quantity.QuantityTypes.Weight : Quantity.QuantityTypes.Piece));
			item.InitPriceLevel(PriceLevelId);
			item.IsAddition = isModificator;
			if (!string.IsNullOrEmpty(article.Pack.Barcode))
			{
				item.BarcExtData = article.Pack.Barcode;
			}
			LoadOffers(item);

			IDiscount lib;
			try
			{
				lib = DiscountLib;
			}
			catch (MPDomainException ex)
			{
				// модуль скидок профиля не найден: товар не продаётся без его проверки
				return Error(ex.Message, showMessage);
			}
			if (lib != null)
			{
				CanSaleResult canSale = lib.IsCanSale(this, item);
				if (canSale != null && !canSale.Result)
				{
					return Error(string.Format(CashDeskStings.GetString(CashDeskStings.SaleNotAllowed), article.ArticleName, canSale.SalePolicyName), showMessage);
				}
			}
			if (!InitOnlineArticle(item, showMessage))
			{
				return false;
			}
			item.ItemId = receiptItems.Count + 1;
			receiptItems.Add(item);
			CurrentReceiptItem = item;
			Recalc();

			Hashtable parameters = new Hashtable();
			parameters.Add(CashDeskEventInfo.Receipt, this);
			parameters.Add(CashDeskEventInfo.ReceiptItem, item);
			parameters.Add(CashDeskEventInfo.Article, article);
			if (device != null)
			{
				parameters.Add(CashDeskEventInfo.Device, device);
			}
			EventCenter.SendEvent(CashDeskEvents.APP_NewArticle, parameters);
			EventCenter.SendEvent(CashDeskEvents.ArticleCallWithPrice, parameters);
			return true;
		}

		/// <summary>
		/// Акция товара - строка DISC, которую называет его OFFERID.
		/// </summary>
		private void LoadOffers(ReceiptItem item)
		{
			int? offerId = item.GetArticle().OfferId;
			if (!offerId.HasValue)
			{
				return;
			}
			DataRow disc = DomainDb.First(DomainDb.Open(domainCommon), "SELECT * FROM DISC WHERE DISCID = :ID AND DELFLAG = 0", "DISC", "DISCID", offerId.Value);
			if (disc != null)
			{
				item.Offers.Add(CreateDiscValues(disc));
			}
		}

		/// <summary>
		/// Правило скидки из строки DISC.
		/// </summary>
		public static DiscValues CreateDiscValues(DataRow disc)
		{
			return new DiscValues(Convert.ToInt32(disc[SyncConst.Disc.DiscID]),
				Convert.ToString(disc[SyncConst.Disc.DiscName]),
				Convert.ToString(disc[SyncConst.Disc.DiscVal]),
				Convert.ToString(disc[SyncConst.Disc.DiscCond]),
				Convert.ToString(disc[SyncConst.Disc.DiscTime]),
				Convert.ToString(disc[SyncConst.Disc.DiscDate]),
				DomainDb.Int(disc[SyncConst.Disc.DiscManualInp]) != 0);
		}

		/// <summary>
		/// Сторно строки.
		/// </summary>
		public void CancelReceiptItem(ReceiptItem item)
		{
			if (IsOpen && receiptItems.Contains(item) && CancelOnlineTransactions(item))
			{
				item.IsCancel = true;
				Recalc();
			}
		}

		#endregion

		#region Оплата, закрытие, отмена

		/// <summary>
		/// Оплата суммой sum текущим видом оплаты. Оплаченный полностью чек закрывается (печать, запись
		/// продажи), сдача остаётся в RestSum. Ошибка - сообщение и false.
		/// </summary>
		public bool Payment(Money sum, object binInfo, object paymentParameters, Hashtable extData)
		{
			if (!IsOpen)
			{
				return Error(CashDeskStings.GetString(CashDeskStings.ReceiptIsClosed), true);
			}
			if (ReceiptItemsWithoutCancel.Length == 0 && SelectedRefundItems.Length == 0)
			{
				return Error(CashDeskStings.GetString(CashDeskStings.ReceiptIsEmpty), true);
			}
			if (!StartPayment())
			{
				return false;
			}
			PaymentData payment = new PaymentData(CurrentPaymentType, sum);
			// данные операции терминала (ACode, RCode, номер карты) остаются у оплаты
			payment.CardPaymentParameters = paymentParameters as CardPaymentParameters ?? (CardPaymentParameters)(paymentParameters as QuaneRen.Devices.BankTerminals.PaymentParameters);
			payments.Add(payment);
			if (PaymentSum < ReceiptSum)
			{
				return true;
			}
			try
			{
				Close();
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				if (isClosed)
				{
					// чек уже записан в SALES и закрыт: оплата остаётся, кассир видит и это, и ошибку шага после записи
					Error(CashDeskStings.GetString(CashDeskStings.ReceiptIsClosed) + " " + ex.Message, true);
					return true;
				}
				// чек не закрыт: оплата снимается, чек ждёт её снова
				payments.RemoveAt(payments.Count - 1);
				return Error(ex.Message, true);
			}
			return true;
		}

		/// <summary>
		/// Режим оплаты до первой оплаты (и до операции терминала): смена открыта, скидки рассчитаны модулем скидок в
		/// режиме оплаты (070 регистрирует покупку, по ней платят бонусами). Ошибка смены - сообщение и false.
		/// </summary>
		private bool StartPayment()
		{
			if (!IsPaymentMode)
			{
				// смена открыта до первой оплаты: ею пользуются оплаты (сертификаты 052)
				if (!OpenSession())
				{
					return false;
				}
				IsPaymentMode = true;
				Recalc();
				Hashtable start = new Hashtable();
				start.Add(CashDeskEventInfo.Receipt, this);
				EventCenter.SendEvent(CashDeskEvents.StartPaymentWindow, start);
			}
			return true;
		}

		/// <summary>Смена кассы открыта (или открывается) для оплат чека; ошибка - сообщение и false.</summary>
		private bool OpenSession()
		{
			try
			{
				Session = SessionInfo.OpenOrCreate(DomainDb.Open(domainCommon), CurrentCashProfile, domainCommon != null ? domainCommon.CurrentCashierId : 0);
				CashDeskDomainService.GetUniqueInstance().SetSession(Session);
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				return Error(ex.Message, true);
			}
			return true;
		}

		private void Close()
		{
			CashProfile profile = CurrentCashProfile;
			IMPDataBase db = DomainDb.Open(domainCommon);
			int cashierId = domainCommon != null ? domainCommon.CurrentCashierId : 0;
			Session = SessionInfo.OpenOrCreate(db, profile, cashierId);
			CashDeskDomainService.GetUniqueInstance().SetSession(Session);
			RunOnlineTransactions();

			IDiscount lib = DiscountLib;
			if (lib != null)
			{
				lib.ReceiptPrinting(this);
			}
			Hashtable parameters = new Hashtable();
			parameters.Add(CashDeskEventInfo.Receipt, this);
			EventCenter.SendEvent(CashDeskEvents.PrintReceipt, parameters);
			PrintReceipt();
			IsPrinted = true;

			DateTime closeTime = DateTime.Now;
			salesExtData[SalesExtKeys.SalesTime] = Const.DateTimeToString(closeTime);
			if (!string.IsNullOrEmpty(FiscalNumber))
			{
				salesExtData[SalesExtKeys.FiscalNumber] = FiscalNumber;
			}
			Write(db, profile, cashierId, closeTime);

			restSum = PaymentSum - ReceiptSum;
			isClosed = true;
			IsPaymentMode = false;
			// чек записан: отказ модуля скидок при закрытии не оставляет его в слоте и без события записи
			try
			{
				if (lib != null)
				{
					lib.ReceiptClosing(this);
				}
			}
			finally
			{
				CashDeskDomainService.GetUniqueInstance().Slots.RemoveReceipt(this);
				EventCenter.SendEvent(CashDeskEvents.APP_ReceiptCommited, parameters);
			}
		}

		/// <summary>
		/// Печать на основном принтере.
		/// </summary>
		private void Print()
		{
			DeviceManager devices = domainCommon != null && domainCommon.DeviceManager != null ? domainCommon.DeviceManager : DeviceManager.GetUniqueInstance();
			IFiscalPrinter printer = devices.PrintManager.PrimaryPrinter;
			printer.BeginReceipt(receiptType == ReceiptType.Refund ? QuaneRen.Devices.Printers.ReceiptType.Refund : QuaneRen.Devices.Printers.ReceiptType.Sale,
				CurrentCashDeskId, SystemNumber, string.Empty, string.Empty, ReceiptBarcode);
			int number = 0;
			foreach (ReceiptItem item in receiptItems)
			{
				number++;
				PrinterReceiptItem printed = new PrinterReceiptItem();
				printed.Id = number;
				printed.ArtNum = number;
				printed.ArtCode = item.ArticleCode;
				printed.ArtName = item.ArticleName;
				printed.UnitPrice = item.Price;
				printed.Count = item.Count;
				printed.Cost = item.Cost;
				printed.OfferName = item.OfferDescription;
				printed.Discount = item.OfferSum;
				printed.RecDiscount = item.ReceiptDiscountSum;
				printed.Cancelled = item.IsCancel;
				printed.BarCode = item.BarcExtData;
				printed.PackName = item.CurrentPackage.PackName;
				// вид позиции - по товару: с GTIN упаковки - по коду EAN, иначе по коду товара
				printed.Gtin = item.CurrentPackage.GetStringProperty((SyncConst.StrProperty.PropertyKey)Article.Package.GtinKey);
				printed.ItemType = string.IsNullOrEmpty(printed.Gtin) ? ReceiptItemType.Article : ReceiptItemType.EANCode;
				printer.PrintReceiptItem(printed);
			}
			// оплаты по видам (наличные без сдачи, карта, бонусы, сертификаты): их считают счётчики регистратора
			PrinterPayment payment = PrinterPaymentForPrimary;
			string recNumber;
			string fiscal = printer.EndReceipt(ReceiptSum, payment, out recNumber);
			FiscalNumber = string.IsNullOrEmpty(recNumber) ? fiscal : recNumber;
		}

		/// <summary>
		/// Строки чека в SALES и его доп. данные в SALESEXT, одной транзакцией.
		/// </summary>
		private void Write(IMPDataBase db, CashProfile profile, int cashierId, DateTime closeTime)
		{
			// валюта - до транзакции: ошибка её чтения не должна прервать транзакцию записи
			int currencyId = CashDeskDomainService.GetUniqueInstance().BaseCurrencyId;
			db.BeginTransaction();
			bool commit = false;
			try
			{
				int tag = 0;
				foreach (ReceiptItem item in receiptItems)
				{
					tag++;
					QueryParamCollection qp = Keys(profile);
					// строка товара: SALESTAG 0, её номер в чеке - SALESPOS (так их читают отчёты 099)
					qp.Add(new QueryParam("SALES", "SALESTAG", "TAG", 0));
					qp.Add(new QueryParam("SALES", "SALESPOS", "POS", tag));
					qp.Add(new QueryParam("SALES", "SALESCODE", "CODE", item.ArticleCode));
					qp.Add(new QueryParam("SALES", "PACKID", "PACK", item.CurrentPackage.PackId));
					qp.Add(new QueryParam("SALES", "SALESCOUNT", "CNT", item.Count.Type == Quantity.QuantityTypes.Piece ? item.Count.Amount : item.Count.Amount / 1000m));
					// суммы в копейках (099, 004, 005 делят их на 100)
					qp.Add(new QueryParam("SALES", "SALESPRICE", "PRICE", item.Price.DecimalAmount));
					qp.Add(new QueryParam("SALES", "SALESSUM", "SUMMA", item.TotalCost.DecimalAmount));
					qp.Add(new QueryParam("SALES", "SALESDISC", "DISC", item.TotalDiscountSum.DecimalAmount));
					qp.Add(new QueryParam("SALES", "SALESTIME", "TIME", Const.DateTimeToString(closeTime)));
					qp.Add(new QueryParam("SALES", "SALESCANC", "CANC", item.IsCancel ? 1 : 0));
					qp.Add(new QueryParam("SALES", "SALESREFUND", "REFUND", receiptType == ReceiptType.Refund ? 1 : 0));
					qp.Add(new QueryParam("SALES", "CASHIERID", "CASHIER", cashierId));
					qp.Add(new QueryParam("SALES", "SALESBARC", "BARC", item.BarCode ?? string.Empty));
					// количество уже в штуках или кг: делить его не на что
					qp.Add(new QueryParam("SALES", "PACKCOUNT", "PACKCNT", 1));
					qp.Add(new QueryParam("SALES", "SALESTYPE", "STYPE", (int)item.Count.Type));
					qp.Add(new QueryParam("SALES", "FRECNUM", "FREC", string.IsNullOrEmpty(FiscalNumber) ? "0" : FiscalNumber));
					qp.Add(new QueryParam("SALES", "SRECNUM", "SREC", SystemNumber));
					db.ExecuteNonQuery(new PrepQuery("INSERT INTO SALES (SAREAID, SYSTEMID, SESSID, SALESNUM, SALESTAG, SALESPOS, SALESCODE, PACKID, SALESCOUNT, "
						+ "SALESPRICE, SALESSUM, SALESDISC, SALESTIME, SALESCANC, SALESREFUND, CASHIERID, SALESBARC, PACKCOUNT, SALESTYPE, FRECNUM, SRECNUM) "
						+ "VALUES (:SAREA, :SYS, :SESS, :NUM, :TAG, :POS, :CODE, "
						+ ":PACK, :CNT, :PRICE, :SUMMA, :DISC, :TIME, :CANC, :REFUND, :CASHIER, :BARC, :PACKCNT, :STYPE, :FREC, :SREC)", qp));
				}
				// отдел чека - SALESEXT 37 (одна запись на чек: отдел первой строки, у товара которой он есть)
				ReceiptItem deptItem = receiptItems.Find(delegate(ReceiptItem i) { return i.GetArticle().SDeptId.HasValue; });
				if (deptItem != null)
				{
					WriteExt(db, profile, 37, deptItem.GetArticle().SDeptId.Value.ToString(CultureInfo.InvariantCulture));
				}
				WriteRefundItems(db, profile, cashierId, closeTime, ref tag);
				WritePayments(db, profile, cashierId, closeTime, currencyId);
				foreach (KeyValuePair<SalesExtKeys, string> ext in salesExtData)
				{
					WriteExt(db, profile, (int)ext.Key, ext.Value);
				}
				commit = true;
			}
			finally
			{
				db.EndTransaction(commit);
			}
		}

		/// <summary>
		/// Оплаты чека - строки SALESTAG 1 (вид оплаты в SALESTYPE, сдача вычтена из наличных), сам чек - строка
		/// SALESTAG 2 (сумма, скидка), как их читают отчёты 099/004/005 и 164; оплата в одной валюте - SALESEXT 40
		/// ("валюта:курс:оплата:сдача", отчёт по валютам 099).
		/// </summary>
		private void WritePayments(IMPDataBase db, CashProfile profile, int cashierId, DateTime closeTime, int currencyId)
		{
			// сдача выдаётся наличными: она вычитается из наличных оплат, начиная с последней
			Money change = PaymentSum > ReceiptSum ? PaymentSum - ReceiptSum : new Money(0);
			Money[] sums = new Money[payments.Count];
			for (int i = payments.Count - 1; i >= 0; i--)
			{
				sums[i] = payments[i].Summa;
				if (SalesPaymentType(payments[i].PaymentType) == SalesPaymentType(CashDeskPaymentType.Cash) && change.DecimalAmount > 0)
				{
					Money part = change > sums[i] ? sums[i] : change;
					sums[i] = sums[i] - part;
					change = change - part;
				}
			}
			int pos = 0;
			int salesType = -1;
			foreach (PaymentData payment in payments)
			{
				int type = SalesPaymentType(payment.PaymentType);
				Money sum = sums[pos];
				pos++;
				salesType = salesType == -1 || salesType == type ? type : -2;
				// оплата картой: номер карты - в SALESBARC её строки; оплата со счёта процессингового центра (053: id его
				// документа счёта без кода авторизации) - id документа, по которому сервис возвратов сервера данных находит
				// чеки счёта; у других терминалов (046, 070) Guid операции идёт с кодом авторизации, у них - номер карты
				string barc = payment.CardPaymentParameters != null ? payment.CardPaymentParameters.CardNumber ?? string.Empty : string.Empty;
				Guid accountDoc;
				if (payment.CardPaymentParameters != null && Guid.TryParse(payment.CardPaymentParameters.TransactionInfo, out accountDoc)
					&& string.IsNullOrEmpty(((QuaneRen.Devices.BankTerminals.PaymentParameters)payment.CardPaymentParameters).ACode))
					barc = accountDoc.ToString();
				WriteTotalRow(db, profile, cashierId, closeTime, 1, pos, sum, new Money(0), type, barc);
			}
			WriteTotalRow(db, profile, cashierId, closeTime, 2, 0, ReceiptSum, TotalDiscount, 0, string.Empty);
			if (salesType >= 0)
			{
				Money paid = PaymentSum;
				Money given = PaymentSum - ReceiptSum;
				WriteExt(db, profile, 40, string.Format(CultureInfo.InvariantCulture, "{0}:1:{1:0.00}:{2:0.00}",
					currencyId, paid.DecimalAmount / 100, given.DecimalAmount / 100));
			}
		}

		private void WriteTotalRow(IMPDataBase db, CashProfile profile, int cashierId, DateTime closeTime, int salesTag, int pos, Money sum, Money discount, int salesType, string barcode)
		{
			QueryParamCollection qp = Keys(profile);
			qp.Add(new QueryParam("SALES", "SALESTAG", "TAG", salesTag));
			qp.Add(new QueryParam("SALES", "SALESPOS", "POS", pos));
			qp.Add(new QueryParam("SALES", "SALESSUM", "SUMMA", sum.DecimalAmount));
			qp.Add(new QueryParam("SALES", "SALESDISC", "DISC", discount.DecimalAmount));
			qp.Add(new QueryParam("SALES", "SALESTIME", "TIME", Const.DateTimeToString(closeTime)));
			qp.Add(new QueryParam("SALES", "SALESREFUND", "REFUND", receiptType == ReceiptType.Refund ? 1 : 0));
			qp.Add(new QueryParam("SALES", "CASHIERID", "CASHIER", cashierId));
			qp.Add(new QueryParam("SALES", "SALESTYPE", "STYPE", salesType));
			qp.Add(new QueryParam("SALES", "SALESBARC", "BARC", barcode));
			qp.Add(new QueryParam("SALES", "FRECNUM", "FREC", string.IsNullOrEmpty(FiscalNumber) ? "0" : FiscalNumber));
			qp.Add(new QueryParam("SALES", "SRECNUM", "SREC", SystemNumber));
			db.ExecuteNonQuery(new PrepQuery("INSERT INTO SALES (SAREAID, SYSTEMID, SESSID, SALESNUM, SALESTAG, SALESPOS, SALESCODE, PACKID, SALESCOUNT, "
				+ "SALESPRICE, SALESSUM, SALESDISC, SALESTIME, SALESCANC, SALESREFUND, CASHIERID, SALESBARC, PACKCOUNT, SALESTYPE, FRECNUM, SRECNUM) "
				+ "VALUES (:SAREA, :SYS, :SESS, :NUM, :TAG, :POS, 0, 0, 0, 0, :SUMMA, :DISC, :TIME, 0, :REFUND, :CASHIER, :BARC, 1, :STYPE, :FREC, :SREC)", qp));
		}

		private void WriteExt(IMPDataBase db, CashProfile profile, int key, string value)
		{
			QueryParamCollection qp = Keys(profile);
			qp.Add(new QueryParam("SALESEXT", "SALESEXTKEY", "EXTKEY", key));
			qp.Add(new QueryParam("SALESEXT", "SALESEXTVALUE", "EXTVAL", value));
			db.ExecuteNonQuery(new PrepQuery("INSERT INTO SALESEXT (SAREAID, SYSTEMID, SESSID, SALESNUM, SALESEXTKEY, SALESEXTVALUE) "
				+ "VALUES (:SAREA, :SYS, :SESS, :NUM, :EXTKEY, :EXTVAL)", qp));
		}

		/// <summary>
		/// Вид оплаты строки SALESTAG 1 (SALESTYPE), как его читают отчёты программных касс 064/065 через 099:
		/// 1 наличные, 2 безналичная (банковская карта), 3 кредит, 6 сертификат, 7 бонусы, 8 прочие.
		/// </summary>
		internal static int SalesPaymentType(CashDeskPaymentType paymentType)
		{
			switch (paymentType)
			{
				case CashDeskPaymentType.Cash:
				case CashDeskPaymentType.CASH:
				case CashDeskPaymentType.CashPayment:
				case CashDeskPaymentType.PAY_BY_CASH:
				case CashDeskPaymentType.Money:
					return 1;
				case CashDeskPaymentType.Card:
				case CashDeskPaymentType.CARD:
				case CashDeskPaymentType.CreditCard:
				case CashDeskPaymentType.ElectronPayment:
				case CashDeskPaymentType.POSTerminalElectron:
					return 2;
				case CashDeskPaymentType.Credit:
					return 3;
				case CashDeskPaymentType.Certificate:
				case CashDeskPaymentType.GiftCertificate:
					return 6;
				case CashDeskPaymentType.Bonus:
				case CashDeskPaymentType.BONUSCARD:
					return 7;
				default:
					return 8;
			}
		}

		private QueryParamCollection Keys(CashProfile profile)
		{
			QueryParamCollection qp = new QueryParamCollection();
			qp.Add(new QueryParam("SALES", "SAREAID", "SAREA", profile.SareaId));
			qp.Add(new QueryParam("SALES", "SYSTEMID", "SYS", profile.CashDeskId));
			qp.Add(new QueryParam("SALES", "SESSID", "SESS", Session.SessionId));
			qp.Add(new QueryParam("SALES", "SALESNUM", "NUM", SystemNumber));
			return qp;
		}

		private static readonly object numberSync = new object();
		private static int lastSystemNumber;

		/// <summary>
		/// Следующий номер чека кассы (по SALES, счётчику CASHREQ и чекам, уже открытым программой).
		/// </summary>
		private int NextSystemNumber()
		{
			IMPDataBase db;
			try
			{
				db = DomainDb.Open(domainCommon);
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				return 1;
			}
			if (db == null)
			{
				return 1;
			}
			QueryParamCollection qp = new QueryParamCollection();
			qp.Add(new QueryParam("SALES", "SAREAID", "SAREA", CurrentCashProfile.SareaId));
			qp.Add(new QueryParam("SALES", "SYSTEMID", "SYS", CurrentCashProfile.CashDeskId));
			DataTable max = db.GetDir(new PrepQuery("SELECT MAX(SALESNUM) AS NUM FROM SALES WHERE SAREAID = :SAREA AND SYSTEMID = :SYS", qp), false);
			// счётчик номеров чеков CASHREQ (REQKEY 1 - CashReqKey.Receipt): и документы кассы процессинга (270) вне SALES
			qp.Add(new QueryParam("CASHREQ", "REQKEY", "KEY", 1));
			DataTable req = db.GetDir(new PrepQuery("SELECT MAX(REQVALUE) AS NUM FROM CASHREQ WHERE SAREAID = :SAREA AND SYSTEMID = :SYS AND REQKEY = :KEY", qp), false);
			// чеки, открытые одновременно (в разных слотах), получают разные номера
			lock (numberSync)
			{
				lastSystemNumber = Math.Max(Math.Max(lastSystemNumber, DomainDb.Int(max.Rows[0]["NUM"])), DomainDb.Int(req.Rows[0]["NUM"])) + 1;
				return lastSystemNumber;
			}
		}

		/// <summary>
		/// Отмена чека: ничего не печатается и не пишется. false - чек уже не открыт.
		/// </summary>
		public bool CancelReceipt()
		{
			if (!IsOpen || !CancelOnlineTransactions(receiptItems.ToArray()))
			{
				return false;
			}
			isCanceled = true;
			IsPaymentMode = false;
			payments.Clear();
			IDiscount lib = DiscountLib;
			if (lib != null)
			{
				lib.ReceiptCanceled(this);
			}
			CashDeskDomainService.GetUniqueInstance().Slots.RemoveReceipt(this);
			Hashtable parameters = new Hashtable();
			parameters.Add(CashDeskEventInfo.Receipt, this);
			EventCenter.SendEvent(CashDeskEvents.CancelReceipt, parameters);
			return true;
		}

		/// <summary>Бонусная оплата (бонусами или бонусной картой).</summary>
		public bool IsBonusPaymentType(CashDeskPaymentType paymentType)
		{
			return paymentType == CashDeskPaymentType.Bonus || paymentType == CashDeskPaymentType.BONUSCARD;
		}

		/// <summary>Дополнительный вид оплаты (прочие оплаты, названия которых задаёт профиль: Ext1-Ext3).</summary>
		public bool IsAdditionalPaymentType(CashDeskPaymentType paymentType)
		{
			return paymentType == CashDeskPaymentType.CashOther1 || paymentType == CashDeskPaymentType.CashOther3 || paymentType == CashDeskPaymentType.OTHER;
		}

		/// <summary>Название вида оплаты из профиля кассы; не задано - имя вида.</summary>
		public string GetPaymentName(CashDeskPaymentType paymentType)
		{
			CashSPvg key;
			switch (paymentType)
			{
				case CashDeskPaymentType.Cash:
				case CashDeskPaymentType.CASH:
					key = CashSPvg.CashPaymentName;
					break;
				case CashDeskPaymentType.Card:
				case CashDeskPaymentType.CARD:
					key = CashSPvg.CardPaymentName;
					break;
				case CashDeskPaymentType.Bonus:
				case CashDeskPaymentType.BONUSCARD:
					key = CashSPvg.CashDeskMPBonusPaymentName;
					break;
				case CashDeskPaymentType.Credit:
					key = CashSPvg.CreditPaymentName;
					break;
				case CashDeskPaymentType.ElectronPayment:
					key = CashSPvg.ElectronPaymentName;
					break;
				case CashDeskPaymentType.CashOther1:
					key = CashSPvg.Ext1PaymentName;
					break;
				case CashDeskPaymentType.OTHER:
					key = CashSPvg.Ext2PaymentName;
					break;
				case CashDeskPaymentType.CashOther3:
					key = CashSPvg.Ext3PaymentName;
					break;
				default:
					return paymentType.ToString();
			}
			string name = CurrentCashProfile.Parameters.GetStringParameter(key);
			return string.IsNullOrEmpty(name) ? paymentType.ToString() : name;
		}

		#endregion

		/// <summary>
		/// Чек на индикаторах покупателя: текущая строка (название, стоимость) и сумма чека.
		/// </summary>
		public void ShowIndicatorInfo()
		{
			DeviceManager devices = domainCommon != null && domainCommon.DeviceManager != null ? domainCommon.DeviceManager : DeviceManager.GetUniqueInstance();
			ReceiptItem item = CurrentReceiptItem;
			if (item != null && !item.IsCancel)
			{
				devices.IndicatorManager.ShowMessage(item.ShortArticleName, item.TotalCost.ToString(), 0);
			}
			else
			{
				devices.IndicatorManager.ShowMessage(string.Empty, 0);
			}
			devices.IndicatorManager.ShowMessage("Итого", ReceiptSum.ToString(), 1);
		}

		private bool Error(string message, bool showMessage)
		{
			if (showMessage)
			{
				if (domainCommon != null)
				{
					domainCommon.ShowDomainMessage(MessageType.Error, message);
				}
				else
				{
					CashDeskDomainService.GetUniqueInstance().ShowDomainMessage(MessageType.Error, message);
				}
			}
			return false;
		}
	}
}
