using System;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Какие записи системного журнала (SYSLOG) клиент обмена отсылает на сервер данных.
	/// </summary>
	public enum SysLogSendType
	{
		/// <summary>Все записи по мере появления</summary>
		All = 0,
		RealTime = All,
		/// <summary>Журнал не отсылается, только продажи</summary>
		Never = 1,
		OnlySales = Never,
		/// <summary>Только еще не переданные записи</summary>
		NotConvertedOnly = 2,
		/// <summary>Записи об ошибках</summary>
		SendError = 3,
	}
}
