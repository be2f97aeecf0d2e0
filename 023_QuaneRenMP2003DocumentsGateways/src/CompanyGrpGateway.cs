/*
 * Reads company groups, which form a tree in which each group row holds its parent group's ID, and
 * the live companies that belong to a group. It keeps one prepared query per lookup. Each method
 * clears the caller's table, sets the parameter and loads through the data provider while holding
 * a lock on that provider.
 */
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.Documents.Gateways
{
	public sealed class CompanyGrpGateway : Gateway
	{
		private PrepQuery loadGrpQuery = GetGrpQuery();
		private PrepQuery loadChildGrpQuery = GetChildGrpQuery();
		private PrepQuery loadRootGrpQuery = GetRootGrpQuery();
		/// <summary>
		/// Targets the company table, not the group table, selecting companies by their group ID
		/// column.
		/// </summary>
		private PrepQuery grpAliveCompanyListQuery = GetGrpAliveCompanyListQuery();

		public CompanyGrpGateway(DataProvider dataProvider) : base(dataProvider)
		{
		}

		/// <summary>
		/// Заполняет таблицу группой с указанным ID
		/// </summary>
		public void LoadGrp(int grpID, CompanyDataSet.COMPANYGRPDataTable table)
		{
			lock(dataProvider)
			{
				table.Clear();
				loadGrpQuery.Parameters.SetValue(SyncConst.CompanyGrp.CompanyGrpID, grpID);
				dataProvider.LoadData(table, loadGrpQuery);
			}
		}

		/// <summary>
		/// Заполняет таблицу дочерними группами для группы с указанным ID
		/// </summary>
		/// <exception cref="NotFoundException">Throws, then table with ID "grpID" not found</exception>
		public void LoadChildGrp(int grpID, CompanyDataSet.COMPANYGRPDataTable table)
		{
			// A C# lock is reentrant, so the nested LoadGrp call below, which takes the same lock,
			// does not deadlock, and the existence check and the child load run as one unit.
			lock(dataProvider)
			{
				table.Clear();
				// make sure parent group exists
				LoadGrp(grpID, table);
				// LoadGrp only finds groups whose delete flag is 0, so a deleted parent raises
				// NotFoundException just as a missing one does.
				if (table.Rows.Count == 0)
					throw new NotFoundException(string.Format(CultureStrings.CompanyGrpNotFound, grpID));
				// load child grp
				table.Clear();
				loadChildGrpQuery.Parameters.SetValue(SyncConst.CompanyGrp.ParentCompanyGrpID, grpID);
				dataProvider.LoadData(table, loadChildGrpQuery);
			}
		}

		/// <summary>
		/// Заполняет таблицу группами высшего уровня
		/// </summary>
		public void LoadRootGrp(CompanyDataSet.COMPANYGRPDataTable table)
		{
			lock(dataProvider)
			{
				table.Clear();
				// No parameter is set because the root query takes none.
				dataProvider.LoadData(table, loadRootGrpQuery);
			}
		}

		/// <summary>
		/// Заполняет таблицу живыми компаниями, 
		/// относящимися к группе компаний с указанным ID
		/// </summary>
		public void LoadGrpAliveCompany(int grpID, CompanyDataSet.COMPANYDataTable table)
		{
			lock(dataProvider)
			{
				table.Clear();
				grpAliveCompanyListQuery.Parameters.SetValue(SyncConst.Company.CompanyGrpID, grpID);
				dataProvider.LoadData(table, grpAliveCompanyListQuery);
			}
		}

		private static PrepQuery GetGrpQuery()
		{
			QueryParamCollection prepParams = new QueryParamCollection();
			string queryText = "";
			queryText = string.Format("select * from {1} where {2}={0}{2} and {3}=0",
				QueryParam.ParamsPref, SyncConst.CompanyGrp.TableName,
				SyncConst.CompanyGrp.CompanyGrpID, SyncConst.DelFlagField);
			prepParams.Add(new QueryParam(SyncConst.CompanyGrp.TableName,
				SyncConst.CompanyGrp.CompanyGrpID, SyncConst.CompanyGrp.CompanyGrpID));
			return new PrepQuery(queryText, prepParams);
		}

		private static PrepQuery GetChildGrpQuery()
		{
			QueryParamCollection prepParams = new QueryParamCollection();
			string queryText = "";
			// Selects rows whose parent ID column equals the parameter, so only direct children
			// are returned, not deeper descendants.
			queryText = string.Format("select * from {1} where " +
				"{2}={0}{2} and {3}=0",
				QueryParam.ParamsPref, SyncConst.CompanyGrp.TableName,
				SyncConst.CompanyGrp.ParentCompanyGrpID, SyncConst.DelFlagField);
			prepParams.Add(new QueryParam(SyncConst.CompanyGrp.TableName,
				SyncConst.CompanyGrp.ParentCompanyGrpID, SyncConst.CompanyGrp.ParentCompanyGrpID));
			return new PrepQuery(queryText, prepParams);
		}

		private static PrepQuery GetRootGrpQuery()
		{
			QueryParamCollection prepParams = new QueryParamCollection();
			string queryText = "";
			// Root groups are those whose parent ID is null. The format string never uses {0}, and
			// since the query text has no parameter, the collection stays empty.
			queryText = string.Format("select * from {1} " +
				"where {2} is null and {3}=0",
				QueryParam.ParamsPref, SyncConst.CompanyGrp.TableName,
				SyncConst.CompanyGrp.ParentCompanyGrpID,
				SyncConst.DelFlagField);
			return new PrepQuery(queryText, prepParams);
		}

		private static PrepQuery GetGrpAliveCompanyListQuery()
		{
			QueryParamCollection prepParams = new QueryParamCollection();
			string queryText = "";
			queryText = string.Format("select * from {1} " +
				"where {2}={0}{2} and {3}=0",
				QueryParam.ParamsPref,
				SyncConst.Company.TableName,
				SyncConst.Company.CompanyGrpID,
				SyncConst.DelFlagField);
			prepParams.Add(new QueryParam(SyncConst.Company.TableName,
				SyncConst.Company.CompanyGrpID, SyncConst.Company.CompanyGrpID));
			return new PrepQuery(queryText, prepParams);
		}
	}
}
