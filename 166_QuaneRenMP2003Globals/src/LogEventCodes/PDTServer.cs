using System;

namespace QuaneRen.MP2003.Globals
{
	public static partial class LogEventCodes
	{
		/// <summary>
		/// Коды событий: Сервер терминалов сбора данных. Диапазон 140001-144999.
		/// </summary>
		public enum PDTServer
		{
			Err = Error,
			Error = 140002,
			General = 140003,
			Info = 140004,
		}
	}
}
