using System;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Способ получения справочников пампом из внешней базы.
	/// </summary>
	public enum PumpUpdateType
	{
		/// <summary>На основе номера обновления: только новые записи</summary>
		NewRecords = 0,
		UpdateByNum = NewRecords,
		/// <summary>Получать весь справочник</summary>
		AllRecords = 1,
		UpdateAll = AllRecords,
		Full = AllRecords,
	}
}
