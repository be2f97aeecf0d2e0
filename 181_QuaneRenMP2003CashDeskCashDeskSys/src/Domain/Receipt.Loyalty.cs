using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Данные чека, которые передают внешним системам лояльности модули скидок (015).
	/// </summary>
	public partial class Receipt
	{
		/// <summary>Строки возврата (аннулирования) чека.</summary>
		public OfflineReceiptItem[] RefundReceiptItems
		{
			get { return OfflineReceiptItems.ToArray(); }
		}

		/// <summary>Чек отменён.</summary>
		public bool WasCanceled
		{
			get { return IsCanceled; }
		}

		private string extDiscountId;

		/// <summary>
		/// Код клиента чека во внешней системе: заданный модулем скидок, иначе Client.ExtDiscountId клиента скидки чека
		/// (нет клиента - null).
		/// </summary>
		public string ExtDiscountId
		{
			get
			{
				if (extDiscountId != null)
				{
					return extDiscountId;
				}
				return ReceiptDiscount != null && ReceiptDiscount.Client != null ? ReceiptDiscount.Client.ExtDiscountId : null;
			}
			set { extDiscountId = value; }
		}

		/// <summary>Время продажи закрытого чека (SALESEXT, Const.DateTimeToString); не закрыт - пустая строка.</summary>
		public string SalesTime
		{
			get
			{
				string value;
				return salesExtData.TryGetValue(SalesExtKeys.SalesTime, out value) ? value : string.Empty;
			}
		}

		/// <summary>Чек возврата или аннулирования: время продажи чека-основания.</summary>
		public string RefundReasonSalesTime { get; set; }

		public partial class ReceiptItem
		{
			/// <summary>Группа товара строки.</summary>
			public int CurrentGrpId
			{
				get { return article.GroupId; }
			}
		}

		public partial class OfflineReceiptItem
		{
			/// <summary>Группа товара строки.</summary>
			public int CurrentGrpId { get; set; }

			/// <summary>Количество, которое аннулируется (частичное аннулирование).</summary>
			public Quantity SelectedCountNulabel { get; set; }

			/// <summary>Упаковка packId товара строки из справочника кассы (нет такой - null).</summary>
			public Article.Package GetPackage(int packId)
			{
				try
				{
					Article article = new Article(packId.ToString(), 1, null);
					return article.Pack.PackId == packId ? article.Pack : null;
				}
				catch (QuaneRen.MP2003.CashDesk.Globals.Exceptions.MPDomainException)
				{
					return null;
				}
			}
		}
	}
}
