/*
 * Reads one property group and its three kinds of values: the group row itself, and key and value
 * pairs from the number, string and binary property tables. Each value method left-joins a
 * property table to its value table on the value's ID and filters by group ID and a delete flag of
 * 0. It returns only the property key and the value column. Every method opens its own context
 * from ContextManager and disposes it before returning, so the four calls are independent and may
 * run in any order.
 */
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DbExecutors
{
	public class PropertyGrpDbExecutor : DbExecutor
	{
		public PropertyGrpDbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
			: base(contextManager, loadDeletedRecords)
		{
		}

		public DataTable Load(int propertyGrpID)
		{
			// Matches the group row only when its delete flag is 0, so an unknown or deleted ID
			// matches no rows.
			string sqlCmd = string.Format(
				"SELECT * FROM {2} " +
				" WHERE {3} = {0}{3} AND {1} = 0 ",
				QueryParam.ParamsPref,
				DataMapperHelper.DelFlag,
				SyncConst.PropertyGrp.TableName,
				SyncConst.PropertyGrp.PropertyGrpID);

			QueryParamCollection prms = new QueryParamCollection();
			prms.Add(new QueryParam(
				SyncConst.PropertyGrp.TableName, SyncConst.PropertyGrp.PropertyGrpID,
				SyncConst.PropertyGrp.PropertyGrpID, propertyGrpID));

			PrepQuery prep = new PrepQuery(sqlCmd, prms);

			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				return context.ExecSql(prep);
			}
		}

		public DataTable LoadNumbers(int propertyGrpID)
		{
			// Slots are {2} property table, {3} value table, {4} key column, {5} value column, {6}
			// and {7} the join IDs, and {8} the group ID column, so with prefix p the filter reads
			// G = pG. Because the value table's flag test is in the ON clause, a key whose value
			// row is deleted still appears with a null value.
			string sqlCmd = string.Format(
				"SELECT {2}.{4}, {3}.{5} " +
				"FROM {2} LEFT OUTER JOIN {3} " +
				" ON {2}.{6} = {3}.{7} AND {3}.{1} = 0 " +
				" WHERE {2}.{8} = {0}{8} AND {2}.{1} = 0 ",
				QueryParam.ParamsPref,
				DataMapperHelper.DelFlag,
				SyncConst.NumProperty.TableName,
				SyncConst.Numbers.TableName,
				SyncConst.NumProperty.NumPropertyKey,
				SyncConst.Numbers.NumberVal,
				SyncConst.NumProperty.NumberID,
				SyncConst.Numbers.NumberID,
				SyncConst.NumProperty.PropertyGrpID);

			QueryParamCollection prms = new QueryParamCollection();
			prms.Add(new QueryParam(
				SyncConst.NumProperty.TableName, SyncConst.NumProperty.PropertyGrpID,
				SyncConst.NumProperty.PropertyGrpID, propertyGrpID));

			PrepQuery prep = new PrepQuery(sqlCmd, prms);

			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				return context.ExecSql(prep);
			}
		}

		/// <summary>
		/// Same query shape as LoadNumbers, but it joins StrProperty to Strings on the string ID
		/// and returns each key with its string value.
		/// </summary>
		public DataTable LoadStrings(int propertyGrpID)
		{
			string sqlCmd = string.Format(
				"SELECT {2}.{4}, {3}.{5} " +
				"FROM {2} LEFT OUTER JOIN {3} " +
				" ON {2}.{6} = {3}.{7} AND {3}.{1} = 0 " +
				" WHERE {2}.{8} = {0}{8} AND {2}.{1} = 0 ",
				QueryParam.ParamsPref,
				DataMapperHelper.DelFlag,
				SyncConst.StrProperty.TableName,
				SyncConst.Strings.TableName,
				SyncConst.StrProperty.StrPropertyKey,
				SyncConst.Strings.StringVal,
				SyncConst.StrProperty.StringID,
				SyncConst.Strings.StringID,
				SyncConst.StrProperty.PropertyGrpID);

			QueryParamCollection prms = new QueryParamCollection();
			prms.Add(new QueryParam(
				SyncConst.StrProperty.TableName, SyncConst.StrProperty.PropertyGrpID,
				SyncConst.StrProperty.PropertyGrpID, propertyGrpID));

			PrepQuery prep = new PrepQuery(sqlCmd, prms);

			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				return context.ExecSql(prep);
			}
		}

		/// <summary>
		/// Same shape for binary data, joining on the binary ID. The value column holds each key's
		/// binary data and is null when the joined row is deleted or absent.
		/// </summary>
		public DataTable LoadBinaryData(int propertyGrpID)
		{
			string sqlCmd = string.Format(
				"SELECT {2}.{4}, {3}.{5} " +
				"FROM {2} LEFT OUTER JOIN {3} " +
				" ON {2}.{6} = {3}.{7} AND {3}.{1} = 0 " +
				" WHERE {2}.{8} = {0}{8} AND {2}.{1} = 0 ",
				QueryParam.ParamsPref,
				DataMapperHelper.DelFlag,
				SyncConst.BinaryProperty.TableName,
				SyncConst.BinaryData.TableName,
				SyncConst.BinaryProperty.BinPropertyKey,
				SyncConst.BinaryData.BinaryDataVal,
				SyncConst.BinaryProperty.BinaryID,
				SyncConst.BinaryData.BinaryDataId,
				SyncConst.BinaryProperty.PropertyGrpID);

			// The group ID parameter is keyed on the BinaryProperty table, the same table whose
			// column names the placeholder.
			QueryParamCollection prms = new QueryParamCollection();
			prms.Add(new QueryParam(
				SyncConst.BinaryProperty.TableName, SyncConst.BinaryProperty.PropertyGrpID,
				SyncConst.BinaryProperty.PropertyGrpID, propertyGrpID));

			PrepQuery prep = new PrepQuery(sqlCmd, prms);

			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				return context.ExecSql(prep);
			}
		}
	}
}
