/*
 * Builds parameterized SQL for the import transaction log and for back-account transfer records,
 * returning each statement as a PrepQuery that pairs the SQL text with a QueryParamCollection.
 * Every placeholder is QueryParam.ParamsPref followed by a name. Each QueryParam added uses that
 * same name as its third argument, so the SQL and the collection must be changed together. All
 * methods are static and build a new collection on each call. The log and back-account queries are
 * linked by comparing TransLogID with BackAccountTransID.
 */
using System;
using System.Runtime.Remoting;
using System.Windows.Forms;

using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

using static QuaneRen.MP2003.Globals.SyncConst;


namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	#region DocSyncQueryBuilder

	internal class DocSyncQueryBuilder
	{
		#region ImportTransLog

		public static PrepQuery GetImportTransLogByIDQuery()
		{
			QueryParamCollection queryParams = new QueryParamCollection();
			// Format slot 0 is the parameter prefix and slot 2 the key column, so for a key column
			// named X the where clause reads X=<prefix>X.
			string query = string.Format(
				"select * from {1} where {2}={0}{2}",
				QueryParam.ParamsPref, 
				ImportTransLog.TableName, 
				ImportTransLog.TransLogID);
			queryParams.Add(new QueryParam(ImportTransLog.TableName, ImportTransLog.TransLogID, ImportTransLog.TransLogID));
			
			return new PrepQuery(query, queryParams);
		}


		public static PrepQuery IsImportTransExistsQuery()
		{
			QueryParamCollection queryParams = new QueryParamCollection();
			// Selects the constant 1 instead of columns, so the result only shows whether a row
			// with this TransLogID exists.
			string query = string.Format(
				"select 1 from {1} where {2}={0}{2}",
				QueryParam.ParamsPref, 
				ImportTransLog.TableName, 
				ImportTransLog.TransLogID);
			queryParams.Add(new QueryParam(ImportTransLog.TableName, ImportTransLog.TransLogID, ImportTransLog.TransLogID));
			
			return new PrepQuery(query, queryParams);
		}


		public static PrepQuery CreateImportTransLogQuery()
		{
			QueryParamCollection queryParams = new QueryParamCollection();
			// Slots 2 to 5 are reused both as column names and as placeholder suffixes, which
			// keeps the column list and the values list in step.
			string query = string.Format(
				"insert into {1} ({2},{3},{4},{5}) values({0}{2},{0}{3},{0}{4},{0}{5})",
				QueryParam.ParamsPref, 
				ImportTransLog.TableName, 
				ImportTransLog.TransLogID, ImportTransLog.ErrorCode, ImportTransLog.Message, ImportTransLog.TimeParsed);
			queryParams.Add(new QueryParam(ImportTransLog.TableName, ImportTransLog.TransLogID, ImportTransLog.TransLogID));
			queryParams.Add(new QueryParam(ImportTransLog.TableName, ImportTransLog.ErrorCode, ImportTransLog.ErrorCode));
			queryParams.Add(new QueryParam(ImportTransLog.TableName, ImportTransLog.Message, ImportTransLog.Message));
			queryParams.Add(new QueryParam(ImportTransLog.TableName, ImportTransLog.TimeParsed, ImportTransLog.TimeParsed));
			
			return new PrepQuery(query, queryParams);
		}


		public static PrepQuery UpdateImportTransLogQuery()
		{
			QueryParamCollection queryParams = new QueryParamCollection();
			// TransLogID appears only in the where clause, so the key is never changed; only
			// ErrorCode, Message and TimeParsed are overwritten.
			string query = string.Format(
				"update {1} set {3}={0}{3}, {4}={0}{4}, {5}={0}{5} where {2}={0}{2}",
				QueryParam.ParamsPref, 
				ImportTransLog.TableName, 
				ImportTransLog.TransLogID, ImportTransLog.ErrorCode, ImportTransLog.Message, ImportTransLog.TimeParsed);
			queryParams.Add(new QueryParam(ImportTransLog.TableName, ImportTransLog.TransLogID, ImportTransLog.TransLogID));
			queryParams.Add(new QueryParam(ImportTransLog.TableName, ImportTransLog.ErrorCode, ImportTransLog.ErrorCode));
			queryParams.Add(new QueryParam(ImportTransLog.TableName, ImportTransLog.Message, ImportTransLog.Message));
			queryParams.Add(new QueryParam(ImportTransLog.TableName, ImportTransLog.TimeParsed, ImportTransLog.TimeParsed));
			
			return new PrepQuery(query, queryParams);
		}

		#endregion

		#region Other (BackAccount Exports)

		public static PrepQuery DeleteBackAccountTransByIDQuery()
		{
			QueryParamCollection queryParams = new QueryParamCollection();
			// Removes a single back-account record by its BackAccountTransID.
			string query = string.Format(
				"delete from {1} where {2}={0}{2}",
				QueryParam.ParamsPref, 
				BackAccountTrans.TableName, 
				BackAccountTrans.BackAccountTransID);
			queryParams.Add(new QueryParam(BackAccountTrans.TableName, BackAccountTrans.BackAccountTransID, BackAccountTrans.BackAccountTransID));
			
			return new PrepQuery(query, queryParams);
		}


		/// <summary>
		/// ¬ернуть transfert-записи, которые ещЄ остались в бэкаунте
		/// </summary>
		/// <returns></returns>
		public static PrepQuery GetCheckedBackAccountTransQuery()
		{
			QueryParamCollection queryParams = new QueryParamCollection();

			// Returns back-account rows whose BackAccountTransID has no matching TransLogID in the
			// import log, joined to AccountType through AccountTypeID. A row passes when
			// AccountTypeValue is 1 or 0. When it is 2, TransTime must lie strictly between Type30
			// and Type31, and when it is 3, strictly between Type40 and Type41. The numbers are
			// written into the SQL by Format, and results are sorted by TransType.
			string query = String.Format(
					"select {1}.* from {1}, {6} where {1}.{3} not in (select {4} from {2}) " +
					"and {1}.{8}={6}.{7} and ({6}.{9} in ({10}, {11}) or ({6}.{9}={12} and {1}.{13} > {0}{13}Type30 and {1}.{13} < {0}{13}Type31) or ({6}.{9}={14} and {1}.{13} > {0}{13}Type40 and {1}.{13} < {0}{13}Type41)) order by {1}.{5}",
				QueryParam.ParamsPref, 
				BackAccountTrans.TableName, ImportTransLog.TableName, BackAccountTrans.BackAccountTransID, ImportTransLog.TransLogID, BackAccountTrans.TransType, AccountType.TableName, AccountType.AccountTypeID, BackAccountTrans.AccountTypeID, AccountType.AccountTypeValue, 1, 0, 2, BackAccountTrans.TransTime, 3
				);
			// All four bounds refer to the TransTime column but carry the suffixed names used in
			// the SQL, so each end of a range gets its own value.
			queryParams.Add(new QueryParam(BackAccountTrans.TableName, BackAccountTrans.TransTime, BackAccountTrans.TransTime+"Type30"));
			queryParams.Add(new QueryParam(BackAccountTrans.TableName, BackAccountTrans.TransTime, BackAccountTrans.TransTime+"Type31"));
			queryParams.Add(new QueryParam(BackAccountTrans.TableName, BackAccountTrans.TransTime, BackAccountTrans.TransTime+"Type40"));
			queryParams.Add(new QueryParam(BackAccountTrans.TableName, BackAccountTrans.TransTime, BackAccountTrans.TransTime+"Type41"));
			return new PrepQuery(query, queryParams);
		}
		#endregion
	}
	#endregion
}
