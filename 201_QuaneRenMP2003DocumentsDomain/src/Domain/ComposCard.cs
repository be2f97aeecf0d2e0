/*
 * Reads a dish's card and its ingredient rows through ArticleGateway and wraps them in read-only
 * objects. ComposCard.Find looks up the card by the dish article's number. LoadComposIngr then
 * fetches that card's ingredient rows with a fresh query. Both classes keep the Session they were
 * read in, in a NonSerialized field. Later lookups (LoadComposIngr, Art, Unit) go through that
 * session, so they need a live one.
 */
using System;
using System.Collections.Generic;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Documents.Gateways;
using QuaneRen.MP2003.Documents.Services;

namespace QuaneRen.MP2003.Documents.Domain
{
	/// <summary>Что печатается по карте блюда.</summary>
	public enum ComposCardPrintType
	{
		/// <summary>Технико-технологическая карта</summary>
		ComposCard = 0,
		/// <summary>Калькуляционная карта</summary>
		Calculation = 1,
		/// <summary>Технологическая карта</summary>
		Technology = 2,
	}

	/// <summary>
	/// Карта блюда (запись COMPOSCARD, её номер - номер товара-блюда).
	/// </summary>
	[Serializable]
	public class ComposCard
	{
		[NonSerialized]
		private Session session;
		private readonly int cardID;
		private readonly string cardNum;
		private readonly DateTime cardDate;
		private readonly string menuWeight;
		private readonly string appearence;
		private readonly string taste;
		private readonly string feature;
		private readonly string production;
		private readonly string normFX;
		private readonly string normMB;
		private readonly string comment;

		internal ComposCard(ArticleDataSet.COMPOSCARDRow row, Session session)
		{
			this.session = session;
			cardID = row.COMPOSCARDID;
			// Every nullable text column becomes "" rather than null, so callers can print or
			// compare the properties without null checks. An empty value and a missing one look
			// the same.
			cardNum = row.IsCOMPOSCARDNUMNull() ? "" : row.COMPOSCARDNUM;
			// A missing date becomes DateTime.MinValue, which callers must treat as "no date". A
			// stored one is converted with DateTimeHelper.LogToDate.
			cardDate = row.IsCOMPOSCARDDATENull() ? DateTime.MinValue : DateTimeHelper.LogToDate(row.COMPOSCARDDATE);
			menuWeight = row.IsMENUWEIGHTNull() ? "" : row.MENUWEIGHT;
			appearence = row.IsAPPEARENCENull() ? "" : row.APPEARENCE;
			taste = row.IsTASTENull() ? "" : row.TASTE;
			feature = row.IsFEATURENull() ? "" : row.FEATURE;
			production = row.IsPRODUCTIONNull() ? "" : row.PRODUCTION;
			normFX = row.IsNORMFXNull() ? "" : row.NORMFX;
			normMB = row.IsNORMMBNull() ? "" : row.NORMMB;
			comment = row.IsCARDCOMMENTNull() ? "" : row.CARDCOMMENT;
		}

		public int CardID { get { return cardID; } }
		public string CardNum { get { return cardNum; } }
		public DateTime CardDate { get { return cardDate; } }
		public string MenuWeight { get { return menuWeight; } }
		public string Appearence { get { return appearence; } }
		public string Taste { get { return taste; } }
		public string Feature { get { return feature; } }
		public string Production { get { return production; } }
		public string NormFX { get { return normFX; } }
		public string NormMB { get { return normMB; } }
		public string Comment { get { return comment; } }

		/// <summary>Ингредиенты блюда.</summary>
		public ComposIngr[] LoadComposIngr()
		{
			ArticleDataSet.COMPOSINGRDataTable table = new ArticleDataSet.COMPOSINGRDataTable();
			// Every call runs a new query and builds new ComposIngr objects, and nothing is
			// cached. The array shows the rows as they are at call time, and a card without
			// ingredients yields an empty array.
			new ArticleGateway(session.DataProvider).LoadComposIngrByCartID(cardID, table);
			List<ComposIngr> result = new List<ComposIngr>();
			foreach (ArticleDataSet.COMPOSINGRRow row in table)
				result.Add(new ComposIngr(row, session));
			return result.ToArray();
		}

		/// <summary>Карта блюда-товара; null, если её нет.</summary>
		public static ComposCard Find(int artID, Session session)
		{
			ArticleDataSet.COMPOSCARDDataTable table = new ArticleDataSet.COMPOSCARDDataTable();
			new ArticleGateway(session.DataProvider).LoadComposCardByID(artID, table);
			// Only the first row is used. A dish without a card gives null, not an exception.
			return table.Count == 0 ? null : new ComposCard(table[0], session);
		}
	}

	/// <summary>
	/// Ингредиент блюда (запись COMPOSINGR): товар, его единица, веса в килограммах и цена закупки.
	/// </summary>
	[Serializable]
	public class ComposIngr
	{
		[NonSerialized]
		private Session session;
		private readonly int cardID;
		private readonly int ingrID;
		private readonly int? unitID;
		private readonly decimal grossWeight;
		private readonly decimal netWeight;
		private readonly decimal weight;
		private readonly Money purchPrice;

		internal ComposIngr(ArticleDataSet.COMPOSINGRRow row, Session session)
		{
			this.session = session;
			cardID = row.COMPOSCARDID;
			ingrID = row.COMPOSINGRID;
			// The unit stays null when the column is null. The Unit property then returns null
			// without any lookup.
			unitID = row.IsUNITIDNull() ? (int?)null : row.UNITID;
			// Missing weights become 0, so a weight that was never entered can't be told from a
			// real zero.
			grossWeight = row.IsGROSSWEIGHTNull() ? 0m : row.GROSSWEIGHT;
			netWeight = row.IsNETWEIGHTNull() ? 0m : row.NETWEIGHT;
			weight = row.IsWEIGHTNull() ? 0m : row.WEIGHT;
			// A missing price becomes a Money of 0. The stored value is handed to Money as a long.
			purchPrice = new Money(row.IsPURCHPRICENull() ? 0L : row.PURCHPRICE);
		}

		public int CardID { get { return cardID; } }
		/// <summary>Номер ингредиента - номер его товара.</summary>
		public int IngrID { get { return ingrID; } }
		public decimal GrossWeight { get { return grossWeight; } }
		public decimal NetWeight { get { return netWeight; } }
		public decimal Weight { get { return weight; } }
		public Money PurchPrice { get { return purchPrice; } }

		public Art Art
		{
			// Looked up on every read through the stored session; nothing is cached here.
			get { return Art.FindByID(ingrID, session); }
		}

		public Unit Unit
		{
			get { return unitID.HasValue ? Unit.Find(unitID.Value, session) : null; }
		}
	}
}
