using System;
using System.Collections.Generic;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Documents.Gateways;
using QuaneRen.MP2003.Documents.Services;

namespace QuaneRen.MP2003.Documents.Domain
{
	/// <summary>
	/// Товарный документ: позиции (LOCALDOCITEMS), их суммы, уровень цен.
	/// </summary>
	[Serializable]
	public abstract class GoodDocument : Document, ICopyProvider
	{
		private readonly DocumentItemCollection<GoodItem> documentItems;
		private PrcLevel prcLevel;

		protected GoodDocument(Session session, DocumentType docType) : base(session, docType)
		{
			documentItems = new DocumentItemCollection<GoodItem>(this);
		}

		public DocumentItemCollection<GoodItem> DocumentItems
		{
			get { return documentItems; }
		}

		/// <summary>
		/// Новая позиция с упаковкой, добавленная в документ (количество и цены нулевые).
		/// </summary>
		public GoodItem CreateDocumentItem(Pack pack)
		{
			int num = 0;
			foreach (GoodItem item in documentItems)
				num = Math.Max(num, item.DocItemNum);
			GoodItem newItem = new GoodItem(this, num + 1, pack);
			documentItems.Add(newItem);
			return newItem;
		}

		/// <summary>
		/// Позиция из строки LOCALDOCITEMS (её прислал терминал): наименования берутся из упаковки
		/// справочника, если она есть. В документ не добавляется - её добавляют в DocumentItems.
		/// </summary>
		public GoodItem CreateDocumentItem(DocumentDataSet.LOCALDOCITEMSRow row)
		{
			int num;
			if (row.IsNull(DocumentGateway.ItemNumField))
			{
				num = 0;
				foreach (GoodItem item in documentItems)
					num = Math.Max(num, item.DocItemNum);
				num++;
				row.ITEMNUM = num;
			}
			Pack pack = row.IsPACKIDNull() ? null : Pack.FindByID(row.PACKID, Session);
			GoodItem newItem = new GoodItem(this, row.ITEMNUM);
			newItem.Read(row, pack == null ? Quantity.QuantityTypes.Piece : pack.QuantityType);
			if (pack != null)
				newItem.FillFromPack(pack);
			return newItem;
		}

		/// <summary>Позиции можно добавлять и удалять (документ открыт, и это не запрещено).</summary>
		public bool CanModifyDocGoodsList
		{
			get { return !IsReadonly && GetHeader(DocumentHeaderKey.GoodsListLocked).Length == 0; }
			set { SetHeader(DocumentHeaderKey.GoodsListLocked, value ? (int?)null : 1); }
		}

		public bool HasQuantityDifference
		{
			get
			{
				foreach (GoodItem item in documentItems)
					if (item.HasQuantityDifference)
						return true;
				return false;
			}
		}

		public bool HasUnknownDocumentItems
		{
			get
			{
				foreach (GoodItem item in documentItems)
					if (item.IsUnknown)
						return true;
				return false;
			}
		}

		public bool HasPack(Pack pack)
		{
			foreach (GoodItem item in documentItems)
				if (!item.IsUnknown && item.PackID == pack.PackID)
					return true;
			return false;
		}

		/// <summary>Есть известная позиция с упаковкой этого номера (PACKID).</summary>
		public bool HasPack(int packID)
		{
			foreach (GoodItem item in documentItems)
				if (!item.IsUnknown && item.PackID == packID)
					return true;
			return false;
		}

		public Money Sum
		{
			get
			{
				Money result = new Money(0L);
				foreach (GoodItem item in documentItems)
					result += item.Sum;
				return result;
			}
		}

		public Money SumVAT
		{
			get
			{
				Money result = new Money(0L);
				foreach (GoodItem item in documentItems)
					result += item.SumVAT;
				return result;
			}
		}

		public Money DiscountSum
		{
			get
			{
				Money result = new Money(0L);
				foreach (GoodItem item in documentItems)
					result += item.Discount;
				return result;
			}
		}

		/// <summary>Итог без НДС.</summary>
		public Money SumTotal
		{
			get
			{
				Money result = new Money(0L);
				foreach (GoodItem item in documentItems)
					result += item.SumTotal;
				return result;
			}
		}

		/// <summary>Итог с НДС.</summary>
		public Money SumTotalVAT
		{
			get
			{
				Money result = new Money(0L);
				foreach (GoodItem item in documentItems)
					result += item.SumTotalVAT;
				return result;
			}
		}

		/// <summary>Название валюты сумм документа.</summary>
		public string DocCurrencyName
		{
			get { return Money.CurrencyName; }
		}

		/// <summary>Уровень цен документа; null, если не задан.</summary>
		public PrcLevel PrcLevel
		{
			get
			{
				if (prcLevel == null)
				{
					int? id = GetHeaderInt(DocumentHeaderKey.PrcLevel);
					if (id.HasValue)
						prcLevel = PrcLevel.Find(id.Value, Session);
				}
				return prcLevel;
			}
		}

		/// <summary>
		/// Ставит уровень цен; с resetPrices цены с НДС позиций берутся из этого уровня (у позиций
		/// без цены на нём цена остаётся).
		/// </summary>
		public void SetPrcLevel(PrcLevel newPrcLevel, bool resetPrices)
		{
			prcLevel = newPrcLevel;
			SetHeader(DocumentHeaderKey.PrcLevel, newPrcLevel == null ? (int?)null : newPrcLevel.PrcLevelID);
			if (!resetPrices || newPrcLevel == null)
				return;
			foreach (GoodItem item in documentItems)
			{
				if (item.IsUnknown)
					continue;
				Money? price = item.Pack.LoadPackPrice(newPrcLevel);
				if (price.HasValue)
					item.PriceVAT = price.Value;
			}
		}

		/// <summary>
		/// Сводит позиции одной упаковки с одной ценой в одну (количества и скидки складываются).
		/// </summary>
		public void CompressDocumentItems()
		{
			List<GoodItem> kept = new List<GoodItem>();
			foreach (GoodItem item in documentItems.ToArray())
			{
				GoodItem same = kept.Find(delegate(GoodItem k)
				{
					return !k.IsUnknown && !item.IsUnknown && k.PackID == item.PackID && k.PriceVAT == item.PriceVAT;
				});
				if (same == null)
				{
					kept.Add(item);
					continue;
				}
				same.PackQuantity = same.PackQuantity + item.PackQuantity;
				same.Discount = same.Discount + item.Discount;
				documentItems.Remove(item);
			}
		}

		protected override void CheckRequiredFields(List<string> missing)
		{
			base.CheckRequiredFields(missing);
			if (Warehouse == null)
				missing.Add(CultureStrings.FieldWarehouse);
		}

		public DocumentType GetCopiedDocType()
		{
			return GetBaseDocumentType(DocType);
		}

		/// <summary>
		/// Новый документ того же вида (у задания - вида основания) с заголовком и товарами этого;
		/// номер, дата и автор - новые.
		/// </summary>
		public Document CopyDocument()
		{
			GoodDocument copy = (GoodDocument)CreateInstance(GetCopiedDocType(), Session);
			copy.InitNew();
			CopyHeaderTo(copy);
			foreach (GoodItem item in documentItems)
			{
				if (item.IsUnknown)
					continue;
				GoodItem copyItem = copy.CreateDocumentItem(item.Pack);
				copyItem.PackQuantity = item.PackQuantity;
				copyItem.PriceVAT = item.PriceVAT;
				copyItem.Discount = item.Discount;
			}
			return copy;
		}

		protected override void WriteHeader()
		{
			base.WriteHeader();
			SetHeader(DocumentHeaderKey.SumTotal, SumTotal.Amount);
			SetHeader(DocumentHeaderKey.SumTotalVAT, SumTotalVAT.Amount);
		}

		protected override void WriteItems(DocumentDataSet dataSet)
		{
			foreach (GoodItem item in documentItems)
			{
				DocumentDataSet.LOCALDOCITEMSRow row = dataSet.LOCALDOCITEMS.NewLOCALDOCITEMSRow();
				row.DOCID = DocID;
				item.Write(row);
				dataSet.LOCALDOCITEMS.AddLOCALDOCITEMSRow(row);
			}
		}

		protected override void ReadItems(DocumentDataSet dataSet)
		{
			foreach (DocumentDataSet.LOCALDOCITEMSRow row in dataSet.LOCALDOCITEMS)
			{
				if (row.DOCID != DocID)
					continue;
				GoodItem item = new GoodItem(this, row.ITEMNUM);
				Quantity.QuantityTypes type = Quantity.QuantityTypes.Piece;
				if (!row.IsPACKIDNull())
				{
					Pack pack = Pack.FindByID(row.PACKID, Session);
					if (pack != null)
						type = pack.QuantityType;
				}
				item.Read(row, type);
				documentItems.AddLoaded(item);
			}
		}
	}
}
