/*
 * Loads a cash desk article from the local database. A code is resolved to a PACK row; then the
 * ART row, the department, the package properties and the PACKPRC price of the requested level are
 * read into read-only properties. The lookup tries a barcode first, then an article code, then a
 * package id, and records a barcode match so the package keeps the scanned code. DomainDb, shared
 * by the whole domain, opens the local database through a DataHolder and runs single-parameter
 * queries whose parameter name is taken from the SQL text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Товар кассы: упаковка (PACK) статьи (ART), найденная по штрих-коду (EXBARC), коду статьи
	/// или номеру упаковки, с ценой уровня цен (PACKPRC).
	/// </summary>
	[Serializable]
	public partial class Article
	{
		/// <summary>
		/// Упаковка товара и её числовые свойства (NUMPROPERTY группы свойств упаковки).
		/// </summary>
		[Serializable]
		public partial class Package
		{
			/// <summary>
			/// Keyed by the raw NUMPROPERTYKEY and STRPROPERTYKEY values. The constructor stores
			/// the caller's dictionaries by reference.
			/// </summary>
			private readonly Dictionary<int, decimal> numberProperties;
			private readonly Dictionary<int, string> stringProperties;

			internal Package(int packId, string packName, string barcode, Dictionary<int, decimal> numberProperties, Dictionary<int, string> stringProperties)
			{
				PackId = packId;
				PackName = packName;
				Barcode = barcode;
				this.numberProperties = numberProperties;
				this.stringProperties = stringProperties;
			}

			public int PackId { get; private set; }

			public string PackName { get; private set; }

			/// <summary>Штрих-код, по которому упаковка найдена (пусто - найдена по коду).</summary>
			public string Barcode { get; private set; }

			/// <summary>Числовое свойство упаковки; не задано - 1 (коэффициент) для ARTB_COEFF, иначе 0.</summary>
			public decimal GetNumberProperty(SyncConst.NumProperty.PropertyKey key)
			{
				decimal value;
				if (numberProperties.TryGetValue((int)key, out value))
				{
					return value;
				}
				return key == SyncConst.NumProperty.PropertyKey.ARTB_COEFF ? 1m : 0m;
			}

			/// <summary>Строковое свойство упаковки; не задано - пустая строка.</summary>
			public string GetStringProperty(SyncConst.StrProperty.PropertyKey key)
			{
				string value;
				// A key that is present but holds null also yields an empty string.
				return stringProperties.TryGetValue((int)key, out value) && value != null ? value : string.Empty;
			}
		}

		/// <summary>
		/// Groups checked by ContainsGroup. Both constructors add the article's GroupId to this
		/// list.
		/// </summary>
		private readonly List<int> groups = new List<int>();

		/// <summary>
		/// Товар по коду code (штрих-код, код статьи или номер упаковки) с ценой уровня priceLevelId.
		/// Не найден - MPDomainException.
		/// </summary>
		public Article(string code, int priceLevelId, IDomainCommon domainCommon)
		{
			IMPDataBase db = DomainDb.Open(domainCommon);
			// A null code is treated as empty and surrounding spaces are dropped, so " 4600 " and
			// "4600" find the same article.
			code = (code ?? string.Empty).Trim();
			DataRow pack = FindPack(db, code);
			if (pack == null)
			{
				throw new MPDomainException(string.Format(CashDeskStings.GetString(CashDeskStings.ArticleNotFound), code));
			}
			int packId = Convert.ToInt32(pack[SyncConst.Pack.PackID]);
			int artId = Convert.ToInt32(pack[SyncConst.Pack.ArtID]);
			// FindPack does not check the pack's article. A deleted or absent ART row still raises
			// the not-found error here.
			DataRow art = DomainDb.First(db, "SELECT * FROM ART WHERE ARTID = :ID AND DELFLAG = 0", "ART", "ARTID", artId);
			if (art == null)
			{
				throw new MPDomainException(string.Format(CashDeskStings.GetString(CashDeskStings.ArticleNotFound), code));
			}
			ArticleId = artId;
			ArtCode = DomainDb.Int(art[SyncConst.ART.ArtCode]);
			ArticleName = Convert.ToString(art[SyncConst.ART.ArtName]);
			ShortName = Convert.ToString(art[SyncConst.ART.ArtSName]);
			GroupId = DomainDb.Int(art[SyncConst.ART.GrpID]);
			groups.Add(GroupId);
			OfferId = art[SyncConst.ART.OfferID] == DBNull.Value ? (int?)null : Convert.ToInt32(art[SyncConst.ART.OfferID]);
			TaxGroupId = DomainDb.Int(art[SyncConst.ART.TaxGrpID]);
			UnitId = DomainDb.Int(pack[SyncConst.Pack.UnitID]);
			// отдел товара - ARTSDEPT (строки отделов зоны продаж кассы)
			DataRow sdept = DomainDb.First(db, "SELECT A.SDEPTID FROM ARTSDEPT A JOIN SDEPT S ON S.SDEPTID = A.SDEPTID "
				+ "WHERE A.ARTID = :ID AND A.DELFLAG = 0 AND S.DELFLAG = 0 ORDER BY A.SDEPTID", "ARTSDEPT", "ARTID", artId);
			// When an article is in several departments, the ORDER BY picks the lowest SDEPTID. No
			// row leaves SDeptId null.
			SDeptId = sdept == null ? (int?)null : Convert.ToInt32(sdept[SyncConst.ArtSDept.SDeptID]);

			Dictionary<int, decimal> numbers = new Dictionary<int, decimal>();
			Dictionary<int, string> strings = new Dictionary<int, string>();
			if (pack[SyncConst.Pack.PropertyGrpID] != DBNull.Value)
			{
				LoadProperties(db, Convert.ToInt32(pack[SyncConst.Pack.PropertyGrpID]), numbers, strings);
			}
			// Only a barcode hit keeps the scanned code on the package, which lets Article.BarCode
			// prefer it over EXBARC. The quantity kind is not set here; Package.LoadKind reads it
			// on first access.
			Pack = new Package(packId, Convert.ToString(pack[SyncConst.Pack.PackName]), FoundByBarcode ? code : string.Empty, numbers, strings);
			// The return value is ignored. Without a price at this level, HasPrice stays false and
			// the price properties keep their defaults.
			LoadPrice(db, priceLevelId);
		}

		/// <summary>
		/// Set by FindPack, which has to run before the package is built.
		/// </summary>
		private bool FoundByBarcode { get; set; }

		/// <summary>
		/// Свойства группы свойств упаковки: числовые (NUMPROPERTY - NUMBERS) и строковые (STRPROPERTY - STRINGS).
		/// </summary>
		private static void LoadProperties(IMPDataBase db, int propertyGrpId, Dictionary<int, decimal> numbers, Dictionary<int, string> strings)
		{
			// Only non-deleted properties whose NUMBERS row is also non-deleted are read. For a
			// duplicate key, the last row returned wins.
			foreach (DataRow row in DomainDb.Select(db, "SELECT P.NUMPROPERTYKEY, N.NUMBERVALUE FROM NUMPROPERTY P JOIN NUMBERS N ON N.NUMBERID = P.NUMBERID "
				+ "WHERE P.PROPERTYGRPID = :GRP AND P.DELFLAG = 0 AND N.DELFLAG = 0", "NUMPROPERTY", "PROPERTYGRPID", propertyGrpId).Rows)
			{
				// NULL numbers are skipped, so GetNumberProperty falls back to its default for
				// that key.
				if (row["NUMBERVALUE"] != DBNull.Value)
				{
					numbers[Convert.ToInt32(row["NUMPROPERTYKEY"])] = Convert.ToDecimal(row["NUMBERVALUE"]);
				}
			}
			foreach (DataRow row in DomainDb.Select(db, "SELECT P.STRPROPERTYKEY, S.STRINGVALUE FROM STRPROPERTY P JOIN STRINGS S ON S.STRINGID = P.STRINGID "
				+ "WHERE P.PROPERTYGRPID = :GRP AND P.DELFLAG = 0 AND S.DELFLAG = 0", "STRPROPERTY", "PROPERTYGRPID", propertyGrpId).Rows)
			{
				strings[Convert.ToInt32(row["STRPROPERTYKEY"])] = Convert.ToString(row["STRINGVALUE"]);
			}
		}

		/// <summary>
		/// Resolves the code in a fixed order, and the first step that yields a row wins. For
		/// example, code "123" with no EXBARC row tries ART with ARTCODE 123 and its default pack;
		/// if that gives nothing, it tries PACK with PACKID 123. A code like "12a" ends with null.
		/// </summary>
		private DataRow FindPack(IMPDataBase db, string code)
		{
			DataRow barc = DomainDb.First(db, "SELECT * FROM EXBARC WHERE EXBARCBODY = :CODE AND DELFLAG = 0", "EXBARC", "EXBARCBODY", code);
			// An EXBARC row without a PACKID is ignored and the numeric lookups are tried. A
			// barcode that does have a PACKID never falls back to them.
			if (barc != null && barc[SyncConst.Exbarc.PackID] != DBNull.Value)
			{
				// Set before the pack lookup, so it stays true even if the pack is deleted. The
				// constructor then throws anyway.
				FoundByBarcode = true;
				return DomainDb.First(db, "SELECT * FROM PACK WHERE PACKID = :ID AND DELFLAG = 0", "PACK", "PACKID", Convert.ToInt32(barc[SyncConst.Exbarc.PackID]));
			}
			int number;
			if (!int.TryParse(code, out number))
			{
				return null;
			}
			// код статьи - её упаковка по умолчанию (или первая)
			DataRow art = DomainDb.First(db, "SELECT * FROM ART WHERE ARTCODE = :CODE AND DELFLAG = 0", "ART", "ARTCODE", number);
			if (art != null)
			{
				// An article code with no live packages falls through to the package id lookup
				// below.
				DataTable packs = DomainDb.Select(db, "SELECT * FROM PACK WHERE ARTID = :ID AND DELFLAG = 0 ORDER BY ISDEFAULT DESC, PACKID", "PACK", "ARTID", Convert.ToInt32(art[SyncConst.ART.ArtID]));
				if (packs.Rows.Count > 0)
				{
					return packs.Rows[0];
				}
			}
			return DomainDb.First(db, "SELECT * FROM PACK WHERE PACKID = :ID AND DELFLAG = 0", "PACK", "PACKID", number);
		}

		/// <summary>
		/// Цена упаковки уровня priceLevelId (PACKPRC); нет цены этого уровня - false, цена прежняя.
		/// </summary>
		internal bool LoadPrice(IMPDataBase db, int priceLevelId)
		{
			QueryParamCollection qp = new QueryParamCollection();
			qp.Add(new QueryParam("PACKPRC", "PACKID", "ID", Pack.PackId));
			qp.Add(new QueryParam("PACKPRC", "PRCLEVELID", "LVL", priceLevelId));
			DataTable prices = db.GetDir(new PrepQuery("SELECT * FROM PACKPRC WHERE PACKID = :ID AND PRCLEVELID = :LVL AND DELFLAG = 0", qp), false);
			if (prices.Rows.Count == 0)
			{
				return false;
			}
			DataRow row = prices.Rows[0];
			// The article and package levels are updated only on success, so a failed call leaves
			// the earlier level and prices in place.
			PriceLevelId = priceLevelId;
			Pack.PriceLevelId = priceLevelId;
			Price = DomainDb.ToMoney(row[SyncConst.PackPrc.PackPrice]);
			MinPrice = DomainDb.ToMoney(row[SyncConst.PackPrc.PackMinPrice]);
			BonusMinPrice = DomainDb.ToMoney(row[SyncConst.PackPrc.PackBonusMinPrice]);
			// A NULL extended minimum price copies MinPrice. NULL in the other price columns
			// becomes 0 through ToMoney.
			ExtMinPrice = row[SyncConst.PackPrc.PackExtMinPrice] == DBNull.Value ? MinPrice : DomainDb.ToMoney(row[SyncConst.PackPrc.PackExtMinPrice]);
			HasPrice = true;
			return true;
		}

		public int ArticleId { get; private set; }

		public int ArtCode { get; private set; }

		public string ArticleName { get; private set; }

		public string ShortName { get; private set; }

		public int GroupId { get; private set; }

		public int? OfferId { get; private set; }

		public int TaxGroupId { get; private set; }

		public int UnitId { get; private set; }

		/// <summary>Отдел товара (SDEPTID из ARTSDEPT); нет - null.</summary>
		public int? SDeptId { get; private set; }

		public Package Pack { get; private set; }

		public int PriceLevelId { get; private set; }

		public bool HasPrice { get; private set; }

		public Money Price { get; private set; }

		public Money MinPrice { get; private set; }

		public Money BonusMinPrice { get; private set; }

		public Money ExtMinPrice { get; private set; }

		/// <summary>Входит ли товар в группу groupId.</summary>
		public bool ContainsGroup(int groupId)
		{
			return groups.Contains(groupId);
		}
	}

	/// <summary>
	/// Чтение и запись локальной БД для домена: запросы с параметрами.
	/// </summary>
	internal static class DomainDb
	{
		/// <summary>
		/// Uses the domain context's DataHolder when it has one, otherwise the process-wide
		/// instance. It refreshes the connection on every call before returning the local database.
		/// </summary>
		internal static IMPDataBase Open(IDomainCommon domainCommon)
		{
			DataBaseGateway.DataHolder holder = domainCommon != null && domainCommon.DataHolder != null
				? domainCommon.DataHolder : DataBaseGateway.DataHolder.GetUniqueInstance();
			holder.RefreshConnection();
			return holder.LocalDB;
		}

		internal static DataTable Select(IMPDataBase db, string query, string table, string field, object value)
		{
			QueryParamCollection qp = new QueryParamCollection();
			// The parameter name is the text after the first ':' up to a space or ')'. For
			// example, "... PACKID = :ID AND DELFLAG = 0" gives "ID". Only that one parameter is
			// bound, so each query may use exactly one placeholder.
			string name = query.Substring(query.IndexOf(':') + 1).Split(' ', ')')[0];
			qp.Add(new QueryParam(table, field, name, value));
			return db.GetDir(new PrepQuery(query, qp), false);
		}

		/// <summary>
		/// Returns the first row in the query's order, or null when no row matches.
		/// </summary>
		internal static DataRow First(IMPDataBase db, string query, string table, string field, object value)
		{
			DataTable result = Select(db, query, table, field, value);
			return result.Rows.Count == 0 ? null : result.Rows[0];
		}

		internal static int Int(object value)
		{
			// NULL and null both read as 0, so callers cannot tell an absent value from a stored
			// 0.
			return value == null || value == DBNull.Value ? 0 : Convert.ToInt32(value);
		}

		internal static Money ToMoney(object value)
		{
			// Money follows the same rule: NULL or null becomes a zero amount.
			return value == null || value == DBNull.Value ? new Money(0) : new Money(Convert.ToDecimal(value));
		}
	}
}
