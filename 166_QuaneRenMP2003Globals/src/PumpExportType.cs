using System;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Способ выгрузки данных пампом во внешнюю базу.
	/// </summary>
	public enum PumpExportType
	{
		/// <summary>Потоковый: выгрузка в каждом цикле</summary>
		Stream = 0,
		/// <summary>По требованию: по команде из таблицы EXPORTCMD</summary>
		QueryCommand = 1,
		OnRequest = QueryCommand,
		/// <summary>Выгрузка после запуска</summary>
		UploadAfterStart = 2,
	}
}
