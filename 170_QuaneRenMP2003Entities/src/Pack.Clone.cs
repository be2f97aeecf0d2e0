using System;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Копирование упаковки (виртуальное устройство TS-сервера хранит свою копию).
	/// </summary>
	public partial class Pack : ICloneable
	{
		/// <summary>
		/// Полная копия упаковки с тем же загрузчиком и уже загруженными частями.
		/// </summary>
		public object Clone()
		{
			Pack target = new Pack(packLoader, DbId, artId, barcId, tareId, unitId, propertyGrpId, packName,
				packQuant, quantMask, packShelfLife, packDType, isDefault, DelFlag, UpdateNumber);
			CloneTo(target);
			return target;
		}

		/// <summary>
		/// Переносит содержимое упаковки в target. Первичный ключ у DbEntity только для чтения,
		/// поэтому target сохраняет свой DbId.
		/// </summary>
		public void CloneTo(Pack target)
		{
			if (target == null)
				throw new ArgumentNullException("target");
			target.packLoader = packLoader;
			target.artId = artId;
			target.barcId = barcId;
			target.tareId = tareId;
			target.unitId = unitId;
			target.propertyGrpId = propertyGrpId;
			target.packName = packName;
			target.packQuant = packQuant;
			target.quantMask = quantMask;
			target.packShelfLife = packShelfLife;
			target.packDType = packDType;
			target.isDefault = isDefault;
			target.unit = unit;
			target.exBarcs = exBarcs == null ? null : (ExBarc[])exBarcs.Clone();
			target.propertyGrp = propertyGrp;
			target.propertyGrpLoaded = propertyGrpLoaded;
			target.DelFlag = DelFlag;
			target.UpdateNumber = UpdateNumber;
		}
	}
}
