using System;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Тип базы данных (сервера БД или источника данных).
	/// Значение хранится в файле настроек по имени (ToString / Enum.Parse),
	/// поэтому синонимы одного типа имеют одинаковое значение.
	/// </summary>
	public enum DBType
	{
		/// <summary>Не задан</summary>
		None = 0,
		kNone = None,

		#region MS SQL Server
		/// <summary>MS SQL Server</summary>
		MSSQL = 1,
		SQLServer = MSSQL,
		SqlServer = MSSQL,
		SQLSERVER = MSSQL,
		Sql = MSSQL,
		dbTypeSqlSrv = MSSQL,
		kMSSQL = MSSQL,
		/// <summary>MS SQL Server 2000</summary>
		MSSQL2000 = 2,
		SqlServer2000 = MSSQL2000,
		/// <summary>MS SQL Server, подключение с сертификатом X.509</summary>
		kMSSQLx509 = 3,
		/// <summary>MS SQL Server, обмен в XML</summary>
		kMSSQLxml = 4,
		/// <summary>MS SQL Server через хранимые процедуры</summary>
		kSPMSSQL = 5,
		/// <summary>MS SQL Server через хранимые процедуры, сертификат X.509</summary>
		kSPMSSQLx509 = 6,
		#endregion

		#region Firebird / InterBase
		/// <summary>Firebird</summary>
		Firebird = 10,
		FireBird = Firebird,
		FIREBIRD = Firebird,
		FB = Firebird,
		/// <summary>Firebird 1.x</summary>
		Firebird1 = 11,
		/// <summary>Firebird 2.x</summary>
		Firebird2 = 12,
		Firebird20 = Firebird2,
		/// <summary>Встроенный сервер (Firebird Embedded)</summary>
		dbEmbedded = 13,
		/// <summary>InterBase (120 SettingsForm: «Firebird 1.5»): тот же провайдер, что Firebird (059)</summary>
		InterBase = Firebird,
		#endregion

		#region Oracle
		/// <summary>Oracle</summary>
		Oracle = 20,
		ORACLE = Oracle,
		kOracle = Oracle,
		/// <summary>Oracle, подключение с сертификатом X.509</summary>
		kOraclex509 = 21,
		#endregion

		#region PostgreSQL, MySQL, SQLite
		/// <summary>PostgreSQL</summary>
		PostgreSQL = 30,
		PostgreSql = PostgreSQL,
		PostgreDB = PostgreSQL,
		/// <summary>MySQL</summary>
		MySql = 31,
		/// <summary>SQLite</summary>
		SQLite = 32,
		dtSQLite = SQLite,
		#endregion

		#region Прочие источники
		/// <summary>OLE DB</summary>
		OleDB = 40,
		/// <summary>ODBC</summary>
		ODBC = 41,
		/// <summary>MS Access</summary>
		Access = 42,
		/// <summary>Таблицы DBF</summary>
		DBF = 43,
		/// <summary>dBase IV: те же таблицы DBF (провайдер 018)</summary>
		DBASEIV = DBF,
		/// <summary>Текстовый файл</summary>
		Text = 45,
		/// <summary>Файловый обмен</summary>
		File = 46,
		/// <summary>1С через ADO</summary>
		ADO1C = 47,
		/// <summary>База в памяти</summary>
		dbMemory = 48,
		/// <summary>Реляционная СУБД (общий случай)</summary>
		RDBMS = 49,
		#endregion

		#region Источники синхронизации
		/// <summary>База кассового сервера MPOS</summary>
		MPOS = 60,
		/// <summary>Синхронизация в реальном времени</summary>
		RTSync = 61,
		/// <summary>Загрузчик DataPump</summary>
		DataPumpLoader = 62,
		/// <summary>Клиент сервера данных</summary>
		DataClient = 63,
		/// <summary>Удалённая база</summary>
		RemoteDB = 64,
		#endregion
	}
}
