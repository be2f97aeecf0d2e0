/*
 * Domain wrappers over typed ArticleDataSet rows for goods, their packs, units, barcode templates
 * and group trees. Each class copies its row's fields in the constructor. It reaches the database
 * through gateways built on the Session's DataProvider, either in static Find and Load methods or
 * in properties that load related records on demand. The Session is marked NonSerialized, so after
 * deserialization the properties that check it return null unless a value was cached before.
 * Equality is by database ID, and Pack wraps an Entities.Pack and acts as its IPackLoader.
 */
using System;
using System.Collections.Generic;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Documents.Gateways;
using QuaneRen.MP2003.Documents.Services;

namespace QuaneRen.MP2003.Documents.Domain
{
	/// <summary>
	/// Товар (запись ART).
	/// </summary>
	[Serializable]
	public class Art
	{
		/// <summary>
		/// Identity and name fields are copied once from the row. The group IDs refer to related
		/// records that are fetched only when their property is read.
		/// </summary>
		private readonly int artID;
		private readonly int artCode;
		private readonly string artName;
		private readonly string artSName;
		private readonly int? grpID;
		private readonly int? taxGrpID;
		[NonSerialized]
		private Session session;
		/// <summary>
		/// The cached tax group is serialized with the article, so it stays available after
		/// deserialization even though the session does not.
		/// </summary>
		private TaxGrp taxGrp;

		/// <summary>
		/// ArtCode falls back to 0 when its column is null, the group IDs stay null, and a null
		/// short name becomes an empty string.
		/// </summary>
		internal Art(ArticleDataSet.ARTRow row, Session session)
		{
			this.session = session;
			artID = row.ARTID;
			artCode = RowValue.Int(row, SyncConst.ART.ArtCode, 0);
			artName = RowValue.Str(row, SyncConst.ART.ArtName);
			artSName = row.IsARTSNAMENull() ? "" : row.ARTSNAME;
			grpID = RowValue.Int(row, SyncConst.ART.GrpID);
			taxGrpID = RowValue.Int(row, SyncConst.ART.TaxGrpID);
		}

		public int ArtID
		{
			get { return artID; }
		}

		public int ArtCode
		{
			get { return artCode; }
		}

		public string ArtName
		{
			get { return artName; }
		}

		public string ArtSName
		{
			get { return artSName; }
		}

		/// <summary>
		/// Returns the same value as ArtSName.
		/// </summary>
		public string ArtShortName
		{
			get { return artSName; }
		}

		/// <summary>Название товара, а без него - краткое.</summary>
		public string ArtAnyName
		{
			// Falls back to the short name only when the full name is empty: name "" with short
			// name "Milk" gives "Milk".
			get { return artName.Length > 0 ? artName : artSName; }
		}

		/// <summary>Карта блюда; null, если товар - не блюдо.</summary>
		public ComposCard ComposCard
		{
			// Looked up on every read, with no caching, and null when there is no session.
			get { return session == null ? null : ComposCard.Find(artID, session); }
		}

		/// <summary>Группа товара; null, если не задана.</summary>
		public Grp Grp
		{
			// Queried on every read. It is also null when no group has this ID.
			get { return grpID.HasValue && session != null ? Grp.Find(grpID.Value, session) : null; }
		}

		public int? GrpID
		{
			get { return grpID; }
		}

		/// <summary>Налоговая группа товара; null, если не задана.</summary>
		public TaxGrp TaxGrp
		{
			get
			{
				// Cached after the first lookup that finds a group. A null result is not cached,
				// so a missing group is queried again on each read.
				if (taxGrp == null && taxGrpID.HasValue && session != null)
					taxGrp = TaxGrp.Find(taxGrpID.Value, session);
				return taxGrp;
			}
		}

		/// <summary>Ставка НДС товара (0, если налоговой группы нет).</summary>
		public Percent TaxRate
		{
			// TaxGrp is read twice here, but the second read comes from the cache.
			get { return TaxGrp == null ? new Percent(0) : TaxGrp.TaxGrpRate; }
		}

		/// <summary>Упаковки товара (не помеченные на удаление).</summary>
		public Pack[] LoadPacks()
		{
			// Each row becomes a Pack that shares this article's session. An article with no packs
			// gives an empty array.
			ArticleDataSet.PACKDataTable table = new ArticleDataSet.PACKDataTable();
			new ArticleGateway(session.DataProvider).LoadPackByArtID(artID, table);
			List<Pack> result = new List<Pack>();
			foreach (ArticleDataSet.PACKRow row in table)
				result.Add(new Pack(row, session));
			return result.ToArray();
		}

		public static Art FindByID(int artID, Session session)
		{
			ArticleDataSet.ARTDataTable table = new ArticleDataSet.ARTDataTable();
			new ArticleGateway(session.DataProvider).LoadArtByID(artID, table);
			// Only the first row is used, and no row gives null. FindByCode below works the same
			// way.
			return table.Count == 0 ? null : new Art(table[0], session);
		}

		/// <summary>Товары, в наименовании которых есть подстрока.</summary>
		public static Art[] FindBySubName(string subName, Session session)
		{
			ArticleDataSet.ARTDataTable table = new ArticleDataSet.ARTDataTable();
			// A null substring is sent as an empty one; the gateway does the matching.
			new ArticleGateway(session.DataProvider).LoadArtBySubName(subName ?? "", table);
			Art[] result = new Art[table.Count];
			for (int i = 0; i < table.Count; i++)
				result[i] = new Art(table[i], session);
			return result;
		}

		public static Art FindByCode(int artCode, Session session)
		{
			ArticleDataSet.ARTDataTable table = new ArticleDataSet.ARTDataTable();
			new ArticleGateway(session.DataProvider).LoadArtByCode(artCode, table);
			return table.Count == 0 ? null : new Art(table[0], session);
		}

		public override bool Equals(object obj)
		{
			Art other = obj as Art;
			// Equality is by ARTID alone, so two Art objects loaded separately for one record are
			// equal, and the hash is the ID itself.
			return other != null && other.artID == artID;
		}

		public override int GetHashCode()
		{
			return artID;
		}

		public override string ToString()
		{
			return artName;
		}
	}

	/// <summary>
	/// Упаковка товара (запись PACK), как упаковка сущностей: её единица и доп. штрихкоды
	/// догружаются через шлюзы товаров.
	/// </summary>
	[Serializable]
	public class Pack : QuaneRen.MP2003.Entities.IPackLoader
	{
		/// <summary>
		/// All the pack's data lives in this entity, and the properties below read through it.
		/// </summary>
		private readonly QuaneRen.MP2003.Entities.Pack entity;
		[NonSerialized]
		private Session session;
		/// <summary>
		/// The parent article is cached here on the first read of Art.
		/// </summary>
		private Art art;

		internal Pack(ArticleDataSet.PACKRow row, Session session)
		{
			this.session = session;
			// The entity receives this Pack as its loader. Columns read with a 0 fallback become 0
			// when null, while BarcID, TareID and PropertyGrpID stay null. IsDefault and DELFLAG
			// become true for any non-zero value.
			entity = new QuaneRen.MP2003.Entities.Pack(this, row.PACKID,
				RowValue.Int(row, SyncConst.Pack.ArtID, 0),
				RowValue.Int(row, SyncConst.Pack.BarcID),
				RowValue.Int(row, SyncConst.Pack.TareID),
				RowValue.Int(row, SyncConst.Pack.UnitID, 0),
				RowValue.Int(row, SyncConst.Pack.PropertyGrpID),
				RowValue.Str(row, SyncConst.Pack.PackName),
				RowValue.Int(row, SyncConst.Pack.PackQuant, 0),
				RowValue.Int(row, SyncConst.Pack.QuantMask, 0),
				RowValue.Int(row, SyncConst.Pack.PackShelfLife, 0),
				RowValue.Int(row, SyncConst.Pack.PackDType, 0),
				RowValue.Int(row, SyncConst.Pack.IsDefault, 0) != 0,
				row.DELFLAG != 0, row.UPDATENUM);
		}

		public QuaneRen.MP2003.Entities.Pack Entity
		{
			get { return entity; }
		}

		public int PackID
		{
			get { return entity.DbId; }
		}

		public string PackName
		{
			get { return entity.PackName; }
		}

		public int ArtID
		{
			get { return entity.ArtId; }
		}

		/// <summary>Дробность количества упаковки (PACK.QUANTMASK).</summary>
		public Quantity.PartialTypes QuantMask
		{
			get { return (Quantity.PartialTypes)entity.QuantMask; }
		}

		/// <summary>Вид количества упаковки (PACK.PACKDTYPE: весовое или штучное).</summary>
		public Quantity.QuantityTypes PackDType
		{
			get { return (Quantity.QuantityTypes)entity.PackDType; }
		}

		public Quantity.QuantityTypes QuantityType
		{
			get { return PackDType; }
		}

		public bool IsDefault
		{
			get { return entity.IsDefault; }
		}

		/// <summary>Пометка на удаление (1) или 0.</summary>
		public int PackDelflag
		{
			// Turns the entity's bool back into the 1/0 form of the DELFLAG column.
			get { return entity.DelFlag ? 1 : 0; }
		}

		/// <summary>Единица упаковки; null, если её нет.</summary>
		public Unit Unit
		{
			// Each read creates a new wrapper, so compare units with Equals, which goes by UnitID.
			get { return entity.Unit == null ? null : new Unit(entity.Unit); }
		}

		/// <summary>Шаблон штрихкода упаковки; null, если не задан.</summary>
		public Barc Barc
		{
			// Queried on each read. Null without a session or when no BarcID is set.
			get { return entity.BarcId.HasValue && session != null ? Barc.Find(entity.BarcId.Value, session) : null; }
		}

		public Art Art
		{
			get
			{
				// Loaded once and then cached. If the article is missing, the result is null and
				// it is looked up again on the next read.
				if (art == null && session != null)
					art = Art.FindByID(ArtID, session);
				return art;
			}
		}

		public int UnitID
		{
			get { return entity.UnitId; }
		}

		public string UnitName
		{
			// Returns an empty string, not null, when the pack has no unit.
			get { return entity.Unit == null ? "" : entity.Unit.UnitName; }
		}

		QuaneRen.MP2003.Entities.Unit QuaneRen.MP2003.Entities.IPackLoader.GetUnit(QuaneRen.MP2003.Entities.Pack pack)
		{
			// Builds the entity unit the same way as Unit.Find, with null names stored as empty
			// strings. Returns null without a session or when no UNIT row matches pack.UnitId.
			if (session == null)
				return null;
			ArticleDataSet.UNITDataTable table = new ArticleDataSet.UNITDataTable();
			new ArticleGateway(session.DataProvider).LoadUnit(pack.UnitId, table);
			if (table.Count == 0)
				return null;
			QuaneRen.MP2003.Entities.Unit unit = new QuaneRen.MP2003.Entities.Unit(table[0].UNITID);
			unit.UnitName = table[0].IsUNITNAMENull() ? "" : table[0].UNITNAME;
			unit.UnitFullName = table[0].IsUNITFULLNAMENull() ? "" : table[0].UNITFULLNAME;
			return unit;
		}

		QuaneRen.MP2003.Entities.PropertyGrp QuaneRen.MP2003.Entities.IPackLoader.GetPropertyGrp(QuaneRen.MP2003.Entities.Pack pack)
		{
			return null;
		}

		QuaneRen.MP2003.Entities.ExBarc[] QuaneRen.MP2003.Entities.IPackLoader.GetExBarcs(QuaneRen.MP2003.Entities.Pack pack)
		{
			return new QuaneRen.MP2003.Entities.ExBarc[0];
		}

		/// <summary>
		/// Цена упаковки с НДС на уровне цен (PACKPRC.PACKPRICE); нет цены - null.
		/// </summary>
		public Money? LoadPackPrice(PrcLevel prcLevel)
		{
			// A null level or a missing session gives null without a query. Only the first
			// matching PACKPRC row is read.
			if (prcLevel == null || session == null)
				return null;
			ArticleDataSet.PACKPRCDataTable table = new ArticleDataSet.PACKPRCDataTable();
			new ArticleGateway(session.DataProvider).LoadPackPrc(PackID, prcLevel.PrcLevelID, table);
			if (table.Count == 0 || table[0].IsPACKPRICENull())
				return null;
			// Цена хранится в копейках, как и Money.
			return new Money(table[0].PACKPRICE);
		}

		public static Pack FindByID(int packID, Session session)
		{
			ArticleDataSet.PACKDataTable table = new ArticleDataSet.PACKDataTable();
			new ArticleGateway(session.DataProvider).LoadPackByID(packID, table);
			return table.Count == 0 ? null : new Pack(table[0], session);
		}

		/// <summary>
		/// Упаковки со штрихкодом (EXBARC) и количество, которое означает один его скан: одна
		/// единица вида количества упаковки.
		/// </summary>
		public static KeyValuePair<Pack, Quantity>[] FindQuantityByBarcode(string barcode, Session session)
		{
			// No match gives an empty array. Several packs that share the barcode each get their
			// own pair, in table order.
			ArticleDataSet.PACKDataTable table = new ArticleDataSet.PACKDataTable();
			new ArticleGateway(session.DataProvider).LoadPackByBarcode(barcode, table);
			List<KeyValuePair<Pack, Quantity>> result = new List<KeyValuePair<Pack, Quantity>>();
			foreach (ArticleDataSet.PACKRow row in table)
			{
				Pack pack = new Pack(row, session);
				result.Add(new KeyValuePair<Pack, Quantity>(pack, new Quantity(1m, pack.QuantityType)));
			}
			return result.ToArray();
		}

		public override bool Equals(object obj)
		{
			Pack other = obj as Pack;
			return other != null && other.PackID == PackID;
		}

		public override int GetHashCode()
		{
			return PackID;
		}

		public static bool operator ==(Pack a, Pack b)
		{
			// Both operators go through object.Equals, which treats two nulls as equal and a
			// single null as unequal, so comparing a Pack with null does not throw.
			return Equals(a, b);
		}

		public static bool operator !=(Pack a, Pack b)
		{
			return !Equals(a, b);
		}

		public override string ToString()
		{
			return PackName;
		}
	}
}

namespace QuaneRen.MP2003.Documents.Domain
{
	/// <summary>
	/// Единица измерения (запись UNIT), как единица сущностей.
	/// </summary>
	[Serializable]
	public class Unit
	{
		private readonly QuaneRen.MP2003.Entities.Unit entity;

		public Unit(QuaneRen.MP2003.Entities.Unit entity)
		{
			this.entity = entity;
		}

		public int UnitID
		{
			get { return entity.UnitID; }
		}

		public string UnitName
		{
			get { return entity.UnitName; }
		}

		/// <summary>Полное наименование, а без него краткое.</summary>
		public string UnitAnyName
		{
			// A null or empty full name falls back to UnitName.
			get { return string.IsNullOrEmpty(UnitFullName) ? UnitName : UnitFullName; }
		}

		public string UnitFullName
		{
			get { return entity.UnitFullName; }
		}

		/// <summary>Все единицы измерения.</summary>
		public static Unit[] LoadAll(Session session)
		{
			// Each listed row is rebuilt through Find by its UNITID, so every entry is built the
			// same way as a single lookup.
			ArticleDataSet.UNITDataTable table = new ArticleDataSet.UNITDataTable();
			new ArticleGateway(session.DataProvider).LoadAllUnit(table);
			Unit[] result = new Unit[table.Count];
			for (int i = 0; i < table.Count; i++)
				result[i] = Find(table[i].UNITID, session);
			return result;
		}

		public static Unit Find(int unitID, Session session)
		{
			ArticleDataSet.UNITDataTable table = new ArticleDataSet.UNITDataTable();
			new ArticleGateway(session.DataProvider).LoadUnit(unitID, table);
			if (table.Count == 0)
				return null;
			// Null name columns are stored as empty strings.
			QuaneRen.MP2003.Entities.Unit unit = new QuaneRen.MP2003.Entities.Unit(table[0].UNITID);
			unit.UnitName = table[0].IsUNITNAMENull() ? "" : table[0].UNITNAME;
			unit.UnitFullName = table[0].IsUNITFULLNAMENull() ? "" : table[0].UNITFULLNAME;
			return new Unit(unit);
		}

		public override bool Equals(object obj)
		{
			Unit other = obj as Unit;
			return other != null && other.UnitID == UnitID;
		}

		public override int GetHashCode()
		{
			return UnitID;
		}

		public override string ToString()
		{
			return UnitName;
		}
	}

	/// <summary>
	/// Шаблон штрихкода (запись BARC).
	/// </summary>
	[Serializable]
	public class Barc
	{
		private readonly int barcID;
		private readonly string barcName;

		internal Barc(ArticleDataSet.BARCRow row)
		{
			barcID = row.BARCID;
			// A null name is stored as an empty string, which ToString then returns.
			barcName = row.IsBARCNAMENull() ? "" : row.BARCNAME;
		}

		public int BarcID
		{
			get { return barcID; }
		}

		public string BarcName
		{
			get { return barcName; }
		}

		/// <summary>Все типы штрих-кодов.</summary>
		public static Barc[] LoadAll(Session session)
		{
			ArticleDataSet.BARCDataTable table = new ArticleDataSet.BARCDataTable();
			new ArticleGateway(session.DataProvider).LoadAllBarc(table);
			Barc[] result = new Barc[table.Count];
			for (int i = 0; i < table.Count; i++)
				result[i] = new Barc(table[i]);
			return result;
		}

		public static Barc Find(int barcID, Session session)
		{
			ArticleDataSet.BARCDataTable table = new ArticleDataSet.BARCDataTable();
			new ArticleGateway(session.DataProvider).LoadBarcByID(barcID, table);
			// Only the first row is used; no row gives null.
			return table.Count == 0 ? null : new Barc(table[0]);
		}

		public override string ToString()
		{
			return barcName;
		}
	}

	/// <summary>
	/// Группа товаров: дерево групп (GRP) или дополнительных групп (EXTGRP).
	/// </summary>
	[Serializable]
	public abstract class GrpBase
	{
		/// <summary>
		/// Not serialized, so a deserialized group has no session for loading its children.
		/// </summary>
		[NonSerialized]
		private Session session;

		protected GrpBase(Session session)
		{
			this.session = session;
		}

		protected Session Session
		{
			get { return session; }
		}

		public abstract int GrpID { get; }

		public abstract string GrpName { get; }

		public abstract int? ParentGrpID { get; }

		public override bool Equals(object obj)
		{
			GrpBase other = obj as GrpBase;
			// The type check keeps a Grp and an ExtGrp with the same ID apart. Grp 5 and ExtGrp 5
			// are unequal even though their hash codes match.
			return other != null && other.GetType() == GetType() && other.GrpID == GrpID;
		}

		public override int GetHashCode()
		{
			return GrpID;
		}

		public override string ToString()
		{
			return GrpName;
		}
	}

	/// <summary>
	/// Группа товаров (запись GRP).
	/// </summary>
	[Serializable]
	public class Grp : GrpBase
	{
		private readonly int grpID;
		private readonly string grpName;
		private readonly int? parentGrpID;

		internal Grp(ArticleDataSet.GRPRow row, Session session) : base(session)
		{
			grpID = row.GRPID;
			grpName = row.IsGRPNAMENull() ? "" : row.GRPNAME;
			// A null parent column is kept as null, not 0, so a missing parent can be told apart
			// from group ID 0.
			parentGrpID = row.IsPARENTGRPIDNull() ? (int?)null : row.PARENTGRPID;
		}

		public override int GrpID
		{
			get { return grpID; }
		}

		public override string GrpName
		{
			get { return grpName; }
		}

		public override int? ParentGrpID
		{
			get { return parentGrpID; }
		}

		public GrpBase[] LoadChildGrpList()
		{
			ArticleDataSet.GRPDataTable table = new ArticleDataSet.GRPDataTable();
			// The children come back typed as GrpBase. All of them are Grp objects that share this
			// group's session.
			new GrpGateway(Session.DataProvider).LoadChildGrp(grpID, table);
			return ToList(table, Session);
		}

		public static Grp Find(int grpID, Session session)
		{
			ArticleDataSet.GRPDataTable table = new ArticleDataSet.GRPDataTable();
			new GrpGateway(session.DataProvider).LoadGrp(grpID, table);
			return table.Count == 0 ? null : new Grp(table[0], session);
		}

		public static GrpBase[] LoadRootGrpList(Session session)
		{
			ArticleDataSet.GRPDataTable table = new ArticleDataSet.GRPDataTable();
			new GrpGateway(session.DataProvider).LoadRootGrp(table);
			return ToList(table, session);
		}

		/// <summary>
		/// Builds one Grp per row, in table order; an empty table gives an empty array.
		/// </summary>
		private static GrpBase[] ToList(ArticleDataSet.GRPDataTable table, Session session)
		{
			List<GrpBase> result = new List<GrpBase>();
			foreach (ArticleDataSet.GRPRow row in table)
				result.Add(new Grp(row, session));
			return result.ToArray();
		}
	}

	/// <summary>
	/// Дополнительная группа товаров (запись EXTGRP).
	/// </summary>
	[Serializable]
	public class ExtGrp : GrpBase
	{
		private readonly int extGrpID;
		private readonly string extGrpName;
		private readonly int? parentExtGrpID;

		internal ExtGrp(ArticleDataSet.EXTGRPRow row, Session session) : base(session)
		{
			extGrpID = row.EXTGRPID;
			extGrpName = row.IsEXTGRPNAMENull() ? "" : row.EXTGRPNAME;
			parentExtGrpID = row.IsPARENTEXTGRPIDNull() ? (int?)null : row.PARENTEXTGRPID;
		}

		public override int GrpID
		{
			get { return extGrpID; }
		}

		public override string GrpName
		{
			get { return extGrpName; }
		}

		public override int? ParentGrpID
		{
			get { return parentExtGrpID; }
		}

		/// <summary>
		/// Works like the Grp version but reads EXTGRP through its own gateway, so only ExtGrp
		/// objects come back.
		/// </summary>
		public GrpBase[] LoadChildGrpList()
		{
			ArticleDataSet.EXTGRPDataTable table = new ArticleDataSet.EXTGRPDataTable();
			new ExtGrpGateway(Session.DataProvider).LoadChildExtGrp(extGrpID, table);
			return ToList(table, Session);
		}

		public static ExtGrp Find(int extGrpID, Session session)
		{
			ArticleDataSet.EXTGRPDataTable table = new ArticleDataSet.EXTGRPDataTable();
			new ExtGrpGateway(session.DataProvider).LoadExtGrp(extGrpID, table);
			return table.Count == 0 ? null : new ExtGrp(table[0], session);
		}

		public static GrpBase[] LoadRootGrpList(Session session)
		{
			ArticleDataSet.EXTGRPDataTable table = new ArticleDataSet.EXTGRPDataTable();
			new ExtGrpGateway(session.DataProvider).LoadRootExtGrp(table);
			return ToList(table, session);
		}

		private static GrpBase[] ToList(ArticleDataSet.EXTGRPDataTable table, Session session)
		{
			List<GrpBase> result = new List<GrpBase>();
			foreach (ArticleDataSet.EXTGRPRow row in table)
				result.Add(new ExtGrp(row, session));
			return result.ToArray();
		}
	}
}
