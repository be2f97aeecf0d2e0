using System;
using System.Collections;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Константы работы с базой данных: ключи параметров подключения (в файле настроек и
	/// в хэш-таблицах параметров провайдеров), ключи параметров обмена (DataPump, DataSync),
	/// служебные таблицы и справочники, разделяемые по точкам продаж.
	/// Значение ключа совпадает с его именем: так он записан в файлах настроек.
	/// </summary>
	public sealed class DBConst
	{
		private DBConst()
		{
		}

		#region Параметры подключения к базе
		/// <summary>Тип базы (имя элемента DBType)</summary>
		public const string dbType = "dbType";
		/// <summary>Расположение сервера базы</summary>
		public const string srvLocation = "srvLocation";
		/// <summary>Имя базы</summary>
		public const string dbName = "dbName";
		/// <summary>Пользователь</summary>
		public const string login = "login";
		/// <summary>Пароль</summary>
		public const string psw = "psw";
		/// <summary>Полная строка подключения (заменяет остальные параметры)</summary>
		public const string fullConnection = "fullConnection";
		/// <summary>Кодовая страница таблиц (имя элемента CodePages)</summary>
		public const string dbCodePage = "dbCodePage";
		/// <summary>Максимальный размер пула соединений</summary>
		public const string maxPoolSize = "maxPoolSize";
		/// <summary>Пауза перед подключением к базе, секунды</summary>
		public const string waitBeforeConnect = "waitBeforeConnect";
		/// <summary>Передавать номер обновления фронта параметром запроса (1 - да)</summary>
		public const string frontUpdateNumAsParameter = "frontUpdateNumAsParameter";
		/// <summary>
		/// Префикс параметра подключения, задающего кодовую страницу отдельной таблицы:
		/// ключ "CP_ИМЯТАБЛИЦЫ", значение - имя элемента CodePages.
		/// </summary>
		public const string CodePagePrefix = "CP_";
		#endregion

		#region Параметры системы
		/// <summary>Имя системы</summary>
		public const string SystemName = "SystemName";
		/// <summary>Тип системы (SystemType)</summary>
		public const string SystemType = "SystemType";
		/// <summary>Роль системы при обмене (RoleType)</summary>
		public const string RoleType = "RoleType";
		/// <summary>Точка продаж (код или список кодов через SAreaDelimiter)</summary>
		public const string SalesArea = "SalesArea";
		/// <summary>Работа через менеджер точек продаж</summary>
		public const string UseSAreaMgr = "UseSAreaMgr";
		/// <summary>Режим малой редакции</summary>
		public const string IsSmallEditionMode = "IsSmallEditionMode";
		/// <summary>Имя файла маски обмена</summary>
		public const string MaskFileName = "MaskFileName";
		/// <summary>Имя файла сценария обновления базы</summary>
		public const string UpdateScriptFileName = "MPUpdate.scr";
		#endregion

		#region Параметры DataPump
		public const string PumpServerLocation = "PumpServerLocation";
		public const string PumpPingTime = "PumpPingTime";
		public const string PumpErrorTime = "PumpErrorTime";
		public const string PumpReplyTimeout = "PumpReplyTimeout";
		public const string PumpNumReconnect = "PumpNumReconnect";
		public const string PumpPacketsInterval = "PumpPacketsInterval";
		public const string PumpDirMaxPackets = "PumpDirMaxPackets";
		public const string PumpCycleSrvDisconnect = "PumpCycleSrvDisconnect";
		public const string PumpSendOnlySales = "PumpSendOnlySales";
		public const string PumpIsScheduled = "PumpIsScheduled";
		public const string PumpLicConnections = "PumpLicConnections";
		public const string PumpSysLogSendType = "PumpSysLogSendType";
		public const string PumpThreadPriority = "PumpThreadPriority";
		public const string PumpChannelType = "PumpChannelType";
		public const string PumpCompressProviderID = "PumpCompressProviderID";
		public const string PumpSyncProvider = "PumpSyncProvider";
		public const string PumpUpdateType = "PumpUpdateType";
		public const string PumpExportType = "PumpExportType";
		/// <summary>Размер пакета данных, записей</summary>
		public const string PacketSize = "PacketSize";
		/// <summary>Размер пакета двоичных данных</summary>
		public const string BinaryPacketSize = "BinaryPacketSize";
		public const string IsSyncLockRealization = "IsSyncLockRealization";
		public const string IsSyncLockNewData = "IsSyncLockNewData";
		public const string UseLoyaltyIntegration = "UseLoyaltyIntegration";
		public const string NotifyPort = "NotifyPort";
		#endregion

		#region Параметры DataSync
		public const string SyncPort = "SyncPort";
		public const string SyncChannelType = "SyncChannelType";
		public const string SyncMaxConn = "SyncMaxConn";
		public const string SyncUseStat = "SyncUseStat";
		public const string SyncUsePeriod = "SyncUsePeriod";
		public const string SyncPeriod = "SyncPeriod";
		public const string SyncSchedule = "SyncSchedule";
		public const string SyncScheduleClients = "SyncScheduleClients";
		public const string ScheduledSyncPort = "ScheduledSyncPort";
		public const string ClientsSyncType = "ClientsSyncType";
		public const string IgnoreChannelCreation = "IgnoreChannelCreation";
		#endregion

		#region Параметры процессинга и SAM
		public const string ProcessingDataProcessPeriod = "ProcessingDataProcessPeriod";
		public const string ProcessingDirMaxPackets = "ProcessingDirMaxPackets";
		public const string ProcessingGoodsRefundPeriod = "ProcessingGoodsRefundPeriod";
		public const string SAMRequestDataProcessPeriod = "SAMRequestDataProcessPeriod";
		#endregion

		#region Параметры весов
		public const string ScaleSyncManual = "ScaleSyncManual";
		public const string ScaleHaltReloadCycles = "ScaleHaltReloadCycles";
		public const string CollectScalesStat = "CollectScalesStat";
		#endregion

		#region Параметры запросов выгрузки справочников
		/// <summary>Параметр запроса: текущий номер обновления</summary>
		public const string UpdateNumKey = "UPDATENUM";
		/// <summary>Параметр запроса: начальный номер обновления</summary>
		public const string UpdateNumFromKey = "UPDATENUMFROM";
		/// <summary>Параметр запроса: конечный номер обновления</summary>
		public const string UpdateNumToKey = "UPDATENUMTO";
		/// <summary>Параметр запроса: уровень цен</summary>
		public const string PrcLevelIDKey = "PRCLEVELID";
		/// <summary>Параметр запроса: точка продаж</summary>
		public const string SAreaIDKey = "SAREAID";
		/// <summary>Параметр запроса: отдел</summary>
		public const string SDeptIDKey = "SDEPTID";
		/// <summary>Номер обновления, который не учитывается (нет номера)</summary>
		public const int UpdateNumToIngnore = -1;
		#endregion

		#region Разделители
		/// <summary>Разделитель запросов в сценарии SQL</summary>
		public const char QueryDelimiter = ';';
		/// <summary>Разделитель кодов точек продаж в строке ("5-7")</summary>
		public const char SAreaDelimiter = '-';
		#endregion

		/// <summary>
		/// Кодовые страницы таблиц (DBF). Значение - номер кодовой страницы Windows.
		/// </summary>
		public enum CodePages
		{
			Default = 0,
			Cp866 = 866,
			CP866 = Cp866,
			Rus_866 = Cp866,
			Ascii = Cp866,
			Cp1251 = 1251,
			CP1251 = Cp1251,
			Rus_1251 = Cp1251,
			Windows = Cp1251,
			Unicode = 1200,
		}

		/// <summary>
		/// Служебная таблица хранения последних выданных первичных ключей.
		/// </summary>
		public sealed class PkHolder
		{
			private PkHolder()
			{
			}

			public const string TableName = "PKHOLDER";
			/// <summary>Таблица, для которой выдаются ключи</summary>
			public const string pkTableName = "PKTABLENAME";
			/// <summary>Поле первичного ключа</summary>
			public const string pkFieldName = "PKFIELDNAME";
			/// <summary>Последний выданный ключ</summary>
			public const string lastPK = "LASTPK";
		}

		#region Справочники, разделяемые по точкам продаж
		/// <summary>
		/// Справочники, выгружаемые по уровням цен: имя справочника - поле уровня цен.
		/// </summary>
		public static Hashtable PrcLevelDirs()
		{
			Hashtable dirs = new Hashtable();
			dirs["PACKPRC"] = "PRCLEVELID";
			return dirs;
		}

		/// <summary>
		/// Справочники, выгружаемые по точкам продаж: имя справочника - поле точки продаж.
		/// </summary>
		public static Hashtable SAreaDirs()
		{
			Hashtable dirs = new Hashtable();
			dirs["SAREACASHIER"] = "SAREAID";
			dirs["SAREACLNTGRP"] = "SAREAID";
			dirs["SAREATXTBIN"] = "SAREAID";
			dirs["SAREACLIENTCONFIG"] = "SAREAID";
			dirs["SAREAPRC"] = "SAREAID";
			return dirs;
		}

		/// <summary>
		/// Справочники, выгружаемые по отделам: имя справочника - поле отдела.
		/// </summary>
		public static Hashtable SDeptDirs()
		{
			Hashtable dirs = new Hashtable();
			dirs["ARTSDEPT"] = "SDEPTID";
			return dirs;
		}

		/// <summary>
		/// Запросы выборки справочников одной точки продаж: имя справочника - текст запроса,
		/// {0} - код точки продаж. Справочники, которых нет в таблице, выбираются целиком.
		/// </summary>
		public static Hashtable GetSAreaQueries()
		{
			Hashtable queries = new Hashtable();
			foreach (DictionaryEntry de in SAreaDirs())
				queries[de.Key] = String.Format("select * from {0} where {1} = {{0}}", de.Key, de.Value);
			foreach (DictionaryEntry de in PrcLevelDirs())
				queries[de.Key] = String.Format(
					"select * from {0} where {1} in (select PRCLEVELID from SAREA where SAREAID = {{0}}"
					+ " union select PRCLEVELID from SAREAPRC where SAREAID = {{0}})", de.Key, de.Value);
			foreach (DictionaryEntry de in SDeptDirs())
				queries[de.Key] = String.Format(
					"select * from {0} where {1} in (select SDEPTID from SDEPT where SAREAID = {{0}})", de.Key, de.Value);
			return queries;
		}
		#endregion
	}
}
