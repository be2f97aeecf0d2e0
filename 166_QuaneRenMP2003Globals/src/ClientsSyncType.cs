using System;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Режим синхронизации клиентов
	/// </summary>
	public enum ClientsSyncType
	{
		cstAutomatic = 0,
		cstScheduled,
	}
}
