/*
 * Reads every SAMSYNCPROFILE row with DELFLAG 0 in one query and groups the rows by PROFILEID into
 * SynchronizationProfile objects, with one SynchronizationProfileRule per row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.GatewayManagement;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.SynchronizationProfileSupport.ProfileDbAccess
{
	/// <summary>
	/// Загрузка профилей синхронизации службы заявок (таблица SAMSYNCPROFILE: одна строка на
	/// таблицу или поле, пустое поле — вся таблица).
	/// </summary>
	public class SynchronizationProfileGateway : BaseDbGateway
	{
		public const string TableName = "SAMSYNCPROFILE";
		public const string ProfileID = "PROFILEID";
		public const string DirName = "DIRNAME";
		public const string FieldName = "FIELDNAME";
		public const string CanCreate = "CANCREATE";
		public const string CanEdit = "CANEDIT";
		public const string CanDelete = "CANDELETE";

		private SchemaHolder schemaHolder;

		public SynchronizationProfileGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker, SchemaHolder schemaHolder)
			: base(contextManager, permissionChecker)
		{
			if (schemaHolder == null)
				throw new ArgumentNullException("schemaHolder");
			this.schemaHolder = schemaHolder;
		}

		public IEnumerable<SynchronizationProfile> LoadProfiles()
		{
			DataTable table;
			// The context is disposed before the rows are processed; the returned DataTable is
			// already filled, so grouping needs no open connection.
			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				table = context.ExecSql(new PrepQuery(string.Format("SELECT * FROM {0} WHERE DELFLAG = 0 ORDER BY {1}", TableName, ProfileID),
					new QueryParamCollection()));
			}
			// Rows are grouped by id. For example, rows with ids 3, 3, 7 give two profiles: 3 with
			// two rules and 7 with one.
			Dictionary<int, List<SynchronizationProfileRule>> rules = new Dictionary<int, List<SynchronizationProfileRule>>();
			foreach (DataRow row in table.Rows)
			{
				int profileId = Convert.ToInt32(row[ProfileID]);
				List<SynchronizationProfileRule> list;
				if (!rules.TryGetValue(profileId, out list))
				{
					list = new List<SynchronizationProfileRule>();
					rules.Add(profileId, list);
				}
				// A NULL FIELDNAME becomes an empty string, which marks a whole-table rule. A flag
				// column counts as allowed when it is greater than zero, so 0 forbids and 1
				// permits.
				list.Add(new SynchronizationProfileRule(row[DirName].ToString().Trim(),
					row[FieldName] == DBNull.Value ? string.Empty : row[FieldName].ToString().Trim(),
					Convert.ToInt32(row[CanCreate]) > 0, Convert.ToInt32(row[CanEdit]) > 0, Convert.ToInt32(row[CanDelete]) > 0));
			}
			List<SynchronizationProfile> result = new List<SynchronizationProfile>();
			foreach (KeyValuePair<int, List<SynchronizationProfileRule>> pair in rules)
				result.Add(new SynchronizationProfile(pair.Key, pair.Value));
			return result;
		}
	}
}
