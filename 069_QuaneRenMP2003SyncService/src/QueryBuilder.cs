/*
 * Builds parameterized SQL (PrepQuery) for the sync service: reading and bumping a per-directory
 * update counter in the DataSyncDirs table, marking rows as read by setting the update-number
 * field to 1, and selecting rows whose update-number field is still 0. Each placeholder is
 * QueryParam.ParamsPref followed by the column name, and each parameter is added under that same
 * column name, so callers set values by column name, as RequestProcessor does with SetValue and
 * the parameter indexer.
 */
using System.Data;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SyncService
{
	internal class QueryBuilder
	{
		/// <summary>
		/// Increments the counter inside SQL instead of writing a computed value; callers read it
		/// back with SelectUpdateNumQuery to check that the result is the number they expected.
		/// </summary>
		public static PrepQuery ReserveUpdateNumQuery()
		{
			QueryParamCollection parameters = new QueryParamCollection();
			string queryString = string.Format("update {1} set {2}={2}+1 where {3}={0}{3}", QueryParam.ParamsPref,
				SyncConst.DataSyncDirs.TableName, SyncConst.DataSyncDirs.UpdateNum, SyncConst.DataSyncDirs.DirName
				);
			parameters.Add(new QueryParam(SyncConst.DataSyncDirs.TableName, SyncConst.DataSyncDirs.DirName, SyncConst.DataSyncDirs.DirName));
			return new PrepQuery(queryString, parameters);
		}

		/// <summary>
		/// Returns the single counter value for the directory given in the DirName parameter, which
		/// the caller must set before executing.
		/// </summary>
		public static PrepQuery SelectUpdateNumQuery()
		{
			QueryParamCollection parameters = new QueryParamCollection();
			string queryString = string.Format("select {2} from {1} where {3}={0}{3}", QueryParam.ParamsPref,
				SyncConst.DataSyncDirs.TableName, SyncConst.DataSyncDirs.UpdateNum, SyncConst.DataSyncDirs.DirName
				);
			parameters.Add(new QueryParam(SyncConst.DataSyncDirs.TableName, SyncConst.DataSyncDirs.DirName, SyncConst.DataSyncDirs.DirName));
			return new PrepQuery(queryString, parameters);
		}

		/// <summary>
		/// The WHERE clause is built only from dirSchema's primary key columns, and the table name
		/// comes from dirSchema.TableName. For a key (A, B) with prefix P the text becomes "update
		/// T set U=1 where A=PA and B=PB", with " and " placed only between columns. An empty key
		/// throws, since the statement would otherwise end in "where ".
		/// </summary>
		public static PrepQuery MarkAsReadQuery(DataTable dirSchema)
		{
			if (dirSchema.PrimaryKey.Length == 0)
			{
				throw new MPException(string.Format(CultureStrings.PrimaryKeysListIsEmpty, dirSchema.TableName));
			}

			QueryParamCollection parameters = new QueryParamCollection();
			string queryString = string.Format("update {0} set {1}=1 where ", dirSchema.TableName, SyncConst.UpdateNumField);
			for (int i = 0; i < dirSchema.PrimaryKey.Length; i++)
			{
				DataColumn column = dirSchema.PrimaryKey[i];
				queryString += string.Format("{1}={0}{1}", QueryParam.ParamsPref, column.ColumnName);
				parameters.Add(new QueryParam(dirSchema.TableName, column.ColumnName, column.ColumnName));
				if (i < dirSchema.PrimaryKey.Length - 1)
				{
					queryString += " and ";
				}
			}
			return new PrepQuery(queryString, parameters);
		}

		/// <summary>
		/// Matches on all seven listed columns, value columns included, so a row whose stored
		/// values differ from the bound values is not marked.
		/// </summary>
		public static PrepQuery MarkPCClntSumAsReadQuery()
		{
			QueryParamCollection parameters = new QueryParamCollection();
			string queryString = string.Format(
				"update {1} set {2}=1 where {3}={0}{3} and {4}={0}{4} and {5}={0}{5} and {6}={0}{6} and {7}={0}{7} and {8}={0}{8} and {9}={0}{9}",
				QueryParam.ParamsPref,
				SyncConst.PCClntSum.TableName, SyncConst.UpdateNumField,
				SyncConst.PCClntSum.ClntID, SyncConst.PCClntSum.CurrencyID, 
				SyncConst.PCClntSum.LoyaltyClubID, SyncConst.PCClntSum.Sum,
				SyncConst.PCClntSum.UpdateTime, SyncConst.PCClntSum.ClntBonus,SyncConst.DelFlagField
				);
			parameters.Add(new QueryParam(SyncConst.PCClntSum.TableName, SyncConst.PCClntSum.ClntID, SyncConst.PCClntSum.ClntID));
			parameters.Add(new QueryParam(SyncConst.PCClntSum.TableName, SyncConst.PCClntSum.CurrencyID, SyncConst.PCClntSum.CurrencyID));
			parameters.Add(new QueryParam(SyncConst.PCClntSum.TableName, SyncConst.PCClntSum.LoyaltyClubID, SyncConst.PCClntSum.LoyaltyClubID));
			parameters.Add(new QueryParam(SyncConst.PCClntSum.TableName, SyncConst.PCClntSum.Sum, SyncConst.PCClntSum.Sum));
			parameters.Add(new QueryParam(SyncConst.PCClntSum.TableName, SyncConst.PCClntSum.UpdateTime, SyncConst.PCClntSum.UpdateTime));
			parameters.Add(new QueryParam(SyncConst.PCClntSum.TableName, SyncConst.PCClntSum.ClntBonus, SyncConst.PCClntSum.ClntBonus));
			parameters.Add(new QueryParam(SyncConst.PCClntSum.TableName, SyncConst.DelFlagField, SyncConst.DelFlagField));
			return new PrepQuery(queryString, parameters);
		}

		/// <summary>
		/// Selects unread rows (update field 0) whose TransTime is strictly earlier than the bound
		/// value, ordered by TransType.
		/// </summary>
		public static PrepQuery SelectBonusQuery()
		{
			QueryParamCollection parameters = new QueryParamCollection();
			string queryString = string.Format("select * from {1} where {2}=0 and {3}<{0}{3} order by {4}", QueryParam.ParamsPref,
				SyncConst.SalesBonus.TableName, SyncConst.UpdateNumField, SyncConst.SalesBonus.TransTime, SyncConst.SalesBonus.TransType);
			parameters.Add(new QueryParam(SyncConst.SalesBonus.TableName, SyncConst.SalesBonus.TransTime, SyncConst.SalesBonus.TransTime));
			return new PrepQuery(queryString, parameters);
		}

		/// <summary>
		/// Takes no parameters; an empty collection is passed to PrepQuery.
		/// </summary>
		public static PrepQuery SelectPCClntSumQuery()
		{
			QueryParamCollection parameters = new QueryParamCollection();
			string queryString = string.Format(
				"select * from {0} where {1}=0", SyncConst.PCClntSum.TableName, SyncConst.UpdateNumField);
			PrepQuery selectCommand = new PrepQuery(queryString, parameters);
			return selectCommand;
		}
	}
}
