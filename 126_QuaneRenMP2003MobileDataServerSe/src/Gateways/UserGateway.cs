/*
 * Looks up the user matching a password and returns that user's rows as readable table streams.
 * Each public method loads a typed company table and wraps it in a TableStorage opened for
 * reading. SAUSER rows come through the document-layer user gateway, while profile and privilege
 * rows come from two prepared join queries. Those queries are built once per instance, and each
 * call overwrites their password parameter before loading.
 */
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Documents.Gateways;

namespace QuaneRen.MP2003.MobileDataServer.Service.Documents.Gateways
{
    public sealed class UserGateway : ServiceGatewayBase
    {
        /// <summary>
        /// Built when the instance is created and reused by every GetSAUserProfile call; only its
        /// parameter value changes between calls.
        /// </summary>
        private PrepQuery loadSAUserProfileByUserPswQuery = GetSAUserProfileQuery();
        private PrepQuery loadSAUserPvgByUserPswQuery = GetSAUserPvgQuery();

        public UserGateway()
        {
        }

        public ITableReadStream GetSAUser(string psw)
        {
            CheckDisposed();
            // Loading SAUSER is handed to the document-layer gateway, which shares this service's
            // data provider, instead of using a local query.
            QuaneRen.MP2003.Documents.Gateways.UserGateway userGateway = new QuaneRen.MP2003.Documents.Gateways.UserGateway(DataProvider);
            CompanyDataSet.SAUSERDataTable schemaSAUSER = new CompanyDataSet.SAUSERDataTable();
            userGateway.LoadUser(psw, schemaSAUSER);

            TableStorage storage = new TableStorage(schemaSAUSER);
            // The storage is opened before it is returned, so the caller gets a stream that is
            // ready to read.
            storage.OpenReadStream();
            return storage;
        }

        public ITableReadStream GetSAUserProfile(string psw)
        {
            CheckDisposed();
            CompanyDataSet.SAUSERPROFILEDataTable schemaSAUSERPROFILE = new CompanyDataSet.SAUSERPROFILEDataTable();

            // The parameter is keyed by the password column name, which matches the {0}{3}
            // placeholder built into the query text.
            loadSAUserProfileByUserPswQuery.Parameters.SetValue(SyncConst.SAUser.SAUserPassword, psw);
            DataProvider.LoadData(schemaSAUSERPROFILE, loadSAUserProfileByUserPswQuery);

            TableStorage storage = new TableStorage(schemaSAUSERPROFILE);
            storage.OpenReadStream();
            return storage;
        }

        public ITableReadStream GetSAUserPvg(string psw)
        {
            CheckDisposed();
            CompanyDataSet.SAUSERPVGDataTable schemaSAUSERPVG = new CompanyDataSet.SAUSERPVGDataTable();

            // Follows the same pattern as the profile lookup, returning privilege rows for the
            // profile of the user with this password.
            loadSAUserPvgByUserPswQuery.Parameters.SetValue(SyncConst.SAUser.SAUserPassword, psw);
            DataProvider.LoadData(schemaSAUSERPVG, loadSAUserPvgByUserPswQuery);

            TableStorage storage = new TableStorage(schemaSAUSERPVG);
            storage.OpenReadStream();
            return storage;
        }

        static private PrepQuery GetSAUserProfileQuery()
        {
            QueryParamCollection queryParams = new QueryParamCollection();
            string query = "";
            query = string.Format(("select {2}.* from {1},{2} where {3}={0}{3} and {1}.{4}={2}.{5}"),
                                  new object[]
                                      {
                                          QueryParam.ParamsPref,
                                          SyncConst.SAUser.TableName,
                                          SyncConst.SAUserProfile.TableName,
                                          SyncConst.SAUser.SAUserPassword,
                                          SyncConst.SAUser.SAUserProfileID,
                                          SyncConst.SAUserProfile.SAUserProfileID
                                      });
            // A single parameter, tied to the SAUSER password column, fills the only placeholder.
            queryParams.Add(new QueryParam(SyncConst.SAUser.TableName,SyncConst.SAUser.SAUserPassword,SyncConst.SAUser.SAUserPassword));
            return new PrepQuery(query, queryParams);
        }
        /// <summary>
        /// Same as the profile query, except that it selects from SAUSERPVG and joins on that
        /// table's own profile ID column.
        /// </summary>
        static private PrepQuery GetSAUserPvgQuery()
        {
            QueryParamCollection queryParams = new QueryParamCollection();
            string query = "";
            query = string.Format(("select {2}.* from {1},{2} where {3}={0}{3} and {1}.{4}={2}.{5}"),
                                  new object[]
                                      {
                                          QueryParam.ParamsPref,
                                          SyncConst.SAUser.TableName,
                                          SyncConst.SAUserPvg.TableName,
                                          SyncConst.SAUser.SAUserPassword,
                                          SyncConst.SAUser.SAUserProfileID,
                                          SyncConst.SAUserPvg.SAUserProfileID
                                      });
            queryParams.Add(new QueryParam(SyncConst.SAUser.TableName, SyncConst.SAUser.SAUserPassword, SyncConst.SAUser.SAUserPassword));
            return new PrepQuery(query, queryParams);
        }
    }
}
