using System;

namespace QuaneRen.MP2003.SyncService.DataSync
{
	/// <summary>
	/// Поле справочника бэк-офиса, по которому отбираются записи точки продаж (BACKDIRS):
	/// код точки продаж или код уровня цен точки продаж
	/// </summary>
	public enum BackDirFieldType
	{
		fldSAreaID = 0,
		fldPrcLevelID = 1,
	}
}
