/*
 * Loads one client's rows into a typed table. It uses a prepared query that is built once for each
 * gateway instance. Each query is a parameterized select whose placeholder is the parameter prefix
 * followed by the column name. Load sets that parameter and runs the query while it holds a lock
 * on the shared data provider.
 */
using System;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Documents;

namespace QuaneRen.MP2003.Documents.Gateways
{
    public sealed class ClientGateway : Gateway
    {
        /// <summary>
        /// Built once per instance and given a new parameter value on every Load, so it is only
        /// touched inside the lock on dataProvider.
        /// </summary>
        PrepQuery loadClientQuery = ClientGateway.GetClientQuery();
        PrepQuery loadClientSumQuery = ClientGateway.GetClientSumQuery();

        #region Construction
        public ClientGateway(DataProvider dataProvider)
            : base(dataProvider)
        {
            ;
        }
        #endregion

        #region Load methods
        public void Load(int clientID, OfferDataSet.CLNTDataTable table)
        {
            lock (dataProvider)
            {
                // Clearing first means the table afterwards holds only the requested client, or
                // nothing if no row matches.
                table.Clear();
                loadClientQuery.Parameters.SetValue(SyncConst.Clnt.ClntID, clientID);
                dataProvider.LoadData(table, loadClientQuery);
            }
        }
		#endregion
				
        #region Query factory
		private static PrepQuery GetClientQuery()
        {
            QueryParamCollection paramCol = new QueryParamCollection();

            string query = "";

			// With the prefix as {0}, the text becomes select * from table where ID=<prefix>ID and
			// the delete-flag column equals 0, so flagged rows are never loaded.
			query = String.Format("select * from {1} where {2}={0}{2} and {3}=0",
				QueryParam.ParamsPref,
                SyncConst.Clnt.TableName,
				SyncConst.Clnt.ClntID,
                SyncConst.DelFlagField);
            
			paramCol.Add(new QueryParam(
				SyncConst.Clnt.TableName, 
                SyncConst.Clnt.ClntID, 
				SyncConst.Clnt.ClntID));

            return new PrepQuery(query, paramCol);
        }

        private static PrepQuery GetClientSumQuery()
        {
        	QueryParamCollection paramCol = new QueryParamCollection();
				
			string query = "";
				
			query = String.Format("select * from {1} where {2}={0}{2} and {3}=0",
				QueryParam.ParamsPref,
                SyncConst.ClntSum.TableName,
				SyncConst.ClntSum.ClntID,
                SyncConst.DelFlagField);
				
			paramCol.Add(new QueryParam(
                SyncConst.ClntSum.TableName,
                SyncConst.ClntSum.ClntID,
                SyncConst.ClntSum.ClntID));
				
            return new PrepQuery(query, paramCol);
		}
        #endregion
    }
}
