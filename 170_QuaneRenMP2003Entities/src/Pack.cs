/*
 * Scalar columns are read-only after construction, while Unit, ExBarcs and PropertyGrp are cached
 * after their first load. The loader is not serialized, so after deserialization only values
 * already cached or assigned are available. Unit and ExBarcs treat null as not loaded and can be
 * preset through their setters; PropertyGrp has no setter and uses its own flag.
 */
using System;
using QuaneRen.MP2003.CommonUnits.EntityBase;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Упаковка товара (запись таблицы PACK). Единица, доп. штрихкоды и группа свойств
	/// догружаются через IPackLoader при первом обращении, если не заданы заранее.
	/// </summary>
	[Serializable]
	public partial class Pack : DbEntity
	{
		/// <summary>
		/// Null after deserialization or when passed as null, which turns off all lazy loading.
		/// </summary>
		[NonSerialized]
		private IPackLoader packLoader;

		private int artId;
		private int? barcId;
		private int? tareId;
		private int unitId;
		private int? propertyGrpId;
		private string packName;
		private int packQuant;
		private int quantMask;
		private int packShelfLife;
		private int packDType;
		private bool isDefault;

		private Unit unit;
		private ExBarc[] exBarcs;
		private PropertyGrp propertyGrp;
		/// <summary>
		/// Set after the first load, so a pack with no property group, where the loader returns
		/// null, does not query the loader again.
		/// </summary>
		private bool propertyGrpLoaded;

		/// <summary>
		/// packId, delFlag and updateNum go to DbEntity; the other values are stored without
		/// checks.
		/// </summary>
		public Pack(IPackLoader packLoader, int packId, int artId, int? barcId, int? tareId, int unitId,
			int? propertyGrpId, string packName, int packQuant, int quantMask, int packShelfLife, int packDType,
			bool isDefault, bool delFlag, int updateNum)
			: base(packId, delFlag, updateNum)
		{
			this.packLoader = packLoader;
			this.artId = artId;
			this.barcId = barcId;
			this.tareId = tareId;
			this.unitId = unitId;
			this.propertyGrpId = propertyGrpId;
			this.packName = packName;
			this.packQuant = packQuant;
			this.quantMask = quantMask;
			this.packShelfLife = packShelfLife;
			this.packDType = packDType;
			this.isDefault = isDefault;
		}

		public int ArtId
		{
			get { return artId; }
		}

		public int? BarcId
		{
			get { return barcId; }
		}

		public int? TareId
		{
			get { return tareId; }
		}

		public int UnitId
		{
			get { return unitId; }
		}

		public int? PropertyGrpId
		{
			get { return propertyGrpId; }
		}

		public string PackName
		{
			get { return packName; }
		}

		public int PackQuant
		{
			get { return packQuant; }
		}

		public int QuantMask
		{
			get { return quantMask; }
		}

		public int PackShelfLife
		{
			get { return packShelfLife; }
		}

		public int PackDType
		{
			get { return packDType; }
		}

		public bool IsDefault
		{
			get { return isDefault; }
		}

		public Unit Unit
		{
			get
			{
				// A null from the loader is not cached, so every read retries; ExBarcs works the
				// same way.
				if (unit == null && packLoader != null)
				{
					unit = packLoader.GetUnit(this);
				}
				return unit;
			}
			// Assigning a value bypasses the loader, while assigning null makes the next read load
			// again.
			set { unit = value; }
		}

		public ExBarc[] ExBarcs
		{
			get
			{
				if (exBarcs == null && packLoader != null)
				{
					exBarcs = packLoader.GetExBarcs(this);
				}
				return exBarcs;
			}
			set { exBarcs = value; }
		}

		/// <summary>
		/// Группа свойств упаковки; null, если упаковка ее не имеет.
		/// </summary>
		public PropertyGrp PropertyGrp
		{
			get
			{
				if (!propertyGrpLoaded && packLoader != null)
				{
					propertyGrp = packLoader.GetPropertyGrp(this);
					propertyGrpLoaded = true;
				}
				return propertyGrp;
			}
		}
	}
}
