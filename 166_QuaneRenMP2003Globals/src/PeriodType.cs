using System;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Единица периода расписания (очистки журналов и т.п.). Хранится в настройках числом.
	/// </summary>
	public enum PeriodType
	{
		NONE = 0,
		Hours = 1,
	}
}
