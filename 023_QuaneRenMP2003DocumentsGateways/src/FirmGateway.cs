/*
 * Loads FIRM rows into a caller's table: one firm by id, with or without excluding rows whose
 * deletion flag is set; every alive firm referenced by an alive SArea row; or the firms visible to
 * a given user. Each method clears the target table and then runs one of the per-instance prepared
 * queries while holding the lock on the shared data provider. LoadAliveUserFirm first reads the
 * user through a UserGateway on the same provider and uses the user's USERSAREACONTROL flag to
 * choose between loading all alive firms and filtering through the user's SArea links.
 */
using System.Data.OleDb;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.Documents.Gateways
{
	public class FirmGateway : Gateway
	{
		private PrepQuery loadAliveFirmQuery = GetAliveFirmQuery();
		private PrepQuery loadFirmQuery = GetFirmQuery();
		private PrepQuery loadAllAliveFirmsQuery = GetAllAliveFirmsQuery();
		private PrepQuery loadAliveUserFirmQuery = GetAliveUserFirmQuery();

		public FirmGateway(DataProvider dataProvider):base(dataProvider){}

		public void LoadAliveFirm(int firmID, CompanyDataSet.FIRMDataTable table)
		{
			lock(this.dataProvider)
			{
				// Clearing first means every load replaces the table's contents instead of
				// appending to them.
				table.Clear();

				loadAliveFirmQuery.Parameters.SetValue(SyncConst.Firm.FirmID, firmID);

				dataProvider.LoadData(table, loadAliveFirmQuery);
			}
		}

		public void LoadFirm(int firmID, CompanyDataSet.FIRMDataTable table)
		{
			lock(this.dataProvider)
			{
				table.Clear();

				loadFirmQuery.Parameters.SetValue(SyncConst.Firm.FirmID, firmID);

				dataProvider.LoadData(table, loadFirmQuery);
			}
		}

		public void LoadAllAliveFirms(CompanyDataSet.FIRMDataTable table)
		{
			lock(this.dataProvider)
			{
				table.Clear();

				dataProvider.LoadData(table, loadAllAliveFirmsQuery);
			}
		}

		public void LoadAliveUserFirm(int userID, CompanyDataSet.FIRMDataTable firmTable)
		{
			lock(this.dataProvider)
			{
				firmTable.Clear();

				// The helper gateway shares this provider; Monitor locks are reentrant, so a
				// nested lock taken on this thread by the same provider does not block.
				UserGateway userGateway = new UserGateway(dataProvider);

				CompanyDataSet.SAUSERDataTable userTable = new CompanyDataSet.SAUSERDataTable();
				userGateway.LoadUser(userID, userTable);

				// An unknown user id is reported as NotFoundException rather than returning an
				// empty firm table.
				if(userTable.Rows.Count == 0)
					throw new NotFoundException(string.Format(CultureStrings.UserNotFound, userID));

				// Only the first row is read; the flag on it decides which query runs.
				CompanyDataSet.SAUSERRow userRow = ((CompanyDataSet.SAUSERRow)userTable.Rows[0]);

				/// Если флаг USERSAREACONTROL не установлен, то загружаем все фирмы
				if(userRow.USERSAREACONTROL == 0)
				{
					// LoadAllAliveFirms takes the same lock again (allowed on this thread) and
					// clears the table again; the return skips the user-specific query.
					LoadAllAliveFirms(firmTable);
					return;
				}

				loadAliveUserFirmQuery.Parameters.SetValue(SyncConst.SareaSAUser.SAUserID, userID);

				dataProvider.LoadData(firmTable, loadAliveUserFirmQuery);
			}
		}


		#region Common queries

		private static PrepQuery GetAliveFirmQuery()
		{

			QueryParamCollection generalParamsList = new QueryParamCollection();
			string query = "";

			// "Alive" means the deletion flag column equals 0; GetFirmQuery is the same query
			// without that condition.
			query = string.Format("select * from {1} where {2}={0}{2} and {3}=0",
				QueryParam.ParamsPref,				
				SyncConst.Firm.TableName,
				SyncConst.Firm.FirmID,
				SyncConst.DelFlagField);

			generalParamsList.Add(new QueryParam(SyncConst.Firm.TableName, SyncConst.Firm.FirmID,
				SyncConst.Firm.FirmID));

			return new PrepQuery(query, generalParamsList);
		}

		private static PrepQuery GetFirmQuery()
		{

			QueryParamCollection generalParamsList = new QueryParamCollection();
			string query = "";

			query = string.Format("select * from {1} where {2}={0}{2}",
				QueryParam.ParamsPref,				
				SyncConst.Firm.TableName,
				SyncConst.Firm.FirmID);

			generalParamsList.Add(new QueryParam(SyncConst.Firm.TableName, SyncConst.Firm.FirmID,
				SyncConst.Firm.FirmID));

			return new PrepQuery(query, generalParamsList);
		}

		private static PrepQuery GetAllAliveFirmsQuery()
		{

			QueryParamCollection generalParamsList = new QueryParamCollection();
			string query = "";


			// No parameters are needed, so the collection stays empty and {0} goes unused; a firm
			// qualifies only if some non-deleted SArea row carries its id.
			query = string.Format("select * from {1} where {3}=0 and {4} in (select {5} from {2} where {3}=0)",
				QueryParam.ParamsPref,				
				SyncConst.Firm.TableName,
				SyncConst.SArea.TableName,
				SyncConst.DelFlagField,
				SyncConst.Firm.FirmID,
				SyncConst.SArea.FirmID);

			return new PrepQuery(query, generalParamsList);
		}

		private static PrepQuery GetAliveUserFirmQuery()
		{

			QueryParamCollection generalParamsList = new QueryParamCollection();
			string query = "";

			// The subquery joins SareaSAUser to SArea on SareaID = SAreaID, keeps rows where
			// neither is deleted and filters by the user id placeholder; the outer query then
			// returns the alive firms whose id appears there.
			query = string.Format(
				@"select * from {1} where {4}=0 and {5} in (select {6} from {2},{3} where {7}={0}{7} and {2}.{8}={3}.{9} and {2}.{4}=0 and {3}.{4}=0)",
				QueryParam.ParamsPref,				
				SyncConst.Firm.TableName,
				SyncConst.SareaSAUser.TableName,
				SyncConst.SArea.TableName,
				SyncConst.DelFlagField,
				SyncConst.Firm.FirmID,
				SyncConst.SArea.FirmID,
				SyncConst.SAUser.SAUserID,
				SyncConst.SareaSAUser.SareaID,
				SyncConst.SArea.SAreaID				);

			generalParamsList.Add(new QueryParam(SyncConst.SareaSAUser.TableName, SyncConst.SareaSAUser.SAUserID,
				SyncConst.SareaSAUser.SAUserID));

			return new PrepQuery(query, generalParamsList);
		}

		#endregion
	}
}
