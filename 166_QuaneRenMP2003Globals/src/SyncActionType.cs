using System;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Событие службы синхронизации, о котором сообщается приложению.
	/// </summary>
	public enum SyncActionType
	{
		/// <summary>Полная синхронизация после сбоя выполнена</summary>
		satFull = 0,
		/// <summary>Соединение с сервером данных (ручной запуск)</summary>
		SyncServerConnection = 1,
		/// <summary>Выгрузка в точку продажи</summary>
		ExportSalesArea = 2,
	}
}
