using System;
using System.Collections.Generic;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using DataHolder = QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway.DataHolder;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Вид сообщения домена пользователю.
	/// </summary>
	public enum MessageType
	{
		Info,
		Information = Info,
		Warning,
		Error,
		Question,
		YesNoQuestion = Question,
		WarningQuestion,
		ErrorQuestion,
		/// <summary>Предупреждение с подтверждением (как WarningQuestion).</summary>
		WarningConfirm = WarningQuestion,
		/// <summary>Ошибка с подтверждением (как ErrorQuestion).</summary>
		ErrorConfirm = ErrorQuestion,
		/// <summary>Сообщение кассиру, повторяемое покупателю.</summary>
		Duplicate,
		/// <summary>Описание операции (как Info).</summary>
		TransactionDesc = Info,
		/// <summary>Описание ошибки (как Error).</summary>
		ErrorDesc = Error
	}

	/// <summary>
	/// Действия, которые домен просит выполнить интерфейс кассы.
	/// </summary>
	public enum DomainActions
	{
		None,
		RefreshReceipt,
		ShowPaymentWindow,
		ClosePaymentWindow,
		ReceiptClosed,
		ReceiptCanceled,
		OpenDrawer,
		/// <summary>Фокус получил второй экран (покупателя): вернуть его окну кассы.</summary>
		FocusAddScreen,
		/// <summary>Внесение или изъятие наличных закончено.</summary>
		CashIOEnded
	}

	/// <summary>
	/// Откуда введён код товара.
	/// </summary>
	public enum ArticleInputType
	{
		Keyboard,
		Scanner,
		FastKey
	}

	/// <summary>
	/// То общее, что домен кассы (чек, скидки, клиенты сообщений) получает от интерфейса, в котором
	/// он работает: сообщения пользователю, действия, права вошедшего кассира, БД, устройства, профиль.
	/// Его реализуют интерфейс кассы и обёртки чека (095 ReceiptController, 123/140 DomainCommon).
	/// </summary>
	public interface IDomainCommon
	{
		int CurrentCashierId { get; }

		string CurrentCashierName { get; }

		bool CheckPermission(CashierPermissions pvg);

		bool CheckPermissionNotRisePermissions(CashierPermissions pvg);

		/// <summary>Сообщение пользователю; для вопросов - его ответ (true - да).</summary>
		bool ShowDomainMessage(MessageType msgType, string message);

		bool ShowDomainMessage(MessageType msgType, bool useStackMsg, string message);

		void CloseAllMessageForm();

		void RunDomainAction(DomainActions action);

		object[] RunDomainAction(DomainActions action, object extData);

		void ShowWait(string message);

		void HideWait();

		SessionInfo SessionInfo { get; }

		IDiscount DiscountLib { get; }

		DataHolder DataHolder { get; }

		DeviceManager DeviceManager { get; }

		CashProfile CurrentCashProfile { get; }
	}

	/// <summary>
	/// Оплата чека: вид и сумма.
	/// </summary>
	[Serializable]
	public partial class PaymentData
	{
		public PaymentData(CashDeskPaymentType paymentType, Money summa)
		{
			PaymentType = paymentType;
			Summa = summa;
		}

		public CashDeskPaymentType PaymentType { get; private set; }

		public Money Summa { get; set; }

		/// <summary>Данные карты оплаты картой (null - не картой).</summary>
		public CardPaymentParameters CardPaymentParameters { get; set; }
	}

	/// <summary>
	/// Карта, которой оплачен чек: номер и МФО банка.
	/// </summary>
	[Serializable]
	public partial class CardPaymentParameters
	{
		public string CardNumber { get; set; }

		public string MFO { get; set; }
	}

	/// <summary>
	/// Результат проверки, можно ли продать товар (IDiscount.IsCanSale).
	/// </summary>
	public class CanSaleResult
	{
		public CanSaleResult(bool result)
		{
			Result = result;
		}

		public bool Result { get; set; }

		/// <summary>Название акционной политики, которая решила.</summary>
		public string SalePolicyName { get; set; }
	}

	/// <summary>
	/// Вид ручного ввода скидки.
	/// </summary>
	public enum DiscountInputType
	{
		Money,
		Percent,
		PriceLevel,
		AbsoluteSummaDiscount,
		Price
	}

	/// <summary>
	/// Пределы ручного ввода скидки, которые даёт модуль скидок.
	/// </summary>
	public class DiscManualInputValue
	{
		public class PriceLevel
		{
			public PriceLevel(int prcLevel)
			{
				PrcLevel = prcLevel;
			}

			public int PrcLevel { get; private set; }
		}

		public DiscManualInputValue(DiscountInputType inputType, bool isUnlimited)
		{
			InputType = inputType;
			IsUnlimited = isUnlimited;
		}

		public DiscountInputType InputType { get; private set; }

		public bool IsUnlimited { get; private set; }

		public Money MaxMoney { get; set; }

		public Percent MaxPercent { get; set; }

		public PriceLevel[] PriceLevelValues { get; set; }
	}

	/// <summary>
	/// Данные для бонуса во внешней (замкнутой) системе.
	/// </summary>
	public class ClosedLoopBonusData
	{
		public QuaneRen.MP2003.Entities.Client Client { get; set; }

		public Money Summa { get; set; }

		public int CashDeskId { get; set; }
	}

	/// <summary>
	/// Модуль скидок кассы: библиотека из папки программы, которую называет параметр профиля DiscountName.
	/// </summary>
	public interface IDiscount
	{
		string DiscountName { get; }

		void Init();

		/// <summary>Пересчёт скидок чека.</summary>
		void CalcDiscount(Receipt receipt, bool isPaymentMode);

		void CalcBonus(Receipt receipt);

		DiscManualInputValue GetDiscManualInputValue(DiscValues discValues);

		CanSaleResult IsCanSale(Receipt receipt, Receipt.ReceiptItem receiptItem);

		Money CalcClosedLoopBonus(QuaneRen.MP2003.Entities.Bonus bonus, ClosedLoopBonusData closedLoopBonusData);

		QuaneRen.MP2003.Entities.Client GetClient(string discountCardCode, string discountMask, int discountMaskPrefixCount);

		void ReceiptCanceled(Receipt receipt);

		void ReceiptPrinting(Receipt receipt);

		void ReceiptClosing(Receipt receipt);
	}

	/// <summary>
	/// Скидка (строка DISC): значение, условие, время и дата текстом, как их разбирает модуль скидок;
	/// та же строка - правило бонуса и разрешения продажи. Модуль скидок хранит здесь свои разборы.
	/// </summary>
	[Serializable]
	public class DiscValues
	{
		public DiscValues(int discId, string discName, string discValue, string discCondition, string discTime, string discDate, bool manualInput)
		{
			DiscId = discId;
			DiscName = discName ?? string.Empty;
			DiscValue = discValue ?? string.Empty;
			DiscCondition = discCondition ?? string.Empty;
			DiscTime = discTime ?? string.Empty;
			DiscDate = discDate ?? string.Empty;
			ManualInput = manualInput;
			BonusValue = BonusCondition = BonusTime = BonusDate = string.Empty;
			SaleValue = SaleCondition = SaleTime = SaleDate = SaleName = string.Empty;
		}

		public int DiscId { get; private set; }
		public string DiscName { get; private set; }
		public string DiscValue { get; private set; }
		public string DiscCondition { get; private set; }
		public string DiscTime { get; private set; }
		public string DiscDate { get; private set; }
		public bool ManualInput { get; private set; }

		public int BonusId { get; set; }
		public string BonusName { get; set; }
		public string BonusValue { get; set; }
		public string BonusCondition { get; set; }
		public string BonusTime { get; set; }
		public string BonusDate { get; set; }

		public string SaleName { get; set; }
		public string SaleValue { get; set; }
		public string SaleCondition { get; set; }
		public string SaleTime { get; set; }
		public string SaleDate { get; set; }

		/// <summary>Код купона, без которого скидка не действует (пусто - действует всегда).</summary>
		public string OfferCode { get; set; }

		/// <summary>Клиент, по карте которого дана скидка чека.</summary>
		public QuaneRen.MP2003.Entities.Client Client { get; set; }

		public DiscountInputType ManualInputType { get; set; }
		public Money ManualMoney { get; set; }
		public Percent ManualPercent { get; set; }
		public int ManualPriceLevel { get; set; }

		[NonSerialized] private object tmpDiscoutParser;
		[NonSerialized] private object tmpBonusParser;
		[NonSerialized] private object tmpSaleParser;

		public object TmpDiscoutParser { get { return tmpDiscoutParser; } set { tmpDiscoutParser = value; } }
		public object TmpBonusParser { get { return tmpBonusParser; } set { tmpBonusParser = value; } }
		public object TmpSaleParser { get { return tmpSaleParser; } set { tmpSaleParser = value; } }
	}
}
