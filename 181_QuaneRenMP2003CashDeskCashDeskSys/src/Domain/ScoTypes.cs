using System;
using System.Collections.Generic;
using System.Drawing;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Globals;
using QuaneRen.Devices.Printers;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Принтеры кассы, как их видит домен (обёртки чека 123/140, интерфейс кассы).
	/// </summary>
	public partial interface IPrintManager
	{
		/// <summary>Основной принтер (печать чеков).</summary>
		IFiscalPrinter PrimaryPrinter { get; }
	}

	/// <summary>Группа каталога (внешняя группа товаров).</summary>
	public class GrpInfo
	{
		public int GrpId { get; set; }

		public string GrpName { get; set; }

		/// <summary>Картинка группы (из GrpImageArray).</summary>
		public Image GrpImage { get; set; }

		public byte[] GrpImageArray { get; set; }

		/// <summary>У группы нет своей картинки (показывается картинка по умолчанию).</summary>
		public bool IsDefaulImage { get; set; }
	}

	/// <summary>Товар каталога со всеми сведениями для кассы самообслуживания.</summary>
	public partial class ArtFullScoInfo
	{
		private readonly Dictionary<int, decimal> numberProperties = new Dictionary<int, decimal>();
		private readonly Dictionary<int, string> stringProperties = new Dictionary<int, string>();

		public int ArtCode { get; set; }

		public int PackId { get; set; }

		public string BarCode { get; set; }

		/// <summary>Наименование статьи (ART).</summary>
		public string ArtName { get; set; }

		/// <summary>Наименование товара с упаковкой.</summary>
		public string ArticleName { get; set; }

		public Money Price { get; set; }

		public byte[] ArtImageArray { get; set; }

		/// <summary>Вес тары (нет - null).</summary>
		public Quantity? WeightTare { get; set; }

		public Quantity.QuantityTypes QuantityType { get; set; }

		public Quantity.PartialTypes PartialType { get; set; }

		/// <summary>Числовые свойства упаковки (NUMPROPERTY) по ключу.</summary>
		public IDictionary<int, decimal> NumberProperties
		{
			get { return numberProperties; }
		}

		/// <summary>Строковые свойства упаковки (STRPROPERTY) по ключу.</summary>
		public IDictionary<int, string> StringProperties
		{
			get { return stringProperties; }
		}

		/// <summary>Числовое свойство упаковки; не задано - 0.</summary>
		public decimal GetNumberProperty(SyncConst.NumProperty.PropertyKey key)
		{
			decimal value;
			return numberProperties.TryGetValue((int)key, out value) ? value : 0m;
		}

		/// <summary>Строковое свойство упаковки; не задано - пустая строка.</summary>
		public string GetStringProperty(SyncConst.StrProperty.PropertyKey key)
		{
			string value;
			return stringProperties.TryGetValue((int)key, out value) && value != null ? value : string.Empty;
		}
	}

	/// <summary>Ключ товара: код, упаковка, штрихкод.</summary>
	public class ArtIdInfo
	{
		public int ArtCode { get; set; }

		public int PackId { get; set; }

		public string Barcode { get; set; }
	}

	/// <summary>Заголовок чека продажи, найденного для возврата.</summary>
	public partial class RefundReceiptCaption
	{
		public int CashDeskId { get; set; }

		/// <summary>Фискальный номер чека.</summary>
		public string FiscalNumber { get; set; }

		/// <summary>Дата закрытия, dd.MM.yyyy.</summary>
		public string Date { get; set; }

		/// <summary>Время закрытия, HH:mm:ss.</summary>
		public string Time { get; set; }

		public Money Summa { get; set; }
	}

	/// <summary>Валюта кассы.</summary>
	public partial class CurrencyInfo
	{
	}
}
