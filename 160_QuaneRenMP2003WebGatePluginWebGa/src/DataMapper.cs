/*
 * Converts rows of the plugin's four tables into Connection, Group, Function and Parameter
 * objects, and back again. On reading, NULL text becomes an empty string and a NULL flag becomes
 * false. On writing, null text becomes an empty string and flags are stored as 1 or 0. Groups and
 * functions are completed with data from other gateways obtained through DBInterfacesFactory. All
 * connections are loaded once per group table, and each function's parameters are loaded by a
 * separate call per row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.DataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSqlDBDataAccess {
	/// <summary>
	/// Перенос строк таблиц плагина в объекты и обратно.
	/// </summary>
	internal static class DataMapper {
		public static Connection[] ParseTable(SqlPluginDataSet.WGPLUGINCONNDataTable table) {
			List<Connection> result = new List<Connection>();
			foreach (DataRow row in table.Rows) {
				// ConnID is the primary key and is read with Convert.ToInt32 without a NULL check;
				// the other columns go through Text.
				result.Add(new Connection(
					Convert.ToInt32(row[SqlPluginDataSet.ConnID]),
					Text(row, SqlPluginDataSet.ConnName),
					Text(row, SqlPluginDataSet.ConnDbType),
					Text(row, SqlPluginDataSet.ConnServer),
					Text(row, SqlPluginDataSet.ConnDatabase),
					Text(row, SqlPluginDataSet.ConnLogin),
					Text(row, SqlPluginDataSet.ConnPassword)));
			}
			return result.ToArray();
		}

		public static void ParseToRow(Connection connection, DataRow row) {
			row[SqlPluginDataSet.ConnID] = connection.DbId;
			// Null strings are written as empty strings, so a round trip turns a null property
			// into "".
			row[SqlPluginDataSet.ConnName] = connection.Name ?? string.Empty;
			row[SqlPluginDataSet.ConnDbType] = connection.DbType ?? string.Empty;
			row[SqlPluginDataSet.ConnServer] = connection.Server ?? string.Empty;
			row[SqlPluginDataSet.ConnDatabase] = connection.Database ?? string.Empty;
			row[SqlPluginDataSet.ConnLogin] = connection.Login ?? string.Empty;
			row[SqlPluginDataSet.ConnPassword] = connection.Password ?? string.Empty;
		}

		/// <summary>
		/// Соединение группы берётся из хранилища соединений; группа без найденного соединения
		/// получает null.
		/// </summary>
		public static Group[] ParseTable(SqlPluginDataSet.WGPLUGINGRPDataTable table) {
			// Loaded once per call rather than per row; each group then searches this array.
			Connection[] connections = DBInterfacesFactory.Instance.ConnectionGateway.GetConnections();
			List<Group> result = new List<Group>();
			foreach (DataRow row in table.Rows) {
				Connection connection = null;
				// A NULL CONNID gives a group with no connection, and an id with no matching
				// connection also gives null from Array.Find.
				if (row[SqlPluginDataSet.GrpConnID] != DBNull.Value) {
					int connId = Convert.ToInt32(row[SqlPluginDataSet.GrpConnID]);
					connection = Array.Find(connections, delegate(Connection c) { return c.DbId == connId; });
				}
				result.Add(new Group(
					Convert.ToInt32(row[SyncConst.WGPluginGrp.PluginGrpID]),
					connection,
					Text(row, SyncConst.WGPluginGrp.PluginGrpName),
					Flag(row, SqlPluginDataSet.IsActive)));
			}
			return result.ToArray();
		}

		public static void ParseToRow(Group group, DataRow row) {
			row[SyncConst.WGPluginGrp.PluginGrpID] = group.DbId;
			row[SyncConst.WGPluginGrp.PluginGrpName] = group.Name ?? string.Empty;
			// A missing connection is written as DBNull, not 0; the object cast gives both
			// branches of ?: one type.
			row[SqlPluginDataSet.GrpConnID] = group.Connection == null ? (object)DBNull.Value : group.Connection.DbId;
			row[SqlPluginDataSet.IsActive] = group.IsActive ? 1 : 0;
		}

		/// <summary>
		/// Параметры каждой функции читаются из хранилища функций.
		/// </summary>
		public static Function[] ParseTable(SqlPluginDataSet.WGPLUGINFUNCDataTable table) {
			IFunctionGateway gateway = DBInterfacesFactory.Instance.FunctionGateway;
			List<Function> result = new List<Function>();
			foreach (DataRow row in table.Rows) {
				int funcId = Convert.ToInt32(row[SyncConst.WGPluginFunc.FuncID]);
				// A NULL QUERYTYPE defaults to SQLSelect, and any other integer is cast to
				// SQLQueryType as it is. Parameters take one gateway call per function row, so 10
				// functions mean 10 parameter reads; each array is copied into a new List.
				result.Add(new Function(
					funcId,
					Convert.ToInt32(row[SyncConst.WGPluginFunc.PluginGrpID]),
					Text(row, SyncConst.WGPluginFunc.FuncName),
					Text(row, SqlPluginDataSet.FuncSql),
					row[SqlPluginDataSet.FuncQueryType] == DBNull.Value ? SQLQueryType.SQLSelect : (SQLQueryType)Convert.ToInt32(row[SqlPluginDataSet.FuncQueryType]),
					Flag(row, SqlPluginDataSet.IsActive),
					new List<Parameter>(gateway.GetFunctionParameters(funcId))));
			}
			return result.ToArray();
		}

		public static void ParseToRow(Function function, DataRow row) {
			row[SyncConst.WGPluginFunc.FuncID] = function.DbId;
			row[SyncConst.WGPluginFunc.FuncName] = function.Name ?? string.Empty;
			row[SyncConst.WGPluginFunc.PluginGrpID] = function.GroupId;
			row[SqlPluginDataSet.FuncSql] = function.SqlText ?? string.Empty;
			// The enum is stored as its integer value, which ParseTable casts back.
			row[SqlPluginDataSet.FuncQueryType] = (int)function.QueryType;
			row[SqlPluginDataSet.IsActive] = function.IsActive ? 1 : 0;
		}

		public static Parameter[] ParseTable(SqlPluginDataSet.WGPLUGINPARAMDataTable table) {
			List<Parameter> result = new List<Parameter>();
			foreach (DataRow row in table.Rows) {
				result.Add(new Parameter(
					Convert.ToInt32(row[SyncConst.WGPluginParam.ParamID]),
					Convert.ToInt32(row[SyncConst.WGPluginParam.FuncID]),
					Text(row, SyncConst.WGPluginParam.ParamName),
					Text(row, SqlPluginDataSet.ParamTable),
					Text(row, SqlPluginDataSet.ParamField)));
			}
			return result.ToArray();
		}

		public static void ParseToRow(Parameter parameter, DataRow row) {
			// Both key columns, FUNCID and PARAMID, are written, since together they identify the
			// row.
			row[SyncConst.WGPluginParam.FuncID] = parameter.FunctionId;
			row[SyncConst.WGPluginParam.ParamID] = parameter.ParameterDbId;
			row[SyncConst.WGPluginParam.ParamName] = parameter.Name ?? string.Empty;
			row[SqlPluginDataSet.ParamTable] = parameter.TableName ?? string.Empty;
			row[SqlPluginDataSet.ParamField] = parameter.FieldName ?? string.Empty;
		}

		private static string Text(DataRow row, string column) {
			// DBNull gives ""; any other value goes through Convert.ToString, so a number comes
			// back as its text.
			return row[column] == DBNull.Value ? string.Empty : Convert.ToString(row[column]);
		}

		private static bool Flag(DataRow row, string column) {
			// DBNull gives false, and any non-zero number gives true, so a stored 2 counts as
			// active just as 1 does.
			return row[column] != DBNull.Value && Convert.ToInt32(row[column]) != 0;
		}
	}
}
