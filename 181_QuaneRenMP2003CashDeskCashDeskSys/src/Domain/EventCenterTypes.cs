using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.Globals;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Направление оплаты чека.
	/// </summary>
	public enum PaymentAction
	{
		/// <summary>Приход (оплата продажи).</summary>
		Income,
		/// <summary>Выдача (возврат).</summary>
		Refund,
		/// <summary>Отмена оплаты.</summary>
		CancelPayment
	}

	public partial class PaymentData
	{
		/// <summary>Направление оплаты (по умолчанию - приход).</summary>
		public PaymentAction PaymentAction { get; set; }
	}

	public partial class Cashier : ICashier
	{
	}

	public partial class Article
	{
		/// <summary>Код статьи (ARTCODE).</summary>
		public int ArticleCode
		{
			get { return ArtCode; }
		}

		/// <summary>Количество товара, которое вводится в чек.</summary>
		public Quantity Count { get; set; }

		public partial class Package
		{
			/// <summary>Уровень цен, цена которого взята для упаковки.</summary>
			public int PriceLevelId { get; internal set; }
		}
	}

	public partial class Receipt
	{
		/// <summary>Слот кассы, в котором открыт чек.</summary>
		public int ReceiptSlot
		{
			get { return Slot; }
		}

		/// <summary>Торговая точка профиля чека.</summary>
		public int CurrentSareaId
		{
			get { return CurrentCashProfile.SareaId; }
		}

		/// <summary>Кассир чека (никто не вошёл - 0).</summary>
		public int CurrentCashierId
		{
			get
			{
				if (DomainCommon != null)
				{
					return DomainCommon.CurrentCashierId;
				}
				Cashier cashier = CashDeskDomainService.GetUniqueInstance().CurrentCashier;
				return cashier != null ? cashier.CashierId : 0;
			}
		}

		/// <summary>Чек предоплаты (аванса).</summary>
		public bool IsAvans { get; set; }
	}
}
