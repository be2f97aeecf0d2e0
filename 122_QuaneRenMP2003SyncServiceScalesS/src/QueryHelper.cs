/*
 * Builds the parameterized update that sets a scale's status, selected by its scale ID.
 */
namespace QuaneRen.MP2003.SyncService.ScalesSyncManager
{
	/// <summary>
	/// Класс из набора запросов
	/// </summary>
	internal static class QueryHelper
	{
		/// <summary>
		/// Each call returns a new PrepQuery, and the caller fills in both values. Each placeholder
		/// is ParamsPref followed by its column name, which is also the name the matching parameter
		/// is added under, so the SQL and the collection line up.
		/// </summary>
		public static DataProviders.PrepQuery SetScaleStatusQuery()
		{
			DataProviders.QueryParamCollection queryParams = new DataProviders.QueryParamCollection();
			string sql = string.Format("update {1} set {2}={0}{2} where {3}={0}{3}", DataProviders.QueryParam.ParamsPref, Globals.SyncConst.Scale.TableName, Globals.SyncConst.Scale.ScaleStatus, Globals.SyncConst.Scale.ScaleID);
			queryParams.Add(new DataProviders.QueryParam(Globals.SyncConst.Scale.TableName, Globals.SyncConst.Scale.ScaleStatus, Globals.SyncConst.Scale.ScaleStatus));
			queryParams.Add(new DataProviders.QueryParam(Globals.SyncConst.Scale.TableName, Globals.SyncConst.Scale.ScaleID, Globals.SyncConst.Scale.ScaleID));
			return new DataProviders.PrepQuery(sql, queryParams);
		}
	}
}
