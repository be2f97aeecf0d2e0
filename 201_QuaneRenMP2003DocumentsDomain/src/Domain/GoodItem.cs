using System;
using System.Collections;
using System.Collections.Generic;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.Documents.Domain
{
	/// <summary>
	/// Позиция товарного документа: упаковка, количество, цены без НДС и с НДС. Суммы -
	/// цена на количество; итог с НДС - сумма с НДС за вычетом скидки, итог без НДС - он же
	/// без входящего в него НДС.
	/// </summary>
	[Serializable]
	public class GoodItem
	{
		private readonly GoodDocument document;
		private int docItemNum;
		private Pack pack;
		private int? artID;
		private int artCode;
		private string artName = "";
		private string barcode = "";
		private int? packID;
		private string packName = "";
		private int? unitID;
		private string unitName = "";
		private Quantity.QuantityTypes quantityType = Quantity.QuantityTypes.Piece;
		private Quantity packQuantity;
		private Quantity? packExpectedQuantity;
		private Money price;
		private Money priceVAT;
		private Money discount;
		private Percent? taxRate;

		internal GoodItem(GoodDocument document, int docItemNum)
		{
			this.document = document;
			this.docItemNum = docItemNum;
			this.packQuantity = new Quantity(0, quantityType);
		}

		internal GoodItem(GoodDocument document, int docItemNum, Pack pack)
			: this(document, docItemNum)
		{
			SetPack(pack);
		}

		public GoodDocument Document
		{
			get { return document; }
		}

		/// <summary>Номер позиции в документе (с 1).</summary>
		public int DocItemNum
		{
			get { return docItemNum; }
			internal set { docItemNum = value; }
		}

		/// <summary>Упаковка; null у неизвестной позиции (упаковки нет в справочнике).</summary>
		public Pack Pack
		{
			get
			{
				if (pack == null && packID.HasValue && document != null && document.Session != null)
					pack = Pack.FindByID(packID.Value, document.Session);
				return pack;
			}
		}

		/// <summary>Тип количества упаковки позиции.</summary>
		public Quantity.QuantityTypes PackDType
		{
			get { return quantityType; }
		}

		/// <summary>Дробность количества позиции.</summary>
		public Quantity.PartialTypes QuantMask
		{
			get { return PackQuantity.PartialType; }
		}

		/// <summary>Позиция без упаковки из справочника.</summary>
		public bool IsUnknown
		{
			get { return !packID.HasValue; }
		}

		/// <summary>Ставит на место неизвестной позиции упаковку справочника.</summary>
		public void ReplaceUnknown(Pack pack)
		{
			SetPack(pack);
			Changed();
		}

		/// <summary>
		/// Ищет в справочнике упаковку неизвестной позиции - по штрихкоду, затем по коду товара
		/// (его упаковка по умолчанию) - и ставит её на место; не нашлась - позиция остаётся
		/// неизвестной. Количества - в виде количества найденной упаковки.
		/// </summary>
		public void ReplaceUnknown()
		{
			if (!IsUnknown || document == null || document.Session == null)
				return;
			Pack found = null;
			if (barcode.Length > 0)
			{
				KeyValuePair<Pack, Quantity>[] packs = Pack.FindQuantityByBarcode(barcode, document.Session);
				if (packs.Length > 0)
					found = packs[0].Key;
			}
			if (found == null && artCode != 0)
			{
				Art art = Art.FindByCode(artCode, document.Session);
				if (art != null)
				{
					foreach (Pack artPack in art.LoadPacks())
						if (found == null || artPack.IsDefault)
							found = artPack;
				}
			}
			if (found == null)
				return;
			packQuantity = new Quantity(packQuantity.Amount, found.QuantityType);
			if (packExpectedQuantity.HasValue)
				packExpectedQuantity = new Quantity(packExpectedQuantity.Value.Amount, found.QuantityType);
			ReplaceUnknown(found);
		}

		public int ArtID
		{
			get { return artID.HasValue ? artID.Value : 0; }
		}

		public int ArtCode
		{
			get { return artCode; }
		}

		public string ArtName
		{
			get { return artName; }
		}

		public string Barcode
		{
			get { return barcode; }
			set { barcode = value ?? ""; Changed(); }
		}

		public int PackID
		{
			get { return packID.HasValue ? packID.Value : 0; }
		}

		public string PackName
		{
			get { return packName; }
		}

		public int UnitID
		{
			get { return unitID.HasValue ? unitID.Value : 0; }
		}

		public string UnitName
		{
			get { return unitName; }
		}

		public Quantity PackQuantity
		{
			get { return packQuantity; }
			set
			{
				packQuantity = value;
				// Количество из текста ячейки (QuantityConverter) приходит весовым: хранится в типе товара.
				if (value.Type != quantityType)
					packQuantity.ConvertType(quantityType, value.PartialType);
				Changed();
			}
		}

		/// <summary>Ожидаемое количество (остаток по учёту); не задано - нулевое.</summary>
		public Quantity PackExpectedQuantity
		{
			get { return packExpectedQuantity.HasValue ? packExpectedQuantity.Value : new Quantity(0, quantityType); }
			set { packExpectedQuantity = value; Changed(); }
		}

		/// <summary>Расхождение: количество минус ожидаемое.</summary>
		public Quantity PackDifference
		{
			get { return PackQuantity - PackExpectedQuantity; }
		}

		public bool HasQuantityDifference
		{
			get { return PackDifference.Amount != 0; }
		}

		/// <summary>Ставка НДС позиции (ставка налоговой группы товара).</summary>
		public Percent TaxRate
		{
			get
			{
				if (!taxRate.HasValue)
				{
					Pack itemPack = Pack;
					taxRate = itemPack != null && itemPack.Art != null ? itemPack.Art.TaxRate : new Percent(0);
				}
				return taxRate.Value;
			}
		}

		/// <summary>Цена без НДС; задание пересчитывает цену с НДС.</summary>
		public Money Price
		{
			get { return price; }
			set
			{
				price = value;
				priceVAT = value + TaxRate;
				Changed();
			}
		}

		/// <summary>Цена с НДС; задание пересчитывает цену без НДС.</summary>
		public Money PriceVAT
		{
			get { return priceVAT; }
			set
			{
				priceVAT = value;
				price = value - value.GetInTax(TaxRate);
				Changed();
			}
		}

		/// <summary>Сумма без НДС; задание ставит цену - сумму на единицу количества.</summary>
		public Money Sum
		{
			get { return price * packQuantity; }
			set { Price = packQuantity.Amount == 0 ? value : value / packQuantity; }
		}

		/// <summary>Сумма с НДС; задание ставит цену с НДС.</summary>
		public Money SumVAT
		{
			get { return priceVAT * packQuantity; }
			set { PriceVAT = packQuantity.Amount == 0 ? value : value / packQuantity; }
		}

		/// <summary>Скидка на сумму с НДС.</summary>
		public Money Discount
		{
			get { return discount; }
			set { discount = value; Changed(); }
		}

		public Money SumTotalVAT
		{
			get { return SumVAT - discount; }
		}

		public Money SumTotal
		{
			get
			{
				Money total = SumTotalVAT;
				return total - total.GetInTax(TaxRate);
			}
		}

		/// <summary>
		/// Упаковка позиции с её товаром; вид количества - вид упаковки.
		/// </summary>
		private void SetPack(Pack newPack)
		{
			pack = newPack;
			packID = newPack.PackID;
			packName = newPack.PackName;
			unitID = newPack.UnitID;
			unitName = newPack.UnitName;
			quantityType = newPack.QuantityType;
			if (packQuantity.Amount == 0)
				packQuantity = new Quantity(0, quantityType);
			Art art = newPack.Art;
			taxRate = null;
			if (art != null)
			{
				artID = art.ArtID;
				artCode = art.ArtCode;
				artName = art.ArtName;
			}
		}

		/// <summary>Упаковка, товар и их наименования - из справочника (количество и цены остаются).</summary>
		internal void FillFromPack(Pack itemPack)
		{
			SetPack(itemPack);
		}

		/// <summary>Позиция из строки LOCALDOCITEMS.</summary>
		internal void Read(QuaneRen.MP2003.Documents.Gateways.DocumentDataSet.LOCALDOCITEMSRow row, Quantity.QuantityTypes type)
		{
			docItemNum = row.ITEMNUM;
			artID = row.IsARTIDNull() ? (int?)null : row.ARTID;
			artCode = row.IsARTCODENull() ? 0 : row.ARTCODE;
			artName = row.IsARTNAMENull() ? "" : row.ARTNAME;
			barcode = row.IsBARCODENull() ? "" : row.BARCODE;
			packID = row.IsPACKIDNull() ? (int?)null : row.PACKID;
			packName = row.IsPACKNAMENull() ? "" : row.PACKNAME;
			unitID = row.IsUNITIDNull() ? (int?)null : row.UNITID;
			unitName = row.IsUNITNAMENull() ? "" : row.UNITNAME;
			quantityType = type;
			packQuantity = new Quantity(row.QUANTITY, type);
			packExpectedQuantity = row.IsRESTQUANTITYNull() ? (Quantity?)null : new Quantity(row.RESTQUANTITY, type);
			price = new Money((long)row.PRICE);
			priceVAT = new Money((long)row.PRICEVAT);
			discount = new Money((long)row.DISCOUNTSUM);
		}

		/// <summary>Позиция в строку LOCALDOCITEMS.</summary>
		internal void Write(QuaneRen.MP2003.Documents.Gateways.DocumentDataSet.LOCALDOCITEMSRow row)
		{
			row.ITEMNUM = docItemNum;
			if (artID.HasValue) row.ARTID = artID.Value; else row.SetARTIDNull();
			row.ARTCODE = artCode;
			row.ARTNAME = artName;
			row.BARCODE = barcode;
			if (packID.HasValue) row.PACKID = packID.Value; else row.SetPACKIDNull();
			row.PACKNAME = packName;
			if (unitID.HasValue) row.UNITID = unitID.Value; else row.SetUNITIDNull();
			row.UNITNAME = unitName;
			row.QUANTITY = packQuantity.Amount;
			if (packExpectedQuantity.HasValue) row.RESTQUANTITY = packExpectedQuantity.Value.Amount; else row.SetRESTQUANTITYNull();
			row.PRICE = price.Amount;
			row.PRICEVAT = priceVAT.Amount;
			row.ITEMSUM = Sum.Amount;
			row.ITEMSUMVAT = SumVAT.Amount;
			row.ITEMSUMTOTAL = SumTotal.Amount;
			row.ITEMSUMTOTALVAT = SumTotalVAT.Amount;
			row.DISCOUNTSUM = discount.Amount;
		}

		private void Changed()
		{
			if (document != null)
				document.MarkChanged();
		}
	}

	/// <summary>
	/// Позиции документа в порядке их номеров.
	/// </summary>
	[Serializable]
	public class DocumentItemCollection<T> : IEnumerable<T>
	{
		private readonly List<T> items = new List<T>();
		private readonly GoodDocument document;

		internal DocumentItemCollection(GoodDocument document)
		{
			this.document = document;
		}

		public int Count
		{
			get { return items.Count; }
		}

		public T this[int index]
		{
			get { return items[index]; }
		}

		/// <summary>Добавляет позицию; позиция, уже добавленная CreateDocumentItem, второй раз не входит.</summary>
		public void Add(T item)
		{
			if (items.Contains(item))
				return;
			items.Add(item);
			Changed();
		}

		public bool Remove(T item)
		{
			bool removed = items.Remove(item);
			if (removed)
				Changed();
			return removed;
		}

		public void RemoveAt(int index)
		{
			items.RemoveAt(index);
			Changed();
		}

		public void Clear()
		{
			items.Clear();
			Changed();
		}

		public bool Contains(T item)
		{
			return items.Contains(item);
		}

		public int IndexOf(T item)
		{
			return items.IndexOf(item);
		}

		public T[] ToArray()
		{
			return items.ToArray();
		}

		public IEnumerator<T> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return items.GetEnumerator();
		}

		internal void AddLoaded(T item)
		{
			items.Add(item);
		}

		private void Changed()
		{
			if (document != null)
				document.MarkChanged();
		}
	}
}
