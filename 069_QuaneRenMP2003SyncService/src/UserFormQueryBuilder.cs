/*
 * Builds parameterised SQL statements, each wrapped in a PrepQuery, for copying client form
 * results from the local tables into the SAM tables. Every method formats the SQL text with
 * placeholder {0} set to the parameter prefix and the higher placeholders set to table and column
 * names. Each bound value is written as the prefix followed by its column name. For every such
 * value, the method adds a QueryParam named after that column, so each placeholder has a matching
 * parameter. Callers select pending local headers and their items, check whether a row already
 * exists in SAM, and insert the missing rows. The methods hold no state and can be called in any
 * order.
 */
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SyncService
{
	internal class UserFormQueryBuilder
	{
		public static PrepQuery SelectLocalFormQuery() 
		{
			QueryParamCollection oParam = new QueryParamCollection();
			// Selects local headers whose update number is 0 and whose target system equals the
			// bound value, ordered by fill time. With prefix P this reads "select * from T where
			// U=0 and S=PS order by F".
			string sql = string.Format(
				"select * from {1} "+
				"where {2}=0 and {3}={0}{3} "+
				"order by {4}",
				QueryParam.ParamsPref, 
				SyncConst.LocalClntFormResult.TableName,
				SyncConst.UpdateNumField,
				SyncConst.LocalClntFormResult.TargetSystem,
				SyncConst.LocalClntFormResult.FillTime
				);

			// The only parameter here is the target system; the update number 0 is written into
			// the SQL text.
			oParam.Add(new QueryParam(
				SyncConst.LocalClntFormResult.TableName,
				SyncConst.LocalClntFormResult.TargetSystem,
				SyncConst.LocalClntFormResult.TargetSystem));

			return new PrepQuery(sql, oParam);
		}
		
		public static PrepQuery SelectLocalFormItemsByIDQuery() 
		{
			QueryParamCollection oParam = new QueryParamCollection();
			// Fetches the items of one form, identified by the three-part key of area, system and
			// form result id. All three values must be bound.
			string sql = string.Format(
				"select * from {1} "+
				"where {2}={0}{2} and {3}={0}{3} and {4}={0}{4}",
				QueryParam.ParamsPref, 
				SyncConst.LocalClntFormResultItems.TableName,
				SyncConst.LocalClntFormResultItems.SAreaID,
				SyncConst.LocalClntFormResultItems.SystemID,
				SyncConst.LocalClntFormResultItems.ClntFormResultID
				);

			oParam.Add(new QueryParam(
				SyncConst.LocalClntFormResultItems.TableName,
				SyncConst.LocalClntFormResultItems.SAreaID,
				SyncConst.LocalClntFormResultItems.SAreaID));
			oParam.Add(new QueryParam(
				SyncConst.LocalClntFormResultItems.TableName,
				SyncConst.LocalClntFormResultItems.SystemID,
				SyncConst.LocalClntFormResultItems.SystemID));
			oParam.Add(new QueryParam(
				SyncConst.LocalClntFormResultItems.TableName,
				SyncConst.LocalClntFormResultItems.ClntFormResultID,
				SyncConst.LocalClntFormResultItems.ClntFormResultID));

			return new PrepQuery(sql, oParam);
		}
		
		public static PrepQuery SelectNotParsedLocalFormItemsQuery() 
		{
			QueryParamCollection oParam = new QueryParamCollection();
			// Joins headers to items on the same three-part key and returns only the item columns.
			// It keeps items whose update number is 0 whose header's update number is 1, so only
			// items of already processed headers are returned.
			string sql = string.Format(
				"select {2}.* from {1},{2} "+
				"where {2}.{9}=0 and {1}.{9}=1 "+
				" and {10}={0}{10} "+
				"and {1}.{3}={2}.{4} "+
				"and {1}.{5}={2}.{6} "+
				"and {1}.{7}={2}.{8}",
				QueryParam.ParamsPref, 
				SyncConst.LocalClntFormResult.TableName,
				SyncConst.LocalClntFormResultItems.TableName,
				SyncConst.LocalClntFormResult.SAreaID,
				SyncConst.LocalClntFormResultItems.SAreaID,
				SyncConst.LocalClntFormResult.SystemID,
				SyncConst.LocalClntFormResultItems.SystemID,
				SyncConst.LocalClntFormResult.ClntFormResultID,
				SyncConst.LocalClntFormResultItems.ClntFormResultID,
				SyncConst.UpdateNumField,
				SyncConst.LocalClntFormResult.TargetSystem
				);
			// As in SelectLocalFormQuery, the target system is the only bound value.
			oParam.Add(new QueryParam(
				SyncConst.LocalClntFormResult.TableName,
				SyncConst.LocalClntFormResult.TargetSystem,
				SyncConst.LocalClntFormResult.TargetSystem));

			return new PrepQuery(sql, oParam);
		}
		
		public static PrepQuery IsSAMFormExistsQuery() 
		{
			QueryParamCollection oParam = new QueryParamCollection();
			// Returns one row containing 1 for each match; an empty result means the SAM header
			// with this key does not exist yet.
			string sql = string.Format(
				"select 1 from {1} "+
				"where {2}={0}{2} and {3}={0}{3} and {4}={0}{4}",
				QueryParam.ParamsPref, 
				SyncConst.SAMClntFormResult.TableName,
				SyncConst.SAMClntFormResult.SAreaID,
				SyncConst.SAMClntFormResult.SystemID,
				SyncConst.SAMClntFormResult.ClntFormResultID
				);

			oParam.Add(new QueryParam(
				SyncConst.SAMClntFormResult.TableName,
				SyncConst.SAMClntFormResult.SAreaID,
				SyncConst.SAMClntFormResult.SAreaID));
			oParam.Add(new QueryParam(
				SyncConst.SAMClntFormResult.TableName,
				SyncConst.SAMClntFormResult.SystemID,
				SyncConst.SAMClntFormResult.SystemID));
			oParam.Add(new QueryParam(
				SyncConst.SAMClntFormResult.TableName,
				SyncConst.SAMClntFormResult.ClntFormResultID,
				SyncConst.SAMClntFormResult.ClntFormResultID));

			return new PrepQuery(sql, oParam);
		}
		
		public static PrepQuery IsSAMFormItemExistsQuery() 
		{
			QueryParamCollection oParam = new QueryParamCollection();
			// The same existence check for a single item, which adds the item id as a fourth key
			// column.
			string sql = string.Format(
				"select 1 from {1} "+
				"where {2}={0}{2} and {3}={0}{3} and {4}={0}{4} and {5}={0}{5}",
				QueryParam.ParamsPref, 
				SyncConst.SAMClntFormResultItems.TableName,
				SyncConst.SAMClntFormResultItems.SAreaID,
				SyncConst.SAMClntFormResultItems.SystemID,
				SyncConst.SAMClntFormResultItems.ClntFormResultID,
				SyncConst.SAMClntFormResultItems.ClntFormItemID
				);

			oParam.Add(new QueryParam(
				SyncConst.SAMClntFormResultItems.TableName,
				SyncConst.SAMClntFormResultItems.SAreaID,
				SyncConst.SAMClntFormResultItems.SAreaID));
			oParam.Add(new QueryParam(
				SyncConst.SAMClntFormResultItems.TableName,
				SyncConst.SAMClntFormResultItems.SystemID,
				SyncConst.SAMClntFormResultItems.SystemID));
			oParam.Add(new QueryParam(
				SyncConst.SAMClntFormResultItems.TableName,
				SyncConst.SAMClntFormResultItems.ClntFormResultID,
				SyncConst.SAMClntFormResultItems.ClntFormResultID));
			oParam.Add(new QueryParam(
				SyncConst.SAMClntFormResultItems.TableName,
				SyncConst.SAMClntFormResultItems.ClntFormItemID,
				SyncConst.SAMClntFormResultItems.ClntFormItemID));

			return new PrepQuery(sql, oParam);
		}

		public static PrepQuery CreateSAMFormQuery() 
		{
			QueryParamCollection oParam = new QueryParamCollection();
			// Inserts one SAM header with nine columns. The caller supplies the delete flag and
			// update number as well as the data fields.
			string sql = string.Format(
				"insert into {1} "+
				"({2},{3},{4},{5},{6},{7},{8},{9},{10}) "+
				"values({0}{2},{0}{3},{0}{4},{0}{5},{0}{6},{0}{7},{0}{8},{0}{9},{0}{10})",
				QueryParam.ParamsPref, 
				SyncConst.SAMClntFormResult.TableName,
				SyncConst.SAMClntFormResult.SAreaID,
				SyncConst.SAMClntFormResult.SystemID,
				SyncConst.SAMClntFormResult.ClntFormResultID,
				SyncConst.SAMClntFormResult.ClntID,
				SyncConst.SAMClntFormResult.ClntFormID,
				SyncConst.SAMClntFormResult.ItemsCount,
				SyncConst.SAMClntFormResult.FillTime,
				SyncConst.DelFlagField,
				SyncConst.UpdateNumField
				);

			oParam.Add(new QueryParam(
				SyncConst.SAMClntFormResult.TableName,
				SyncConst.SAMClntFormResult.SAreaID,
				SyncConst.SAMClntFormResult.SAreaID));
			oParam.Add(new QueryParam(
				SyncConst.SAMClntFormResult.TableName,
				SyncConst.SAMClntFormResult.SystemID,
				SyncConst.SAMClntFormResult.SystemID));
			oParam.Add(new QueryParam(
				SyncConst.SAMClntFormResult.TableName,
				SyncConst.SAMClntFormResult.ClntFormResultID,
				SyncConst.SAMClntFormResult.ClntFormResultID));
			oParam.Add(new QueryParam(
				SyncConst.SAMClntFormResult.TableName,
				SyncConst.SAMClntFormResult.ClntFormID,
				SyncConst.SAMClntFormResult.ClntFormID));
			oParam.Add(new QueryParam(
				SyncConst.SAMClntFormResult.TableName,
				SyncConst.SAMClntFormResult.ItemsCount,
				SyncConst.SAMClntFormResult.ItemsCount));
			oParam.Add(new QueryParam(
				SyncConst.SAMClntFormResult.TableName,
				SyncConst.SAMClntFormResult.FillTime,
				SyncConst.SAMClntFormResult.FillTime));
			// ClntID is added after FillTime, not in its column-list position; each placeholder
			// still has a parameter of the same name.
			oParam.Add(new QueryParam(
				SyncConst.SAMClntFormResult.TableName,
				SyncConst.SAMClntFormResult.ClntID,
				SyncConst.SAMClntFormResult.ClntID));
			oParam.Add(new QueryParam(
				SyncConst.SAMClntFormResult.TableName,
				SyncConst.DelFlagField,
				SyncConst.DelFlagField));
			oParam.Add(new QueryParam(
				SyncConst.SAMClntFormResult.TableName,
				SyncConst.UpdateNumField,
				SyncConst.UpdateNumField));

			return new PrepQuery(sql, oParam);
		}
		
		public static PrepQuery CreateSAMFormItemQuery() 
		{
			QueryParamCollection oParam = new QueryParamCollection();
			// Inserts one SAM item with seven columns: the four key columns, the item value, the
			// delete flag and the update number.
			string sql = string.Format(
				"insert into {1} "+
				"({2},{3},{4},{5},{6},{7},{8}) "+
				"values({0}{2},{0}{3},{0}{4},{0}{5},{0}{6},{0}{7},{0}{8})",
				QueryParam.ParamsPref, 
				SyncConst.SAMClntFormResultItems.TableName,
				SyncConst.SAMClntFormResultItems.SAreaID,
				SyncConst.SAMClntFormResultItems.SystemID,
				SyncConst.SAMClntFormResultItems.ClntFormResultID,
				SyncConst.SAMClntFormResultItems.ClntFormItemID,
				SyncConst.SAMClntFormResultItems.ClntFormItemVal,
				SyncConst.DelFlagField,
				SyncConst.UpdateNumField
				);

			// Parameters are added in the same order as the column list, one per placeholder.
			oParam.Add(new QueryParam(
				SyncConst.SAMClntFormResultItems.TableName,
				SyncConst.SAMClntFormResultItems.SAreaID,
				SyncConst.SAMClntFormResultItems.SAreaID));
			oParam.Add(new QueryParam(
				SyncConst.SAMClntFormResultItems.TableName,
				SyncConst.SAMClntFormResultItems.SystemID,
				SyncConst.SAMClntFormResultItems.SystemID));
			oParam.Add(new QueryParam(
				SyncConst.SAMClntFormResultItems.TableName,
				SyncConst.SAMClntFormResultItems.ClntFormResultID,
				SyncConst.SAMClntFormResultItems.ClntFormResultID));
			oParam.Add(new QueryParam(
				SyncConst.SAMClntFormResultItems.TableName,
				SyncConst.SAMClntFormResultItems.ClntFormItemID,
				SyncConst.SAMClntFormResultItems.ClntFormItemID));
			oParam.Add(new QueryParam(
				SyncConst.SAMClntFormResultItems.TableName,
				SyncConst.SAMClntFormResultItems.ClntFormItemVal,
				SyncConst.SAMClntFormResultItems.ClntFormItemVal));
			oParam.Add(new QueryParam(
				SyncConst.SAMClntFormResultItems.TableName,
				SyncConst.DelFlagField,
				SyncConst.DelFlagField));
			oParam.Add(new QueryParam(
				SyncConst.SAMClntFormResultItems.TableName,
				SyncConst.UpdateNumField,
				SyncConst.UpdateNumField));

			return new PrepQuery(sql, oParam);
		}
	}
}
