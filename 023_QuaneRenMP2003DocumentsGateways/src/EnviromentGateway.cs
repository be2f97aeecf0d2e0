/*
 * Reads single configuration values by integer key from two settings tables, each through a
 * prepared query built once per gateway instance. Each call locks the shared data provider, writes
 * the key into its query's parameter collection and returns the scalar the provider yields.
 * Because the key value is stored on the shared query object, setting it and running the query
 * have to stay inside the same lock.
 */
using System.Data.OleDb;

using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.Documents.Gateways
{
	public class EnviromentGateway : Gateway
	{

		private PrepQuery getMDSSettingsQuery = GetMDSSettingsQuery();
		private PrepQuery getMDSDocManagerSettingsQuery = GetMDSDocManagerSettingsQuery();

		public EnviromentGateway(DataProvider dataProvider):base(dataProvider) {}

		public object GetMDSParameter(int key)
		{
			lock(dataProvider)
			{
				// The value is stored under the key column name, the same name used when the
				// query's parameter was registered, so it fills the placeholder in the where
				// clause.
				getMDSSettingsQuery.Parameters.SetValue(SyncConst.MDSCfg.CfgKey,key);

				return dataProvider.GetScalar(getMDSSettingsQuery);
			}
		}

		public object GetMDSDocManagerParameter(int key)
		{
			lock(dataProvider)
			{
				getMDSDocManagerSettingsQuery.Parameters.SetValue(SyncConst.MDSDocManagerCfg.Key,key);

				return dataProvider.GetScalar(getMDSDocManagerSettingsQuery);
			}
		}


		#region Common queries

		private static PrepQuery GetMDSSettingsQuery()
		{
			QueryParamCollection generalParamsList = new QueryParamCollection();
			string query = "";

			// The placeholder is ParamsPref followed by the key column name, so the where clause
			// reads key column = prefix + key column; only the value column is selected, which
			// suits GetScalar.
			query = string.Format("select {3} from {1} where {2}={0}{2}",
				QueryParam.ParamsPref,				
				SyncConst.MDSCfg.TableName,
				SyncConst.MDSCfg.CfgKey,
				SyncConst.MDSCfg.CfgValue);

			generalParamsList.Add(new QueryParam(SyncConst.MDSCfg.TableName, SyncConst.MDSCfg.CfgKey,
				SyncConst.MDSCfg.CfgKey));

			return new PrepQuery(query, generalParamsList);
		}

		private static PrepQuery GetMDSDocManagerSettingsQuery()
		{
			QueryParamCollection generalParamsList = new QueryParamCollection();
			string query = "";

			query = string.Format("select {3} from {1} where {2}={0}{2}",
				QueryParam.ParamsPref,				
				SyncConst.MDSDocManagerCfg.TableName,
				SyncConst.MDSDocManagerCfg.Key,
				SyncConst.MDSDocManagerCfg.Value);

			generalParamsList.Add(new QueryParam(SyncConst.MDSDocManagerCfg.TableName, SyncConst.MDSDocManagerCfg.Key,
				SyncConst.MDSDocManagerCfg.Key));

			return new PrepQuery(query, generalParamsList);
		}

		#endregion
	}
}
