using System;
using QuaneRen.Devices.Printers;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint
{
	/// <summary>
	/// Строка документа для печати: товар (услуга), цена, количество, скидки и системный код артикула,
	/// под которым строка проходит через фискальный регистратор.
	/// </summary>
	[Serializable]
	public class ReceiptItem
	{
		private readonly int articleCode;
		private readonly string shortArticleName;
		private readonly Money price;
		private Quantity count;
		private readonly string unitName;
		private readonly string offerDescription;
		private Money totalDiscountSum;
		private Money receiptDiscountSum;
		private readonly TaxGrp tax;
		private bool isCancel;
		private int systemArticleCode;
		private string systemArticleKey = string.Empty;

		public ReceiptItem(int artCode, string artName, Money price, Quantity count, string unitName, string saleOfferDesc,
			Money discSum, Money saleOfferSum, TaxGrp tax, bool isCancelled)
		{
			this.articleCode = artCode;
			this.shortArticleName = artName ?? string.Empty;
			this.price = price;
			this.count = count;
			this.unitName = unitName ?? string.Empty;
			this.offerDescription = saleOfferDesc ?? string.Empty;
			this.totalDiscountSum = discSum;
			this.receiptDiscountSum = saleOfferSum;
			this.tax = tax;
			this.isCancel = isCancelled;
			this.BarCode = string.Empty;
			this.ReceiptBonusSum = new Money(0);
			this.BonusSum = new Money(0);
		}

		/// <summary>
		/// Строка на сумму cost услуги art (цена - сумма на единицу количества).
		/// </summary>
		public ReceiptItem(Article art, Money cost, Quantity count, string saleOfferDesc, Money discSum, Money saleOfferSum, bool isCancelled)
			: this(art.Code, string.IsNullOrEmpty(art.ShortName) ? art.Name : art.ShortName, count.IsEmpty ? cost : cost / count, count,
				GetUnitName(art), saleOfferDesc, discSum, saleOfferSum, (TaxGrp)art.TaxGroupId, isCancelled)
		{
		}

		/// <summary>
		/// Строка возврата count единиц строки продажи salesItem.
		/// </summary>
		public ReceiptItem(ReceiptItem salesItem, Quantity count, Money discSum, Money saleOfferSum, bool isCancelled)
			: this(salesItem.articleCode, salesItem.shortArticleName, salesItem.price, count, salesItem.unitName,
				salesItem.offerDescription, discSum, saleOfferSum, salesItem.tax, isCancelled)
		{
			this.BarCode = salesItem.BarCode;
			this.IsNoQuantity = salesItem.IsNoQuantity;
			this.PackQuant = salesItem.PackQuant;
			this.PackId = salesItem.PackId;
			this.OfferId = salesItem.OfferId;
		}

		private static string GetUnitName(Article art)
		{
			foreach (Pack pack in art.Packs)
			{
				if (pack.IsDefault && pack.Unit != null)
				{
					return pack.Unit.UnitName;
				}
			}
			return string.Empty;
		}

		public int ArticleCode
		{
			get { return articleCode; }
		}

		public string ShortArticleName
		{
			get { return shortArticleName; }
		}

		public Money Price
		{
			get { return price; }
		}

		public Quantity Count
		{
			get { return count; }
		}

		public string UnitName
		{
			get { return unitName; }
		}

		public string OfferDescription
		{
			get { return offerDescription; }
		}

		public TaxGrp Tax
		{
			get { return tax; }
		}

		public bool IsCancel
		{
			get { return isCancel; }
			set { isCancel = value; }
		}

		/// <summary>
		/// Стоимость без скидок: цена на количество.
		/// </summary>
		public Money Cost
		{
			get { return count * price; }
		}

		/// <summary>
		/// Скидка строки (по позиции).
		/// </summary>
		public Money TotalDiscountSum
		{
			get { return totalDiscountSum; }
		}

		/// <summary>
		/// Скидка на чек, приходящаяся на строку.
		/// </summary>
		public Money ReceiptDiscountSum
		{
			get { return receiptDiscountSum; }
			set { receiptDiscountSum = value; }
		}

		/// <summary>
		/// Стоимость к оплате: стоимость без скидки строки и скидки на чек; отменённая строка - 0.
		/// </summary>
		public Money TotalCost
		{
			get { return isCancel ? new Money(0) : Cost - totalDiscountSum - receiptDiscountSum; }
		}

		public Money TotalBonusSum
		{
			get { return BonusSum + ReceiptBonusSum; }
		}

		public string BarCode { get; set; }

		public bool IsNoQuantity { get; set; }

		public int PackQuant { get; set; }

		public int PackId { get; set; }

		public int OfferId { get; set; }

		public Money ReceiptBonusSum { get; set; }

		public Money BonusSum { get; set; }

		public bool PrintedPrimary { get; set; }

		public bool PrintedSecondary { get; set; }

		public bool IsTicket { get; set; }

		public bool TicketPrinted { get; set; }

		/// <summary>
		/// Ключ системного артикула (RPARTDIR): код, цена и налог - одна строка фискального регистратора.
		/// </summary>
		public string SystemArticleCodeKey
		{
			get { return string.Format("{0};{1};{2}", articleCode, price.Amount, (int)tax); }
		}

		/// <summary>
		/// Номер системного артикула, под которым строка печатается.
		/// </summary>
		public int SystemArticleCode
		{
			get { return systemArticleCode; }
		}

		public string SystemArticleKey
		{
			get { return systemArticleKey; }
		}

		public void SetSystemArticleCode(int artNum, string artKey)
		{
			this.systemArticleCode = artNum;
			this.systemArticleKey = artKey ?? string.Empty;
		}

		/// <summary>
		/// Прибавляет к строке количество и скидки строки item того же системного артикула.
		/// </summary>
		public void PlusReceiptItem(ReceiptItem item)
		{
			this.count = this.count + item.count;
			this.totalDiscountSum = this.totalDiscountSum + item.totalDiscountSum;
			this.receiptDiscountSum = this.receiptDiscountSum + item.receiptDiscountSum;
			this.BonusSum = this.BonusSum + item.BonusSum;
			this.ReceiptBonusSum = this.ReceiptBonusSum + item.ReceiptBonusSum;
		}

		/// <summary>
		/// Вычитает из строки количество и скидки возвращённой строки item (не ниже нуля).
		/// </summary>
		public void MinusReceiptItem(ReceiptItem item)
		{
			this.count = item.count >= this.count ? new Quantity(0, this.count.Type, this.count.PartialType) : this.count - item.count;
			this.totalDiscountSum = item.totalDiscountSum >= this.totalDiscountSum ? new Money(0) : this.totalDiscountSum - item.totalDiscountSum;
			this.receiptDiscountSum = item.receiptDiscountSum >= this.receiptDiscountSum ? new Money(0) : this.receiptDiscountSum - item.receiptDiscountSum;
			this.BonusSum = item.BonusSum >= this.BonusSum ? new Money(0) : this.BonusSum - item.BonusSum;
		}
	}
}
