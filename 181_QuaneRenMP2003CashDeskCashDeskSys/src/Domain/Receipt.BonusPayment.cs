using System;
using System.Collections.Generic;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.Globals.OnlineArticleServices;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Данные чека, которые читают бонусные и подарочные терминалы и модуль скидок программы лояльности (070).
	/// </summary>
	public partial class Receipt
	{
		/// <summary>Чек возврата или аннулирования: карта клиента чека-основания (нет - null).</summary>
		public string RefundReasonCardId { get; set; }

		/// <summary>Сдача: сколько оплачено сверх суммы чека.</summary>
		public Money ChangeSum
		{
			get
			{
				Money change = PaymentSum - ReceiptSum;
				return change < new Money(0) ? new Money(0) : change;
			}
		}

		public partial class ReceiptItem
		{
			/// <summary>Операция онлайн-товара строки (сертификат ...); обычный товар - null.</summary>
			public OnlineArticleTransactionInfo OnlineArticleTransactionInfo { get; set; }

			/// <summary>Строка - товар онлайн-сервиса.</summary>
			public bool IsOnlineArticle
			{
				get { return OnlineArticleTransactionInfo != null; }
			}

			/// <summary>Часть стоимости строки, оплаченная бонусами.</summary>
			public Money BonusPaymentSum { get; set; }
		}

		public partial class OfflineReceiptItem
		{
			public string ArticleName { get; set; }

			/// <summary>Онлайн-сервис товара строки (нет - null).</summary>
			public string OnlineArticleServiceId { get; set; }

			/// <summary>Номер операции онлайн-товара строки (для возврата).</summary>
			public string OnlineArticleTransactionId { get; set; }
		}
	}

	public partial class CardPaymentParameters
	{
		private readonly Dictionary<Guid, object> paymentEnvironment = new Dictionary<Guid, object>();

		/// <summary>Значения, которые терминал оплаты оставил оплате (PaymentParameters.PaymentEnvironment).</summary>
		public Dictionary<Guid, object> PaymentEnvironment
		{
			get { return paymentEnvironment; }
		}
	}
}
