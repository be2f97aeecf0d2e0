/*
 * Declares the column names of the plugin tables and defines hand-written typed DataTable classes
 * for connections, groups, functions and parameters. Each table's constructor adds its columns
 * through Column, in the order of the database table, and sets the primary key from the columns it
 * has just created. Each table also overrides GetRowType and NewRowFromBuilder so that NewRow
 * produces its own row class. That is what lets the NewXxxRow methods cast the result. Names
 * shared with other code come from SyncConst; the rest are the constants here.
 */
using System;
using System.Data;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSqlDBDataAccess {
	/// <summary>
	/// Таблицы плагина SQL-функций; поля идут в порядке полей таблиц базы (запись вставляет
	/// значения по порядку).
	/// </summary>
	public class SqlPluginDataSet : DataSet {
		/// <summary>Соединения групп.</summary>
		public const string ConnTableName = "WGPLUGINCONN";
		/// <summary>
		/// The group table's connection column, GrpConnID, has the same name, CONNID; here it is
		/// the key, there it is the reference.
		/// </summary>
		public const string ConnID = "CONNID";
		public const string ConnName = "CONNNAME";
		public const string ConnDbType = "DBTYPE";
		public const string ConnServer = "SRVLOCATION";
		public const string ConnDatabase = "DBNAME";
		public const string ConnLogin = "LOGIN";
		public const string ConnPassword = "PSW";
		/// <summary>Поле соединения группы.</summary>
		public const string GrpConnID = "CONNID";
		/// <summary>Поле признака активности группы и функции.</summary>
		public const string IsActive = "ISACTIVE";
		/// <summary>Текст запроса функции.</summary>
		public const string FuncSql = "FUNCSQL";
		/// <summary>Вид запроса функции (SQLQueryType).</summary>
		public const string FuncQueryType = "QUERYTYPE";
		/// <summary>Таблица и поле, задающие тип параметра.</summary>
		public const string ParamTable = "PARAMTABLE";
		public const string ParamField = "PARAMFIELD";

		private static DataColumn Column(DataTable table, string name, Type type) {
			// Returns the column it added, so a constructor can put it straight into PrimaryKey.
			DataColumn column = new DataColumn(name, type);
			table.Columns.Add(column);
			return column;
		}

		public class WGPLUGINCONNDataTable : DataTable {
			public WGPLUGINCONNDataTable() : base(ConnTableName) {
				// Primary key on the connection id: adding a second row with the same id to one
				// table throws ConstraintException.
				PrimaryKey = new DataColumn[] { Column(this, ConnID, typeof(int)) };
				Column(this, ConnName, typeof(string));
				Column(this, ConnDbType, typeof(string));
				Column(this, ConnServer, typeof(string));
				Column(this, ConnDatabase, typeof(string));
				Column(this, ConnLogin, typeof(string));
				Column(this, ConnPassword, typeof(string));
			}
			/// <summary>
			/// The cast succeeds because NewRowFromBuilder below always creates a WGPLUGINCONNRow.
			/// </summary>
			public WGPLUGINCONNRow NewWGPLUGINCONNRow() { return (WGPLUGINCONNRow)NewRow(); }
			/// <summary>
			/// GetRowType names the same class that NewRowFromBuilder returns, and DataTable uses
			/// it when it makes arrays of rows.
			/// </summary>
			protected override Type GetRowType() { return typeof(WGPLUGINCONNRow); }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new WGPLUGINCONNRow(builder); }
		}

		public class WGPLUGINCONNRow : DataRow {
			/// <summary>
			/// The constructor is internal, so outside this assembly rows come only from the
			/// table's NewRow.
			/// </summary>
			internal WGPLUGINCONNRow(DataRowBuilder builder) : base(builder) { }
		}

		public class WGPLUGINGRPDataTable : DataTable {
			public WGPLUGINGRPDataTable() : base(SyncConst.WGPluginGrp.TableName) {
				PrimaryKey = new DataColumn[] { Column(this, SyncConst.WGPluginGrp.PluginGrpID, typeof(int)) };
				Column(this, SyncConst.WGPluginGrp.PluginGrpName, typeof(string));
				// Stored as int; the mapper reads DBNull here as a group with no connection.
				Column(this, GrpConnID, typeof(int));
				// The active flag is an int column holding 0 or 1, not a bool.
				Column(this, IsActive, typeof(int));
			}
			public WGPLUGINGRPRow NewWGPLUGINGRPRow() { return (WGPLUGINGRPRow)NewRow(); }
			protected override Type GetRowType() { return typeof(WGPLUGINGRPRow); }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new WGPLUGINGRPRow(builder); }
		}

		public class WGPLUGINGRPRow : DataRow {
			internal WGPLUGINGRPRow(DataRowBuilder builder) : base(builder) { }
		}

		public class WGPLUGINFUNCDataTable : DataTable {
			public WGPLUGINFUNCDataTable() : base(SyncConst.WGPluginFunc.TableName) {
				PrimaryKey = new DataColumn[] { Column(this, SyncConst.WGPluginFunc.FuncID, typeof(int)) };
				Column(this, SyncConst.WGPluginFunc.FuncName, typeof(string));
				Column(this, SyncConst.WGPluginFunc.PluginGrpID, typeof(int));
				Column(this, FuncSql, typeof(string));
				// Holds the SQLQueryType value as its integer.
				Column(this, FuncQueryType, typeof(int));
				Column(this, IsActive, typeof(int));
			}
			public WGPLUGINFUNCRow NewWGPLUGINFUNCRow() { return (WGPLUGINFUNCRow)NewRow(); }
			protected override Type GetRowType() { return typeof(WGPLUGINFUNCRow); }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new WGPLUGINFUNCRow(builder); }
		}

		public class WGPLUGINFUNCRow : DataRow {
			internal WGPLUGINFUNCRow(DataRowBuilder builder) : base(builder) { }
		}

		public class WGPLUGINPARAMDataTable : DataTable {
			public WGPLUGINPARAMDataTable() : base(SyncConst.WGPluginParam.TableName) {
				// The key columns come first, FUNCID before PARAMID, in the stored column order.
				DataColumn funcId = Column(this, SyncConst.WGPluginParam.FuncID, typeof(int));
				DataColumn paramId = Column(this, SyncConst.WGPluginParam.ParamID, typeof(int));
				// Composite key: a row is identified by its function id and its parameter id
				// together, so the same PARAMID under two functions makes two distinct rows.
				PrimaryKey = new DataColumn[] { funcId, paramId };
				Column(this, SyncConst.WGPluginParam.ParamName, typeof(string));
				Column(this, ParamTable, typeof(string));
				Column(this, ParamField, typeof(string));
			}
			public WGPLUGINPARAMRow NewWGPLUGINPARAMRow() { return (WGPLUGINPARAMRow)NewRow(); }
			protected override Type GetRowType() { return typeof(WGPLUGINPARAMRow); }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new WGPLUGINPARAMRow(builder); }
		}

		public class WGPLUGINPARAMRow : DataRow {
			internal WGPLUGINPARAMRow(DataRowBuilder builder) : base(builder) { }
		}
	}
}
