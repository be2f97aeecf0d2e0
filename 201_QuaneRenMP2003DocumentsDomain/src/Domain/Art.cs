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
		private readonly int artID;
		private readonly int artCode;
		private readonly string artName;
		private readonly string artSName;
		private readonly int? grpID;
		private readonly int? taxGrpID;
		[NonSerialized]
		private Session session;
		private TaxGrp taxGrp;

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

		public int? GrpID
		{
			get { return grpID; }
		}

		/// <summary>Налоговая группа товара; null, если не задана.</summary>
		public TaxGrp TaxGrp
		{
			get
			{
				if (taxGrp == null && taxGrpID.HasValue && session != null)
					taxGrp = TaxGrp.Load(taxGrpID.Value, session);
				return taxGrp;
			}
		}

		/// <summary>Ставка НДС товара (0, если налоговой группы нет).</summary>
		public Percent TaxRate
		{
			get { return TaxGrp == null ? new Percent(0) : TaxGrp.TaxGrpRate; }
		}

		/// <summary>Упаковки товара (не помеченные на удаление).</summary>
		public Pack[] Packs
		{
			get
			{
				ArticleDataSet.PACKDataTable table = new ArticleDataSet.PACKDataTable();
				new ArticleGateway(session.DataProvider).LoadPackByArtID(artID, table);
				List<Pack> result = new List<Pack>();
				foreach (ArticleDataSet.PACKRow row in table)
					result.Add(new Pack(row, session));
				return result.ToArray();
			}
		}

		public static Art Load(int artID, Session session)
		{
			ArticleDataSet.ARTDataTable table = new ArticleDataSet.ARTDataTable();
			new ArticleGateway(session.DataProvider).LoadArtByID(artID, table);
			return table.Count == 0 ? null : new Art(table[0], session);
		}

		public static Art LoadByCode(int artCode, Session session)
		{
			ArticleDataSet.ARTDataTable table = new ArticleDataSet.ARTDataTable();
			new ArticleGateway(session.DataProvider).LoadArtByCode(artCode, table);
			return table.Count == 0 ? null : new Art(table[0], session);
		}

		public override bool Equals(object obj)
		{
			Art other = obj as Art;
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
		private readonly QuaneRen.MP2003.Entities.Pack entity;
		[NonSerialized]
		private Session session;
		private Art art;

		internal Pack(ArticleDataSet.PACKRow row, Session session)
		{
			this.session = session;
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

		public int QuantMask
		{
			get { return entity.QuantMask; }
		}

		public int PackDType
		{
			get { return entity.PackDType; }
		}

		/// <summary>Вид количества упаковки (весовое или штучное).</summary>
		public Quantity.QuantityTypes QuantityType
		{
			get { return (Quantity.QuantityTypes)entity.PackDType; }
		}

		public Art Art
		{
			get
			{
				if (art == null && session != null)
					art = Art.Load(ArtID, session);
				return art;
			}
		}

		public int UnitID
		{
			get { return entity.UnitId; }
		}

		public string UnitName
		{
			get { return entity.Unit == null ? "" : entity.Unit.UnitName; }
		}

		QuaneRen.MP2003.Entities.Unit QuaneRen.MP2003.Entities.IPackLoader.GetUnit(QuaneRen.MP2003.Entities.Pack pack)
		{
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
		public Money? GetPrice(PrcLevel prcLevel)
		{
			if (prcLevel == null || session == null)
				return null;
			ArticleDataSet.PACKPRCDataTable table = new ArticleDataSet.PACKPRCDataTable();
			new ArticleGateway(session.DataProvider).LoadPackPrc(PackID, prcLevel.PrcLevelID, table);
			if (table.Count == 0 || table[0].IsPACKPRICENull())
				return null;
			// Цена хранится в единицах валюты, Money - в копейках.
			return new Money(table[0].PACKPRICE * 100);
		}

		public static Pack Load(int packID, Session session)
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
