using System;

namespace QuaneRen.MP2003.SyncService.DataPump
{
	/// <summary>
	/// Состояние службы обмена для окна состояния и координации циклов.
	/// </summary>
	public interface IMPDataPumpInfo
	{
		/// <summary>Служба запущена</summary>
		bool IsRunning { get; }
		/// <summary>Связь с другой стороной установлена</summary>
		bool IsOnline { get; }
		/// <summary>Идет цикл обмена</summary>
		bool InCycle { get; set; }
		/// <summary>Идет транзакция</summary>
		bool InTransaction { get; }
		/// <summary>Время последнего успешного цикла (yyyyMMddHHmmss)</summary>
		string LastSucceededTransTime { get; }
		/// <summary>Последний цикл завершился ошибкой</summary>
		bool LastTransFailed { get; }
		/// <summary>Описание последнего цикла</summary>
		string LastTransInfo { get; }
		/// <summary>Служба ждет (разрешения, связи)</summary>
		bool IsWaiting { get; }
	}
}
