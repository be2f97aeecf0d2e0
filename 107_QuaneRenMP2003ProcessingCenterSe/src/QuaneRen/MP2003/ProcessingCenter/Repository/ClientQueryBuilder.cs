using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.ProcessingCenter.Service {
	/// <summary>
	/// Each method returns a new PrepQuery; parameter names are built as ParamsPref plus the column
	/// name, so the text placeholder and the added QueryParam must use the same column constant.
	/// </summary>
	internal class ClientQueryBuilder {
		/// <summary>
		/// Создает запрос получения признака отсутствия удаленности карты у клиентов.
		/// </summary>
		/// <example>select 1 from Clnt, ClntGrp 
		/// where Clnt.ClntID=@ClntID and Clnt.DelFlag=0 and 
		/// Clnt.ClntGrpID=ClntGrp.ClntGrpID and ClntGrp.DelFlag=0</example> 
		public static PrepQuery GetIsClientAliveQuery() {
			QueryParamCollection queryParams = new QueryParamCollection();
			// Placeholder {4} (ClntGrpID) is passed but not used in the text; the join uses {6}
			// and {7}. Both Clnt and ClntGrp must have DelFlag 0, so a deleted group hides its
			// clients.
			string queryString = string.Format(
				"select 1 from {1},{2} where {1}.{3}={0}{3} and {1}.{5}=0 and {1}.{6}={2}.{7} and {2}.{5}=0",
				QueryParam.ParamsPref,
				SyncConst.Clnt.TableName,
				SyncConst.ClntGrp.TableName,
				SyncConst.Clnt.ClntID,
				SyncConst.ClntGrp.ClntGrpID,
				SyncConst.DelFlagField,
				SyncConst.Clnt.ClntGrpID,
				SyncConst.ClntGrp.ClntGrpID
				);
			// The only parameter is ClntID; the caller must set its value before running the
			// query.
			queryParams.Add(new QueryParam(
				SyncConst.Clnt.TableName,
				SyncConst.Clnt.ClntID,
				SyncConst.Clnt.ClntID));
			PrepQuery ret = new PrepQuery(queryString, queryParams);
			return ret;
		}
		/// <summary>
		/// Создает запрос получения типа группы карты у клиентов.
		/// </summary>
		/// <example>select ClntGrp.ClntGrpType from Clnt, ClntGrp 
		/// where Clnt.ClntID=@ClntID and Clnt.DelFlag=0 and 
		/// Clnt.ClntGrpID=ClntGrp.ClntGrpID and ClntGrp.DelFlag=0</example> 
		public static PrepQuery GetClientGrpTypeByClientIDQuery() {
			QueryParamCollection queryParams = new QueryParamCollection();
			// Returns no row if the client or its group is marked deleted, the same filter as
			// GetIsClientAliveQuery.
			string queryString = string.Format(
				"select {3} from {1},{2} where {1}.{4}={0}{4} and {1}.{6}=0 and {1}.{7}={2}.{8} and {2}.{6}=0",
				QueryParam.ParamsPref,
				SyncConst.Clnt.TableName,
				SyncConst.ClntGrp.TableName,
				SyncConst.ClntGrp.ClntGrpType,
				SyncConst.Clnt.ClntID,
				SyncConst.ClntGrp.ClntGrpID,
				SyncConst.DelFlagField,
				SyncConst.Clnt.ClntGrpID,
				SyncConst.ClntGrp.ClntGrpID
				);
			queryParams.Add(new QueryParam(
				SyncConst.Clnt.TableName,
				SyncConst.Clnt.ClntID,
				SyncConst.Clnt.ClntID));
			PrepQuery ret = new PrepQuery(queryString, queryParams);
			return ret;
		}
		/// <summary>
		/// Создает запрос получения идентификатора группы карты у клиентов.
		/// </summary>
		/// <example>select ClntGrpID from Clnt 
		/// where Clnt.ClntID=@ClntID and Clnt.DelFlag=0</example> 
		public static PrepQuery GetClientGrpIDByClinetIDQuery() {
			QueryParamCollection queryParams = new QueryParamCollection();
			// Reads only Clnt, so it does not check whether the group itself is deleted.
			string queryString = string.Format(
				"select {2} from {1} where {3}={0}{3} and {4}=0",
				QueryParam.ParamsPref,
				SyncConst.Clnt.TableName,
				SyncConst.Clnt.ClntGrpID,
				SyncConst.Clnt.ClntID,
				SyncConst.DelFlagField
				);
			queryParams.Add(new QueryParam(
				SyncConst.Clnt.TableName,
				SyncConst.Clnt.ClntID,
				SyncConst.Clnt.ClntID));
			PrepQuery ret = new PrepQuery(queryString, queryParams);
			return ret;
		}
		/// <summary>
		/// Создает запрос получения идентификатора группы карты у клиентов.
		/// </summary>
		/// <example>select ClntGrpID, IsLocked from Clnt 
		/// where Clnt.ClntID=@ClntID and Clnt.DelFlag=0</example> 
		public static PrepQuery GetClientGrpIDAndIsLockedByClinetIDQuery() {
			QueryParamCollection queryParams = new QueryParamCollection();
			// Same filter as GetClientGrpIDByClinetIDQuery, also returning IsLocked.
			string queryString = string.Format(
				"select {2},{3} from {1} where {4}={0}{4} and {5}=0",
				QueryParam.ParamsPref,
				SyncConst.Clnt.TableName,
				SyncConst.Clnt.ClntGrpID,
				SyncConst.Clnt.IsLocked,
				SyncConst.Clnt.ClntID,
				SyncConst.DelFlagField
				);
			queryParams.Add(new QueryParam(
				SyncConst.Clnt.TableName,
				SyncConst.Clnt.ClntID,
				SyncConst.Clnt.ClntID));
			PrepQuery ret = new PrepQuery(queryString, queryParams);
			return ret;
		}
		/// <summary>
		/// Создает запрос получения типа группы карты.
		/// </summary>
		/// <example>select ClntGrpType from ClntGrp 
		/// where ClntGrpID=@ClntGrpID and DelFlag=0</example> 
		public static PrepQuery GetClientGrpTypeByGrpIDQuery() {
			QueryParamCollection queryParams = new QueryParamCollection();
			string queryString = string.Format(
				"select {2} from {1} where {3}={0}{3} and {4}=0",
				QueryParam.ParamsPref,
				SyncConst.ClntGrp.TableName,
				SyncConst.ClntGrp.ClntGrpType,
				SyncConst.ClntGrp.ClntGrpID,
				SyncConst.DelFlagField
				);
			queryParams.Add(new QueryParam(
				SyncConst.ClntGrp.TableName,
				SyncConst.ClntGrp.ClntGrpID,
				SyncConst.ClntGrp.ClntGrpID));
			PrepQuery ret = new PrepQuery(queryString, queryParams);
			return ret;
		}
		/// <summary>
		/// Создает запрос получения дисконтной карты по коду карты.
		/// </summary>
		/// <example>select * from DCard 
		/// where DCardCode=@DCardCode and DelFlag=0</example> 
		public static PrepQuery GetDCardByCodeQuery() {
			QueryParamCollection queryParams = new QueryParamCollection();
			// Selects every column; DelFlag 0 excludes deleted cards.
			string queryString = string.Format(
				"select * from {1} where {2}={0}{2} and {3}=0",
				QueryParam.ParamsPref,
				SyncConst.DCard.TableName,
				SyncConst.DCard.DCardCode,
				SyncConst.DelFlagField
				);
			queryParams.Add(new QueryParam(
				SyncConst.DCard.TableName,
				SyncConst.DCard.DCardCode,
				SyncConst.DCard.DCardCode));
			PrepQuery ret = new PrepQuery(queryString, queryParams);
			return ret;
		}
	}
}
