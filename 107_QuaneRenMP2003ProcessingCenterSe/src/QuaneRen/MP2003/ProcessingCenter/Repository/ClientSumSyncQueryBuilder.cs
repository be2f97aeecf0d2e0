/*
 * Builds the parameterised SQL used to keep client balance rows in PCClntSum in sync. Each row is
 * keyed by ClntID, CurrencyID and LoyaltyClubID. The insert and update queries write values and
 * reset UpdateNum to 0, and the mark query sets it to 1 only if the row still holds the values
 * that were read. Every method formats the SQL from column-name constants and returns a PrepQuery
 * pairing that text with one QueryParam per placeholder. Callers supply the values at execution.
 */
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.ProcessingCenter.Service {
	internal class ClientSumSyncQueryBuilder {
		/// <summary>
		/// образца:
		///     select 1 from PCClntSum where ClntID=@ClntID and CurrencyID=@CurrencyID and
		///             LoyaltyClubID=@LoyaltyClubID
		/// </summary>
		public static PrepQuery IsPCClientSumExistsQuery() {
			// In the format string, {0} is QueryParam.ParamsPref, so "{2}={0}{2}" with ClntID as
			// {2} and a prefix of @ yields ClntID=@ClntID. Each named placeholder in the text has
			// a QueryParam below with that same column name.
			QueryParamCollection queryParams = new QueryParamCollection();
			// There is no DelFlag filter, so a row marked deleted still counts as existing. The
			// query returns one 1 per matching row, and an empty result means no row for that key.
			string queryString = string.Format(
				"select 1 from {1} where {2}={0}{2} and {3}={0}{3} and {4}={0}{4}",
				QueryParam.ParamsPref,
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.ClntID,
				SyncConst.PCClntSum.CurrencyID,
				SyncConst.PCClntSum.LoyaltyClubID
				);
			queryParams.Add(new QueryParam(
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.ClntID,
				SyncConst.PCClntSum.ClntID));
			queryParams.Add(new QueryParam(
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.CurrencyID,
				SyncConst.PCClntSum.CurrencyID));
			queryParams.Add(new QueryParam(
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.LoyaltyClubID,
				SyncConst.PCClntSum.LoyaltyClubID));
			PrepQuery ret = new PrepQuery(queryString, queryParams);
			return ret;
		}

		/// <summary>
		/// образца:
		///	insert into PCClntSum(ClntID,CurrencyID,LoyaltyClubID,Sum,ClntBonus,UpdateTime,DelFlag,UpdateNum) 
		/// values(@ClntID,@CurrencyID,@LoyaltyClubID,@Sum,@ClntBonus,@UpdateTime,@DelFlag,@UpdateNum)
		/// </summary>
		public static PrepQuery CreatePCClientSumQuery() {
			QueryParamCollection queryParams = new QueryParamCollection();
			// All eight columns, including DelFlag and UpdateNum, are bound to parameters rather
			// than literals, so the caller decides the initial sync state of the new row.
			string queryString = string.Format(
				"insert into {1}({2},{3},{4},{5},{6},{7},{8},{9}) values({0}{2},{0}{3},{0}{4},{0}{5},{0}{6},{0}{7},{0}{8},{0}{9})",
				QueryParam.ParamsPref,
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.ClntID,
				SyncConst.PCClntSum.CurrencyID,
				SyncConst.PCClntSum.LoyaltyClubID,
				SyncConst.PCClntSum.Sum,
				SyncConst.PCClntSum.ClntBonus,
				SyncConst.PCClntSum.UpdateTime,
				SyncConst.DelFlagField,
				SyncConst.UpdateNumField
				);
			// The parameters are added in the same order as the column list; each one is named
			// after its column.
			queryParams.Add(new QueryParam(
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.ClntID,
				SyncConst.PCClntSum.ClntID));
			queryParams.Add(new QueryParam(
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.CurrencyID,
				SyncConst.PCClntSum.CurrencyID));
			queryParams.Add(new QueryParam(
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.LoyaltyClubID,
				SyncConst.PCClntSum.LoyaltyClubID));
			queryParams.Add(new QueryParam(
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.Sum,
				SyncConst.PCClntSum.Sum));
			queryParams.Add(new QueryParam(
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.ClntBonus,
				SyncConst.PCClntSum.ClntBonus));
			queryParams.Add(new QueryParam(
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.UpdateTime,
				SyncConst.PCClntSum.UpdateTime));
			queryParams.Add(new QueryParam(
				SyncConst.PCClntSum.TableName,
				SyncConst.DelFlagField,
				SyncConst.DelFlagField));
			queryParams.Add(new QueryParam(
				SyncConst.PCClntSum.TableName,
				SyncConst.UpdateNumField,
				SyncConst.UpdateNumField));
			PrepQuery ret = new PrepQuery(queryString, queryParams);
			return ret;
		}
		/// <summary>
		/// обновление баланса клиента образца:
		///	update PCClntSum set Sum=@Sum,UpdateNum=0,UpdateTime=@UpdateTime 
		/// where ClntID=@ClntID and CurrencyID=@CurrencyID and LoyaltyClubID=@LoyaltyClubID
		/// </summary>
		public static PrepQuery UpdatePCClientSumQuery() {
			QueryParamCollection queryParams = new QueryParamCollection();
			// Index {3} is UpdateNumField, written as the literal 0, and {7} is UpdateTime. Each
			// change to Sum therefore clears the synced mark and stamps a new time, while
			// ClntBonus and DelFlag are left untouched.
			string queryString = string.Format(
				"update {1} set {2}={0}{2},{3}=0,{7}={0}{7} where {4}={0}{4} and {5}={0}{5} and {6}={0}{6}",
				QueryParam.ParamsPref,
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.Sum,
				SyncConst.UpdateNumField,
				SyncConst.PCClntSum.ClntID,
				SyncConst.PCClntSum.CurrencyID,
				SyncConst.PCClntSum.LoyaltyClubID,
				SyncConst.PCClntSum.UpdateTime
				);
			// The parameters are added with the key columns first, then UpdateTime and Sum, which
			// is not the order they appear in the text. Any new placeholder needs a QueryParam
			// with the matching name.
			queryParams.Add(new QueryParam(
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.ClntID,
				SyncConst.PCClntSum.ClntID));
			queryParams.Add(new QueryParam(
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.CurrencyID,
				SyncConst.PCClntSum.CurrencyID));
			queryParams.Add(new QueryParam(
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.LoyaltyClubID,
				SyncConst.PCClntSum.LoyaltyClubID));
			queryParams.Add(new QueryParam(
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.UpdateTime,
				SyncConst.PCClntSum.UpdateTime));
			queryParams.Add(new QueryParam(
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.Sum,
				SyncConst.PCClntSum.Sum));
			PrepQuery ret = new PrepQuery(queryString, queryParams);
			return ret;
		}
		/// <summary>
		/// обновление баланса клиента образца:
		///	update PCClntSum set ClntBonus=@ClntBonus,UpdateNum=0,UpdateTime=@UpdateTime 
		/// where ClntID=@ClntID and CurrencyID=@CurrencyID and LoyaltyClubID=@LoyaltyClubID
		/// </summary>
		public static PrepQuery UpdatePCClientBonusQuery() {
			QueryParamCollection queryParams = new QueryParamCollection();
			// This has the same shape as UpdatePCClientSumQuery, but {2} is ClntBonus, so only the
			// bonus and UpdateTime change and Sum keeps its value; UpdateNum is again reset to 0.
			string queryString = string.Format(
				"update {1} set {2}={0}{2}, {3}=0,{7}={0}{7} where {4}={0}{4} and {5}={0}{5} and {6}={0}{6}",
				QueryParam.ParamsPref,
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.ClntBonus,
				SyncConst.UpdateNumField,
				SyncConst.PCClntSum.ClntID,
				SyncConst.PCClntSum.CurrencyID,
				SyncConst.PCClntSum.LoyaltyClubID,
				SyncConst.PCClntSum.UpdateTime
				);
			queryParams.Add(new QueryParam(
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.ClntID,
				SyncConst.PCClntSum.ClntID));
			queryParams.Add(new QueryParam(
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.CurrencyID,
				SyncConst.PCClntSum.CurrencyID));
			queryParams.Add(new QueryParam(
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.LoyaltyClubID,
				SyncConst.PCClntSum.LoyaltyClubID));
			queryParams.Add(new QueryParam(
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.UpdateTime,
				SyncConst.PCClntSum.UpdateTime));
			queryParams.Add(new QueryParam(
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.ClntBonus,
				SyncConst.PCClntSum.ClntBonus));
			PrepQuery ret = new PrepQuery(queryString, queryParams);
			return ret;
		}
		/// <summary>
		/// Создает запрос на пометку записи о балансе клиента как синхронизированной
		/// </summary>
		/// <example>update PCClntSum set UpdateNum=1 where ClntID=@ClntID and CurrencyID=@CurrencyID and
		///          LoyaltyClubID=@LoyaltyClubID and Sum=@Sum and UpdateTime=@UpdateTime and ClntBonus=@ClntBonus
		///          and DelFlag=@DelFlag
		/// </example>
		public static PrepQuery MarkPCClntSumAsReadQuery() {
			QueryParamCollection queryParams = new QueryParamCollection();
			// The row is marked synced only if Sum, UpdateTime, ClntBonus and DelFlag still equal
			// the values that were read. For example, if Sum was read as 100 and an update then
			// wrote 120 and reset UpdateNum to 0, the condition @Sum=100 matches no row and the
			// newer value stays unmarked.
			string queryString = string.Format(
				"update {1} set {2}=1 where {3}={0}{3} and {4}={0}{4} and {5}={0}{5} and {6}={0}{6} and {7}={0}{7} and {8}={0}{8} and {9}={0}{9}",
				QueryParam.ParamsPref,
				SyncConst.PCClntSum.TableName,
				SyncConst.UpdateNumField,
				SyncConst.PCClntSum.ClntID,
				SyncConst.PCClntSum.CurrencyID,
				SyncConst.PCClntSum.LoyaltyClubID,
				SyncConst.PCClntSum.Sum,
				SyncConst.PCClntSum.UpdateTime,
				SyncConst.PCClntSum.ClntBonus,
				SyncConst.DelFlagField
				);
			queryParams.Add(new QueryParam(
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.ClntID,
				SyncConst.PCClntSum.ClntID));
			queryParams.Add(new QueryParam(
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.CurrencyID,
				SyncConst.PCClntSum.CurrencyID));
			queryParams.Add(new QueryParam(
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.LoyaltyClubID,
				SyncConst.PCClntSum.LoyaltyClubID));
			queryParams.Add(new QueryParam(
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.Sum,
				SyncConst.PCClntSum.Sum));
			queryParams.Add(new QueryParam(
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.UpdateTime,
				SyncConst.PCClntSum.UpdateTime));
			queryParams.Add(new QueryParam(
				SyncConst.PCClntSum.TableName,
				SyncConst.PCClntSum.ClntBonus,
				SyncConst.PCClntSum.ClntBonus));
			// DelFlag is bound to a parameter here, unlike the literal 0 in the other builders, so
			// a row already flagged as deleted can still be marked as read.
			queryParams.Add(new QueryParam(
				SyncConst.PCClntSum.TableName,
				SyncConst.DelFlagField,
				SyncConst.DelFlagField));
			PrepQuery ret = new PrepQuery(queryString, queryParams);
			return ret;
		}
	}
}
