/*
 * Builds prepared queries over the device tables, and each call returns a new PrepQuery with SQL
 * text and a parameter collection. In the text, {0} is QueryParam.ParamsPref, {1} the table and
 * {2} the column, so a filter reads column = prefix + column name. For a column X and a prefix P
 * the clause becomes X=PX, and the single QueryParam added uses that same column name. Queries
 * with no {0} in their text carry an empty parameter collection.
 */
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.TSServer.Service
{
	internal class DeviceQueryBuilder
	{
        #region Методы

		/// <summary>
		/// Matches device table rows on DeviceID through one named parameter.
		/// </summary>
		public static PrepQuery GetDeviceByID()
		{
            QueryParamCollection queryParams = new QueryParamCollection();

            string textQuery = string.Format(
				"select * from {1} where {2}={0}{2}",
				QueryParam.ParamsPref,
				SyncConst.TSDevice.TableName,
                SyncConst.TSDevice.DeviceID);

			queryParams.Add(new QueryParam(SyncConst.TSDevice.TableName, SyncConst.TSDevice.DeviceID, SyncConst.TSDevice.DeviceID));

			PrepQuery query = new PrepQuery(textQuery, queryParams);
			return query;
		}

        public static PrepQuery GetDeviceParamsByDeviceID()
        {
            QueryParamCollection queryParams = new QueryParamCollection();

            string textQuery = string.Format(
                "select * from {1} where {2}={0}{2}",
                QueryParam.ParamsPref,
				SyncConst.TSDeviceParam.TableName,
				SyncConst.TSDeviceParam.DeviceID);

			queryParams.Add(new QueryParam(SyncConst.TSDeviceParam.TableName, SyncConst.TSDeviceParam.DeviceID, SyncConst.TSDeviceParam.DeviceID));

            PrepQuery query = new PrepQuery(textQuery, queryParams);
            return query;
        }

        public static PrepQuery GetAllActiveVirtualDevices()
        {
            QueryParamCollection queryParams = new QueryParamCollection();
			
            // The active flag is compared to the literal 1, so no parameter is added; {0} is
            // absent from the text, and string.Format ignores the surplus ParamsPref argument.
            string textQuery = string.Format(
				"select * from {1} where {2}=1",
				QueryParam.ParamsPref,
				SyncConst.TSVirtualDevice.TableName,
                SyncConst.TSVirtualDevice.IsActive);
			
            PrepQuery query = new PrepQuery(textQuery, queryParams);
			return query;
		}

        public static PrepQuery GetAllVirtualDevices()
        {
            QueryParamCollection queryParams = new QueryParamCollection();

            // Selects every virtual device row whatever its active flag, again with no parameters.
            string textQuery = string.Format(
                "select * from {1}",
                QueryParam.ParamsPref,
                SyncConst.TSVirtualDevice.TableName);

			PrepQuery query = new PrepQuery(textQuery, queryParams);
			return query;
        }

		public static PrepQuery GetActiveVirtualDeviceByID()
		{
			QueryParamCollection queryParams = new QueryParamCollection();

			// The filter here is on DeviceID alone.
			string textQuery = string.Format(
				"select * from {1} where {2}={0}{2}",
				QueryParam.ParamsPref,
				SyncConst.TSVirtualDevice.TableName,
                SyncConst.TSVirtualDevice.DeviceID);

			queryParams.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName, SyncConst.TSVirtualDevice.DeviceID, SyncConst.TSVirtualDevice.DeviceID));
			
            PrepQuery query = new PrepQuery(textQuery, queryParams);
			return query;
		}

        #endregion
    }
}
