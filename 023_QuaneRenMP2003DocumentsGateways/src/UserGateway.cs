/*
 * Reads users and their permissions through the shared DataProvider. It can fetch single users by
 * id or password, lists of all users or only enabled ones (optionally narrowed by SArea ids), and
 * permission rows reached through each user's profile. Fixed queries are prepared once per gateway
 * and have their parameters rewritten on each call. The area-filtered list is built per call
 * because its ids are written into the SQL text. Every public method holds a lock on the provider
 * from the parameter write through the load.
 */
using System;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.Documents.Gateways
{
	public class UserGateway : Gateway
	{
		private PrepQuery loadUserQuery = GetUserQuery();
		private PrepQuery loadUserByPswQuery = GetUserByPswQuery();
		private PrepQuery loadAllUsersQuery = GetAllUsersQuery();
		private PrepQuery loadAllActiveUsersQuery = GetAllActiveUsersQuery();
		private PrepQuery loadAllUserPvgQuery = GetAllUserPvgQuery();
		private PrepQuery loadUserObjectPvgQuery = GetUserObjectPvgQuery();

		public UserGateway( DataProvider dataProvider ) : base( dataProvider )
		{
		}

		public void LoadUser( int userID, CompanyDataSet.SAUSERDataTable table )
		{
			lock ( dataProvider )
			{
				table.Clear();

				loadUserQuery.Parameters.SetValue( SyncConst.SAUser.SAUserID, userID );
				dataProvider.LoadData( table, loadUserQuery );
			}
		}

	
		/// <summary>
		/// Looks users up by the password column with the same non-deleted filter as the id lookup.
		/// Every matching row is loaded, so the table may hold several users.
		/// </summary>
		public void LoadUser( string psw, CompanyDataSet.SAUSERDataTable table )
		{
			lock ( dataProvider )
			{
				table.Clear();

				loadUserByPswQuery.Parameters.SetValue( SyncConst.SAUser.SAUserPassword, psw );
				dataProvider.LoadData( table, loadUserByPswQuery );
			}
		}

		/// <summary>
		/// Fills the table with the permission rows of the user's profile, not of the user
		/// directly, through the join in GetAllUserPvgQuery.
		/// </summary>
		public void LoadAllUserPvg( int userID, CompanyDataSet.SAUSERPVGDataTable table )
		{
			lock ( dataProvider )
			{
				table.Clear();

				loadAllUserPvgQuery.Parameters.SetValue( SyncConst.SAUser.SAUserID, userID );
				dataProvider.LoadData( table, loadAllUserPvgQuery );
			}
		}

		/// <summary>
		/// Returns the value of one permission for a user. It reads into a local table, so no
		/// caller's table is touched, and both parameters are set before the load.
		/// </summary>
		public int LoadUserObjectPvg( int userID, Globals.UserPermission.PermissionObject permissionObject )
		{
			lock ( dataProvider )
			{
					CompanyDataSet.SAUSERPVGDataTable table = new CompanyDataSet.SAUSERPVGDataTable();
					loadUserObjectPvgQuery.Parameters.SetValue( SyncConst.SAUser.SAUserID, userID );
					loadUserObjectPvgQuery.Parameters.SetValue( SyncConst.SAUserPvg.SAUserPvgKey, (int)permissionObject );
					dataProvider.LoadData( table, loadUserObjectPvgQuery );
					// If no non-deleted row matches this user, profile and key, the result is 0.
					// If several rows match, only the first is read.
					if ( table.Rows.Count == 0 ) return 0;
					return Convert.ToInt32( table.Rows[ 0 ][ SyncConst.SAUserPvg.SAUserPvgValue ] );
				
			}
		}

		public void LoadAllUsers( CompanyDataSet.SAUSERDataTable table )
		{
			lock ( dataProvider )
			{
				table.Clear();
				dataProvider.LoadData( table, loadAllUsersQuery );
			}
		}

		public void LoadAllActiveUsers( CompanyDataSet.SAUSERDataTable table )
		{
			lock ( dataProvider )
			{
				table.Clear();
				dataProvider.LoadData( table, loadAllActiveUsersQuery );
			}
		}
		
		/// <summary>
		/// A null or empty area list, or one containing a zero, falls back to all enabled users.
		/// The query builder below shows how a real list narrows the result.
		/// </summary>
		public void LoadAllActiveUsers( CompanyDataSet.SAUSERDataTable table, int[] sareaList )
		{
			lock ( dataProvider )
			{
				table.Clear();
				// Built on each call rather than cached, because the id list becomes part of the
				// SQL text.
				PrepQuery query = GetAllActiveUsersQuery( sareaList );
				dataProvider.LoadData( table, query );
			}
		}

		/// <summary>
		/// возвращает запрос на получение полбьзователя по id
		/// </summary>
		/// <returns></returns>
		private static PrepQuery GetUserQuery()
		{
			QueryParamCollection paramList = new QueryParamCollection();

			string sql = "";
			sql = string.Format(
				"select * from {1} where {2}={0}{2} and {3}=0",
				QueryParam.ParamsPref,
				SyncConst.SAUser.TableName,
				SyncConst.SAUser.SAUserID,
				SyncConst.DelFlagField );

			paramList.Add( new QueryParam(
				SyncConst.SAUser.TableName,
				SyncConst.SAUser.SAUserID,
				SyncConst.SAUser.SAUserID ) );

			return new PrepQuery( sql, paramList );
		}

		/// <summary>
		/// возвращает запрос на получение полбьзователя по паролю
		/// </summary>
		/// <returns></returns>
		private static PrepQuery GetUserByPswQuery()
		{
			QueryParamCollection paramList = new QueryParamCollection();

			string sql = "";
			sql = string.Format(
				"select * from {1} where {2}={0}{2} and {3}=0",
				QueryParam.ParamsPref,
				SyncConst.SAUser.TableName,
				SyncConst.SAUser.SAUserPassword,
				SyncConst.DelFlagField );

			paramList.Add( new QueryParam(
				SyncConst.SAUser.TableName,
				SyncConst.SAUser.SAUserPassword,
				SyncConst.SAUser.SAUserPassword ) );

			return new PrepQuery( sql, paramList );
		}
	
		/// <summary>
		/// Chains user to profile to permission rows by profile id, requires a zero deleted flag in
		/// all three tables, and returns only the permission table's columns. For example, user 5
		/// whose profile 2 is not deleted gets back every non-deleted permission row of profile 2.
		/// </summary>
		private static PrepQuery GetAllUserPvgQuery()
		{
			QueryParamCollection paramList = new QueryParamCollection();

			string sql = "";
			sql = string.Format(
				"select {3}.* from {1},{2},{3} where {4}={0}{4} and {1}.{5}=0 and {1}.{6}={2}.{7} and {2}.{5}=0 and {2}.{7}={3}.{8} and {3}.{5}=0",
				QueryParam.ParamsPref,
				SyncConst.SAUser.TableName,
				SyncConst.SAUserProfile.TableName,
				SyncConst.SAUserPvg.TableName,
				SyncConst.SAUser.SAUserID,
				SyncConst.DelFlagField,
				SyncConst.SAUser.SAUserProfileID,
				SyncConst.SAUserProfile.SAUserProfileID,
				SyncConst.SAUserPvg.SAUserProfileID );

			paramList.Add( new QueryParam(
				SyncConst.SAUser.TableName,
				SyncConst.SAUser.SAUserID,
				SyncConst.SAUser.SAUserID ) );

			return new PrepQuery( sql, paramList );
		}
	
		/// <summary>
		/// Same join as GetAllUserPvgQuery with one more filter on the permission key. It therefore
		/// has two parameters, the user id and the key, which LoadUserObjectPvg fills from the
		/// permission object's integer value.
		/// </summary>
		private static PrepQuery GetUserObjectPvgQuery()
		{
			QueryParamCollection paramList = new QueryParamCollection();

			string sql = "";
			sql = string.Format(
				"select {3}.* from {1},{2},{3} where {4}={0}{4} and {1}.{5}=0 and {1}.{6}={2}.{7} and {2}.{5}=0 and {2}.{7}={3}.{8} and {3}.{5}=0 and {3}.{9}={0}{9}",
				QueryParam.ParamsPref,
				SyncConst.SAUser.TableName,
				SyncConst.SAUserProfile.TableName,
				SyncConst.SAUserPvg.TableName,
				SyncConst.SAUser.SAUserID,
				SyncConst.DelFlagField,
				SyncConst.SAUser.SAUserProfileID,
				SyncConst.SAUserProfile.SAUserProfileID,
				SyncConst.SAUserPvg.SAUserProfileID,
				SyncConst.SAUserPvg.SAUserPvgKey );

			paramList.Add( new QueryParam(
				SyncConst.SAUser.TableName,
				SyncConst.SAUser.SAUserID,
				SyncConst.SAUser.SAUserID ) );

			paramList.Add( new QueryParam(
				SyncConst.SAUserPvg.TableName,
				SyncConst.SAUserPvg.SAUserPvgKey,
				SyncConst.SAUserPvg.SAUserPvgKey ) );

			return new PrepQuery( sql, paramList );
		}

		/// <summary>
		/// Takes no parameters and returns every non-deleted user. {0} is passed but not referenced
		/// by the format.
		/// </summary>
		private static PrepQuery GetAllUsersQuery()
		{
			QueryParamCollection paramList = new QueryParamCollection();

			string sql = "";
			sql = string.Format(
				"select * from {1} where {2}=0",
				QueryParam.ParamsPref,
				SyncConst.SAUser.TableName,
				SyncConst.DelFlagField );

			return new PrepQuery( sql, paramList );
		}

		/// <summary>
		/// Enabled users are those whose disabled column is 0, in addition to a zero deleted flag.
		/// </summary>
		private static PrepQuery GetAllActiveUsersQuery()
		{
			QueryParamCollection paramList = new QueryParamCollection();

			string sql = "";
			sql = string.Format(
				"select * from {1} where {2}=0 and {3}=0",
				QueryParam.ParamsPref,
				SyncConst.SAUser.TableName,
				SyncConst.DelFlagField,
				SyncConst.SAUser.SAUserDisabled );

			return new PrepQuery( sql, paramList );
		}
		
		
		private static PrepQuery GetAllActiveUsersQuery( int[] sareaList )
		{
			if ( sareaList == null || sareaList.Length == 0  ) return GetAllActiveUsersQuery();

			string sareaListString = "";
			foreach ( int sareaID in sareaList ) 
			{
				// A zero id anywhere in the list returns the unfiltered query at once, whatever
				// other ids are present.
				if ( sareaID == 0 ) return GetAllActiveUsersQuery();
				if ( sareaListString.Length > 0 ) sareaListString += ",";
				// Builds a comma-separated list: for example, {3, 7} gives 3,7. The values are
				// ints, so the text holds only digits, minus signs and commas.
				sareaListString += sareaID.ToString();
			}
			if ( sareaListString.Length == 0 ) return GetAllActiveUsersQuery();

			QueryParamCollection paramList = new QueryParamCollection();
			
			string sql = "";
			// The first branch keeps enabled, non-deleted users whose area-control column is 1 and
			// that have a non-deleted link row to an area in the list. The second branch adds
			// every enabled, non-deleted user whose area-control column is 0. UNION merges the two
			// and drops duplicate rows, so a user linked to two listed areas appears once.
			sql = string.Format(
				"select {1}.* from {1},{2},{3} where {1}.{4}=0 and {5}=0 and {1}.{6}={2}.{7} and {2}.{4}=0 and {3}.{8}={2}.{9} and {3}.{8} in ({11}) and {10}=1 union " + 
				" select * from {1} where {4}=0 and {5}=0 and {10}=0",
				QueryParam.ParamsPref,
				SyncConst.SAUser.TableName,
				SyncConst.SareaSAUser.TableName,
				SyncConst.SArea.TableName,
				SyncConst.DelFlagField,
				SyncConst.SAUser.SAUserDisabled,
				SyncConst.SAUser.SAUserID,
				SyncConst.SareaSAUser.SAUserID,
				SyncConst.SArea.SAreaID,
				SyncConst.SareaSAUser.SareaID,
				SyncConst.SAUser.UserSAreaControl,
				sareaListString);
			
			return new PrepQuery( sql, paramList );
		
		}
	}
}
