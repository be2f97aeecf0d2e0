/*
 * Reads and writes the stored connections through the shared DataProvider. It can load all of
 * them, check a name for duplicates, save one, reserve an id for a new one, count the groups that
 * use one, and delete one. The queries are built once per gateway instance and kept in fields.
 * Each method writes its parameter values into the shared query object and runs it at once, so the
 * values stay in the query until the next call.
 */
using System;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.DataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSqlDBDataAccess {
	/// <summary>
	/// Data gateway for the groups' connections (WGPLUGINCONN), in the manner of GroupGateway.
	/// </summary>
	public sealed class ConnectionGateway : IConnectionGateway {
		/// <summary>
		/// Built by the static helpers below during field initialization, before any method can
		/// run.
		/// </summary>
		PrepQuery selectAllConnectionsQuery = GetSelectAllConnectionsQuery();
		PrepQuery selectConnectionCountByNameQuery = GetSelectConnectionCountByNameQuery();
		PrepQuery selectGroupCountByConnectionQuery = GetSelectGroupCountByConnectionQuery();
		PrepQuery deleteConnectionQuery = GetDeleteConnectionQuery();

		private static PrepQuery GetSelectAllConnectionsQuery() {
			return new PrepQuery(String.Format("SELECT * FROM {0}", SqlPluginDataSet.ConnTableName), new QueryParamCollection());
		}

		private static PrepQuery GetSelectConnectionCountByNameQuery() {
			QueryParamCollection collection = new QueryParamCollection();
			// Counts other connections with the same name, because the second condition leaves out
			// the row with the connection's own id. For example, if connection 5 and connection 7
			// are both named "Main", the count for 5 is 1; if only 5 has the name, it is 0.
			string query = String.Format(
				"SELECT COUNT({3}) FROM {2} WHERE {1}={0}{1} AND NOT {3}={0}{3}",
				QueryParam.ParamsPref, SqlPluginDataSet.ConnName,
				SqlPluginDataSet.ConnTableName, SqlPluginDataSet.ConnID);
			collection.Add(new QueryParam(SqlPluginDataSet.ConnTableName, SqlPluginDataSet.ConnName, SqlPluginDataSet.ConnName));
			collection.Add(new QueryParam(SqlPluginDataSet.ConnTableName, SqlPluginDataSet.ConnID, SqlPluginDataSet.ConnID));
			return new PrepQuery(query, collection);
		}

		private static PrepQuery GetSelectGroupCountByConnectionQuery() {
			QueryParamCollection collection = new QueryParamCollection();
			// Counts groups in the group table whose CONNID equals the given connection id.
			string query = String.Format(
				"SELECT COUNT({3}) FROM {2} WHERE {1}={0}{1}",
				QueryParam.ParamsPref, SqlPluginDataSet.GrpConnID,
				SyncConst.WGPluginGrp.TableName, SyncConst.WGPluginGrp.PluginGrpID);
			collection.Add(new QueryParam(SyncConst.WGPluginGrp.TableName, SqlPluginDataSet.GrpConnID, SqlPluginDataSet.GrpConnID));
			return new PrepQuery(query, collection);
		}

		private static PrepQuery GetDeleteConnectionQuery() {
			QueryParamCollection collection = new QueryParamCollection();
			string query = String.Format(
				"delete from {1} where {2} = {0}{2}",
				QueryParam.ParamsPref, SqlPluginDataSet.ConnTableName, SqlPluginDataSet.ConnID);
			collection.Add(new QueryParam(SqlPluginDataSet.ConnTableName, SqlPluginDataSet.ConnID, SqlPluginDataSet.ConnID));
			return new PrepQuery(query, collection);
		}

		public Connection[] GetConnections() {
			var dt = new SqlPluginDataSet.WGPLUGINCONNDataTable();
			DataProvider.Instance.LoadData(dt, selectAllConnectionsQuery);
			return DataMapper.ParseTable(dt);
		}

		public bool CanBeSaved(Connection connection) {
			// True only when no other connection has this name. The connection's own stored row is
			// not counted, so saving with an unchanged name passes.
			selectConnectionCountByNameQuery.Parameters.SetValue(SqlPluginDataSet.ConnName, connection.Name);
			selectConnectionCountByNameQuery.Parameters.SetValue(SqlPluginDataSet.ConnID, connection.DbId);
			return Convert.ToInt32(DataProvider.Instance.GetScalar(selectConnectionCountByNameQuery)) == 0;
		}

		public void SetConnection(Connection connection) {
			var dt = new SqlPluginDataSet.WGPLUGINCONNDataTable();
			// A fresh one-row table holds only this connection, and its row is in the Added state
			// when SaveData receives it.
			var row = dt.NewWGPLUGINCONNRow();
			DataMapper.ParseToRow(connection, row);
			dt.Rows.Add(row);
			DataProvider.Instance.SaveData(dt);
		}

		public void CreateNewConnection(out Connection connection) {
			// The id is reserved now; the connection is stored only by SetConnection.
			int nextDbId = DataProvider.Instance.GetNextID(SqlPluginDataSet.ConnTableName, SqlPluginDataSet.ConnID);
			// Defaults for a new connection: the resource name, "PostgreSQL" as the type, and
			// empty server, database, login and password.
			connection = new Connection(nextDbId, DBAccessStrings.NewConnectionName, "PostgreSQL", string.Empty, string.Empty, string.Empty, string.Empty);
		}

		public bool HasGroups(Connection connection) {
			selectGroupCountByConnectionQuery.Parameters.SetValue(SqlPluginDataSet.GrpConnID, connection.DbId);
			// True when at least one group refers to the connection.
			return Convert.ToInt32(DataProvider.Instance.GetScalar(selectGroupCountByConnectionQuery)) > 0;
		}

		public void Delete(Connection connection) {
			deleteConnectionQuery.Parameters.SetValue(SqlPluginDataSet.ConnID, connection.DbId);
			// Deletes by id alone; groups using the connection are checked only by HasGroups,
			// which this method does not call.
			DataProvider.Instance.ExecuteNonQuery(deleteConnectionQuery);
		}
	}
}
