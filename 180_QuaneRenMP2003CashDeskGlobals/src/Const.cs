using System;
using System.Collections;
using System.Globalization;
using QuaneRen.MP2003.DBManager.Updater;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CashDesk.Globals
{
	/// <summary>
	/// Константы кассы: ключи и значения по умолчанию файла настроек, подсистемы профиля,
	/// минимальная версия локальной БД.
	/// </summary>
	public class Const
	{
		/// <summary>
		/// Ключи файла настроек кассы.
		/// </summary>
		public class FileSetting
		{
			public const string Culture = "Culture";
			public const string dbTypeCashDesk = "dbTypeCashDesk";

			public const string srvLocationMSSQL = "srvLocationMSSQL";
			public const string dbNameMSSQL = "dbNameMSSQL";
			public const string loginMSSQL = "loginMSSQL";
			public const string pswMSSQL = "pswMSSQL";

			public const string srvLocationFB = "srvLocationFB";
			public const string dbNameFB = "dbNameFB";
			public const string loginFB = "loginFB";
			public const string pswFB = "pswFB";
			public const string unicodeFB = "unicodeFB";
		}

		/// <summary>
		/// Значения файла настроек, которые пишутся при первом запуске: локальная БД - Firebird на этой машине.
		/// </summary>
		public class FileSettingDefault
		{
			public const string Culture = "ru-RU";
			public const DBType dbTypeCashDesk = DBType.Firebird;
			/// <summary>Пауза перед повторным подключением к БД, с.</summary>
			public const int waitBeforeConnect = 5;

			public const string srvLocationMSSQL = "(local)";
			public const string dbNameMSSQL = "CashDesk";
			public const string loginMSSQL = "sa";
			public const string pswMSSQL = "";

			public const string srvLocationFB = "127.0.0.1";
			/// <summary>Сервер Firebird не на порту 3050 называется в имени базы: "хост/порт:файл".</summary>
			public const string dbNameFB = "127.0.0.1/30503:/var/tmp/quaneren-fb/data/cashdesk.fdb";
			public const string loginFB = "SYSDBA";
			public const string pswFB = "masterkey";
			public const string unicodeFB = "1";
		}

		/// <summary>
		/// Подсистемы кассы, за которыми в профиле закреплены устройства.
		/// CashDesk - вся касса: её устройства - устройства всех подсистем.
		/// </summary>
		public enum Subsystems
		{
			CashDesk = 0,
			Printer = 1,
			Caster = 2,
			BlankPaperSensor = 3,
			CameraWatch = 4,
			Scale = 5,
			ExtDisplay = 6,
			Pinpad = 7,
			Protection = 8,
			ScanReader = 9,
			EquipmentCoverController = 10
		}

		/// <summary>
		/// Минимальная версия локальной БД (MPDBINFO, VER), с которой работает касса.
		/// </summary>
		public static readonly BaseVersion LocalDBMinVersion = new BaseVersion(4, 0);

		/// <summary>
		/// Формат дат журнала и синхронизации.
		/// </summary>
		public const string DateTimeFormat = "yyyyMMddHHmmss";

		private static Hashtable culture;

		/// <summary>
		/// Языки интерфейса: название - имя культуры.
		/// </summary>
		public static Hashtable Culture
		{
			get
			{
				if (culture == null)
				{
					Hashtable table = new Hashtable();
					table.Add("Русский", "ru-RU");
					table.Add("English", "en-US");
					culture = table;
				}
				return culture;
			}
		}

		/// <summary>
		/// Строка - целое число (int).
		/// </summary>
		public static bool IsInteger(string value)
		{
			int result;
			return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
		}

		/// <summary>
		/// Дата из строки формата yyyyMMddHHmmss; пустая или неверная строка - DateTime.MinValue.
		/// </summary>
		public static DateTime StringToDateTime(string value)
		{
			DateTime result;
			if (value != null && DateTime.TryParseExact(value.Trim(), DateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
			{
				return result;
			}
			return DateTime.MinValue;
		}

		/// <summary>
		/// Дата строкой формата yyyyMMddHHmmss.
		/// </summary>
		public static string DateTimeToString(DateTime value)
		{
			return value.ToString(DateTimeFormat, CultureInfo.InvariantCulture);
		}
	}
}
