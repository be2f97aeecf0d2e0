using System;

namespace QuaneRen.MP2003.Globals.License
{
	/// <summary>
	/// Описание лицензии сервера данных: под каким системным идентификатором искать её в
	/// установленных лицензиях и какие параметры (число подключений по видам клиентов) она
	/// содержит. Сама проверка лицензии выполняется менеджером лицензий
	/// (QuaneRen.Globals.License.MPLicenseEx) по <see cref="SystemID"/>.
	/// </summary>
	public class DataServerLicProvider
	{
		/// <summary>
		/// Ключи параметров лицензии сервера данных. Значение — номер параметра в лицензии.
		/// </summary>
		public enum ParamKey
		{
			/// <summary>Число подключаемых касс.</summary>
			CashDesk = 1,

			/// <summary>Число подключаемых весов.</summary>
			Scales = 2,

			/// <summary>Число серверов терминалов сбора данных.</summary>
			PDTServer = 3,

			/// <summary>Число серверов терминалов самообслуживания.</summary>
			TSServer = 4,

			/// <summary>Число рабочих мест менеджера документов.</summary>
			DocManager = 5,

			/// <summary>Число клиентов процессинга.</summary>
			ProcessingClientsCount = 6,

			/// <summary>Число подключений мобильных официантов.</summary>
			MobileWaiterConn = 7,

			/// <summary>Число отчётов рассылки.</summary>
			MailerReportsCount = 8,

			/// <summary>Число веб-отчётов.</summary>
			WebReportsCount = 9,

			/// <summary>Число виртуальных устройств сервера терминалов, которые обслуживает насос данных.</summary>
			PumpTSDevice = 10,

			/// <summary>Число мобильных консультантов.</summary>
			MobileAdviserCount = 11,

			/// <summary>Число серверов данных малой редакции.</summary>
			DataServerSmallEditionCount = 12
		}

		/// <summary>
		/// Системный идентификатор лицензии сервера данных (тип системы «сервер данных»).
		/// </summary>
		public int SystemID
		{
			get { return (int)SystemType.DataServer; }
		}
	}
}
