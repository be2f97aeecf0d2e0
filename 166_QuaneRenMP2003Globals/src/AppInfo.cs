/*
 * Static lookups for display text and defaults: GetAppName and GetDatabaseTypeName map enum values
 * to user-facing names, GetDefaultDBParam builds a filled DBParam from the system type and
 * database type, and GetHotFixInfoNotDescription reads operating system details. The private
 * constructor blocks instances, so all use goes through the static members. Values not listed in a
 * switch fall back to the enum's own name.
 */
using System;
using System.Globalization;
using System.IO;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Сведения о программах комплекса: названия, тип базы, параметры базы по умолчанию,
	/// версия операционной системы.
	/// </summary>
	public sealed class AppInfo
	{
		private AppInfo()
		{
		}

		/// <summary>
		/// Торговая марка комплекса для заголовков окон
		/// </summary>
		public const string CaptionTrademark = "QuaneRen MP2003";

		/// <summary>
		/// Название программы (системы) комплекса
		/// </summary>
		public static string GetAppName(SystemType systemType)
		{
			// Several system types share the same text, for example SAM and SAManager, so the text
			// cannot be mapped back to one value; an unlisted value returns its ToString name.
			switch (systemType)
			{
				case SystemType.CashDesk: return "Кассовая программа";
				case SystemType.Terminal: return "Терминал";
				case SystemType.PC: return "Рабочее место";
				case SystemType.PcCheckout: return "Кассовое рабочее место";
				case SystemType.POSTerminal: return "POS-терминал";
				case SystemType.AutonomousCashregister: return "Автономный кассовый аппарат";
				case SystemType.CashManager: return "Менеджер касс";
				case SystemType.ClosedLoopCashSystem: return "Касса замкнутой платёжной системы";
				case SystemType.SelfService: return "Касса самообслуживания";
				case SystemType.Sso: return "Касса самообслуживания SSO";
				case SystemType.ScoServer: return "Сервер касс самообслуживания";
				case SystemType.Kiosk: return "Информационный киоск";
				case SystemType.KioskMDS: return "Киоск сервера мобильных устройств";
				case SystemType.ServerKioskTermNetService: return "Служба сетевых киосков";
				case SystemType.Seller: return "Рабочее место продавца";
				case SystemType.Client: return "Клиент";
				case SystemType.Mobile: return "Мобильное устройство";
				case SystemType.MobileComplect: return "Мобильный комплект";
				case SystemType.MobileWaiter: return "Мобильный официант";
				case SystemType.MobileDataServer: return "Сервер мобильных устройств";
				case SystemType.MDSProxy: return "Прокси сервера мобильных устройств";
				case SystemType.MDSProxyServer: return "Прокси-сервер мобильных устройств";
				case SystemType.PDT: return "Терминал сбора данных";
				case SystemType.PDTServer: return "Сервер терминалов сбора данных";
				case SystemType.PDAServer: return "Сервер карманных компьютеров";
				case SystemType.PocketServer: return "Карманный сервер";
				case SystemType.DataServer: return "Сервер данных";
				case SystemType.CenterServer: return "Центральный сервер";
				case SystemType.ProcessingServer: return "Сервер процессинга";
				case SystemType.ProcessingCenter: return "Процессинговый центр";
				case SystemType.LocalProcessing: return "Локальный процессинг";
				case SystemType.Loyalty: return "Система лояльности";
				case SystemType.PrivateArea: return "Личный кабинет";
				case SystemType.PrintServer: return "Сервер печати";
				case SystemType.PrintService: return "Служба печати";
				case SystemType.TSServer: return "Сервер терминальных устройств";
				case SystemType.TsServerManager: return "Менеджер сервера терминальных устройств";
				case SystemType.TS: return "Терминальное устройство";
				case SystemType.MPASPServer: return "Веб-сервер";
				case SystemType.SAM: return "Менеджер точек продаж";
				case SystemType.SAManager: return "Менеджер точек продаж";
				case SystemType.SAMRequestService: return "Служба заявок";
				case SystemType.XMLRequestService: return "Служба XML-запросов";
				case SystemType.ScaleManager: return "Менеджер весов";
				case SystemType.ScaleSystem: return "Весовая система";
				case SystemType.Scales: return "Весы";
				case SystemType.MP2005_ExchangeSystem: return "Система обмена MP2005";
				case SystemType.Manageable: return "Управляемая служба";
				case SystemType.MarketPlaceManager: return "Менеджер торговой площадки";
				case SystemType.Restaurant: return "Ресторан";
				case SystemType.TwistService: return "Служба Twist";
				case SystemType.Intellect: return "Интеллект";
				case SystemType.Ether: return "Эфир";
				case SystemType.Enad: return "Enad";
				case SystemType.Fmi: return "Менеджер комплекса";
				case SystemType.LPM: return "LPM";
				case SystemType.MetraEmpl: return "Учёт сотрудников";
				case SystemType.WTHRetail: return "Розница";
				case SystemType.WTHRetailPC: return "Розница: рабочее место";
				case SystemType.WTHRetailPDC: return "Розница: терминал сбора данных";
				case SystemType.WTHHelpDesk: return "Служба поддержки";
				case SystemType.mp2500sa: return "Менеджер точек продаж MP2500";
				default: return systemType.ToString();
			}
		}

		/// <summary>
		/// Название типа базы данных для показа пользователю
		/// </summary>
		public static string GetDatabaseTypeName(DBType dbType)
		{
			switch (dbType)
			{
				// None maps to an empty string, so a caller showing this text gets a blank label
				// when no database is set.
				case DBType.None: return "";
				case DBType.MSSQL: return "MS SQL Server";
				case DBType.MSSQL2000: return "MS SQL Server 2000";
				case DBType.kMSSQLx509: return "MS SQL Server (X.509)";
				case DBType.kMSSQLxml: return "MS SQL Server (XML)";
				case DBType.kSPMSSQL: return "MS SQL Server (хранимые процедуры)";
				case DBType.kSPMSSQLx509: return "MS SQL Server (хранимые процедуры, X.509)";
				case DBType.Firebird: return "Firebird";
				case DBType.Firebird1: return "Firebird 1.5";
				case DBType.Firebird2: return "Firebird 2.0";
				case DBType.dbEmbedded: return "Firebird Embedded";
				case DBType.Oracle: return "Oracle";
				case DBType.kOraclex509: return "Oracle (X.509)";
				case DBType.PostgreSQL: return "PostgreSQL";
				case DBType.MySql: return "MySQL";
				case DBType.SQLite: return "SQLite";
				case DBType.OleDB: return "OLE DB";
				case DBType.ODBC: return "ODBC";
				case DBType.Access: return "MS Access";
				case DBType.DBF: return "DBF";
				case DBType.Text: return "Текстовый файл";
				case DBType.File: return "Файл";
				case DBType.ADO1C: return "1С (ADO)";
				case DBType.dbMemory: return "База в памяти";
				// Any value without a case, including a newly added enum member, is shown by its
				// identifier.
				default: return dbType.ToString();
			}
		}

		/// <summary>
		/// Параметры базы данных по умолчанию для системы и типа базы:
		/// локальный сервер, имя базы по типу системы, стандартная учётная запись сервера.
		/// </summary>
		public static DBParam GetDefaultDBParam(SystemType systemType, DBType dbType)
		{
			// The base name is the system type's identifier in invariant upper case after a fixed
			// prefix, so CashDesk gives a name ending in _CASHDESK; every case below builds on it.
			string name = "MP2003_" + systemType.ToString().ToUpper(CultureInfo.InvariantCulture);
			DBParam param = new DBParam();
			// Fields a case does not set keep the empty-string defaults of DBParam; only the first
			// group sets a password.
			param.DBType = dbType;
			switch (dbType)
			{
				case DBType.Firebird:
				case DBType.Firebird1:
				case DBType.Firebird2:
				case DBType.dbEmbedded:
					// The embedded variant in this group gets an empty server location, while the
					// other three use localhost.
					param.ServerLocation = dbType == DBType.dbEmbedded ? "" : "localhost";
					// File-based types put the database file in the Data folder under the
					// application base directory, named from the base name plus the file
					// extension.
					param.DBName = Path.Combine(DataFolder, name + ".FDB");
					param.Login = "SYSDBA";
					param.Password = "masterkey";
					break;
				case DBType.SQLite:
					param.ServerLocation = "";
					param.DBName = Path.Combine(DataFolder, name + ".db");
					break;
				case DBType.Oracle:
				case DBType.kOraclex509:
					param.ServerLocation = "localhost";
					// This group uses one fixed database name and varies the login by system type
					// instead.
					param.DBName = "XE";
					param.Login = name;
					break;
				case DBType.PostgreSQL:
					param.ServerLocation = "localhost:5432";
					// Lower-cased here, so this name differs from the upper-case name used by the
					// other server types.
					param.DBName = name.ToLower(CultureInfo.InvariantCulture);
					param.Login = "postgres";
					break;
				case DBType.MySql:
					param.ServerLocation = "localhost";
					param.DBName = name;
					param.Login = "root";
					break;
				// Every other type, None included, gets (local) as the server and the base name as
				// the database.
				default:
					param.ServerLocation = "(local)";
					param.DBName = name;
					param.Login = "sa";
					break;
			}
			return param;
		}

		/// <summary>
		/// Версия операционной системы без описания: номер версии, язык интерфейса системы
		/// и пакет обновления.
		/// </summary>
		public static void GetHotFixInfoNotDescription(ref string osVersion, ref string langVersion, ref string hotFixVersion)
		{
			// The three ref arguments are always overwritten, so their incoming values are
			// ignored.
			OperatingSystem os = Environment.OSVersion;
			osVersion = os.Version.ToString();
			// InstalledUICulture is the language of the installed system, not the UI culture of
			// the current thread.
			langVersion = CultureInfo.InstalledUICulture.Name;
			// ServicePack is an empty string when no service pack is installed.
			hotFixVersion = os.ServicePack;
		}

		private static string DataFolder
		{
			// Computed on each access from the application base directory, so it follows the
			// AppDomain and not the current working directory.
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data"); }
		}
	}
}
