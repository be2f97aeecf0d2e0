/*
 * Adds a constructor that looks an article up by package id, plus lazily loaded data: the barcode,
 * all packages of the article with their own barcodes and prices, and each package's quantity
 * kind. CreatePackage builds a Package from a PACK row with LoadProperties from Article.cs and
 * sets its quantity kind at once. Packages built elsewhere read their kind on first access through
 * LoadKind. The lazy members open the shared DataHolder's database, not the one given to the
 * constructor.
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
	/// Товар для кассы самообслуживания (140): упаковки статьи с ценами, вид количества упаковки
	/// (PACK.PACKDTYPE, дробность PACK.QUANTMASK), штрих-код товара.
	/// </summary>
	public partial class Article
	{
		/// <summary>
		/// Cache for Packages. It stays null until the first read and is then fixed for the
		/// object's life.
		/// </summary>
		private Package[] packages;
		/// <summary>
		/// Cache for BarCode. Null means not yet resolved, while an empty string is a resolved "no
		/// barcode".
		/// </summary>
		private string barCode;

		/// <summary>
		/// Товар по номеру упаковки packId с ценой уровня priceLevelId. Не найден - MPDomainException.
		/// </summary>
		internal Article(int packId, int priceLevelId, IDomainCommon domainCommon)
		{
			IMPDataBase db = DomainDb.Open(domainCommon);
			// Both the pack and its article must be undeleted. A missing pack leaves art null, so
			// both cases end in the same exception flagged ArtNotFound.
			DataRow pack = DomainDb.First(db, "SELECT * FROM PACK WHERE PACKID = :ID AND DELFLAG = 0", "PACK", "PACKID", packId);
			DataRow art = pack == null ? null
				: DomainDb.First(db, "SELECT * FROM ART WHERE ARTID = :ID AND DELFLAG = 0", "ART", "ARTID", Convert.ToInt32(pack[SyncConst.Pack.ArtID]));
			if (art == null)
			{
				throw new MPDomainException(string.Format(CashDeskStings.GetString(CashDeskStings.ArticleNotFound), packId)) { ArtNotFound = true };
			}
			ArticleId = Convert.ToInt32(pack[SyncConst.Pack.ArtID]);
			ArtCode = DomainDb.Int(art[SyncConst.ART.ArtCode]);
			ArticleName = Convert.ToString(art[SyncConst.ART.ArtName]);
			ShortName = Convert.ToString(art[SyncConst.ART.ArtSName]);
			GroupId = DomainDb.Int(art[SyncConst.ART.GrpID]);
			groups.Add(GroupId);
			OfferId = art[SyncConst.ART.OfferID] == DBNull.Value ? (int?)null : Convert.ToInt32(art[SyncConst.ART.OfferID]);
			TaxGroupId = DomainDb.Int(art[SyncConst.ART.TaxGrpID]);
			UnitId = DomainDb.Int(pack[SyncConst.Pack.UnitID]);
			// The quantity kind is set here from the row already loaded, so LoadKind does not
			// query PACK again for this package.
			Pack = CreatePackage(db, pack, string.Empty);
			LoadPrice(db, priceLevelId);
		}

		/// <summary>
		/// Упаковка из строки PACK: свойства её группы свойств, вид и дробность количества.
		/// </summary>
		private static Package CreatePackage(IMPDataBase db, DataRow pack, string barcode)
		{
			Dictionary<int, decimal> numbers = new Dictionary<int, decimal>();
			Dictionary<int, string> strings = new Dictionary<int, string>();
			if (pack[SyncConst.Pack.PropertyGrpID] != DBNull.Value)
			{
				LoadProperties(db, Convert.ToInt32(pack[SyncConst.Pack.PropertyGrpID]), numbers, strings);
			}
			Package result = new Package(Convert.ToInt32(pack[SyncConst.Pack.PackID]), Convert.ToString(pack[SyncConst.Pack.PackName]), barcode, numbers, strings);
			result.SetQuantityKind(pack);
			return result;
		}

		/// <summary>
		/// Штрих-код товара: тот, по которому он найден, иначе первый штрих-код его упаковки (EXBARC);
		/// нет - пустая строка.
		/// </summary>
		public string BarCode
		{
			get
			{
				if (barCode == null)
				{
					// Uses the shared DataHolder's database, not the one from the constructor's
					// domainCommon.
					barCode = !string.IsNullOrEmpty(Pack.Barcode) ? Pack.Barcode : FirstBarcode(DomainDb.Open(null), Pack.PackId);
				}
				return barCode;
			}
		}

		private static string FirstBarcode(IMPDataBase db, int packId)
		{
			// Ordering by EXBARCID makes "first" the barcode with the lowest id.
			DataTable barcodes = DomainDb.Select(db, "SELECT EXBARCBODY FROM EXBARC WHERE PACKID = :ID AND DELFLAG = 0 ORDER BY EXBARCID", "EXBARC", "PACKID", packId);
			return barcodes.Rows.Count == 0 ? string.Empty : Convert.ToString(barcodes.Rows[0]["EXBARCBODY"]);
		}

		/// <summary>
		/// Все упаковки статьи (упаковка по умолчанию первой), каждая со своим штрих-кодом и ценой
		/// уровня цен товара.
		/// </summary>
		public Package[] Packages
		{
			get
			{
				if (packages == null)
				{
					IMPDataBase db = DomainDb.Open(null);
					List<Package> list = new List<Package>();
					foreach (DataRow row in DomainDb.Select(db, "SELECT * FROM PACK WHERE ARTID = :ID AND DELFLAG = 0 ORDER BY ISDEFAULT DESC, PACKID", "PACK", "ARTID", ArticleId).Rows)
					{
						int packId = Convert.ToInt32(row[SyncConst.Pack.PackID]);
						// Each package gets its own first EXBARC barcode, not the code the article
						// was found by. PriceLevelId is set only when LoadPrice found a price. For
						// example, after Article(code, 5, ...) with no level 5 row in PACKPRC,
						// PriceLevelId is still 0 and the packages are priced at level 0.
						Package package = CreatePackage(db, row, FirstBarcode(db, packId));
						package.LoadPackPrice(db, PriceLevelId);
						list.Add(package);
					}
					packages = list.ToArray();
				}
				return packages;
			}
		}

		public partial class Package
		{
			private bool kindLoaded;
			private Quantity.QuantityTypes quantityType = Quantity.QuantityTypes.Piece;
			private Quantity.PartialTypes partialType = Quantity.PartialTypes.None;

			/// <summary>Вид количества упаковки (PACK.PACKDTYPE: 0 - весовой, 1 - штучный ...).</summary>
			public Quantity.QuantityTypes QuantityType
			{
				get
				{
					LoadKind();
					return quantityType;
				}
			}

			/// <summary>Дробность количества упаковки (PACK.QUANTMASK).</summary>
			public Quantity.PartialTypes PartialType
			{
				get
				{
					LoadKind();
					return partialType;
				}
			}

			/// <summary>Цена упаковки уровня PriceLevelId (нет цены - 0).</summary>
			public Money Price { get; private set; }

			internal void SetQuantityKind(DataRow pack)
			{
				// A NULL PACKDTYPE means piece goods. QUANTMASK goes through DomainDb.Int, so NULL
				// becomes 0 before the cast.
				quantityType = pack[SyncConst.Pack.PackDType] == DBNull.Value ? Quantity.QuantityTypes.Piece : (Quantity.QuantityTypes)Convert.ToInt32(pack[SyncConst.Pack.PackDType]);
				partialType = (Quantity.PartialTypes)DomainDb.Int(pack[SyncConst.Pack.QuantMask]);
				kindLoaded = true;
			}

			/// <summary>
			/// Packages built by the public Article constructor skip SetQuantityKind, so their kind
			/// is read here on first access. The lookup is by PACKID alone, and a missing row keeps
			/// the Piece and None field defaults.
			/// </summary>
			private void LoadKind()
			{
				if (kindLoaded)
				{
					return;
				}
				DataRow pack = DomainDb.First(DomainDb.Open(null), "SELECT * FROM PACK WHERE PACKID = :ID", "PACK", "PACKID", PackId);
				if (pack != null)
				{
					SetQuantityKind(pack);
				}
				// Marks the kind as loaded even when no row was found, so a missing pack is not
				// queried again.
				kindLoaded = true;
			}

			internal void LoadPackPrice(IMPDataBase db, int priceLevelId)
			{
				QueryParamCollection qp = new QueryParamCollection();
				qp.Add(new QueryParam("PACKPRC", "PACKID", "ID", PackId));
				qp.Add(new QueryParam("PACKPRC", "PRCLEVELID", "LVL", priceLevelId));
				DataTable prices = db.GetDir(new PrepQuery("SELECT * FROM PACKPRC WHERE PACKID = :ID AND PRCLEVELID = :LVL AND DELFLAG = 0", qp), false);
				// A missing price row gives 0. Unlike Article.LoadPrice, the level is still
				// recorded in that case.
				Price = prices.Rows.Count == 0 ? new Money(0) : DomainDb.ToMoney(prices.Rows[0][SyncConst.PackPrc.PackPrice]);
				PriceLevelId = priceLevelId;
			}
		}
	}
}
