/*
 * Builds the list of problem requests from the database. It reads every request-log row, takes
 * each row's three-part key, loads the matching request row and its item rows, and passes all of
 * them to RequestMapper. The mapper turns them into ProblemRequest objects. All queries for one
 * call run inside a single context created by the context manager.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.Entities.RequestEntities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.GatewayManagement;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.ProcessingCenter.RequestEntities;


namespace QuaneRen.MP2003.ProcessingCenter.RequestDataAccess
{
	public class RequestGateway: BaseDbGateway
	{
		#region Private members
		/// <summary>
		/// Kept here as well as passed to the base class, because every RequestDbExecutor call
		/// takes it as an argument.
		/// </summary>
		private IDbContextManager contextManager;
		private RequestDbExecutor dbExecutor;
		private RequestMapper mapper;
		#endregion
		#region DAO methods
		public RequestGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
			: base(contextManager, permissionChecker)
		{
			if (contextManager == null) {
				throw new ArgumentNullException("contextManager");
			}
			this.contextManager = contextManager;
			this.dbExecutor = new RequestDbExecutor();
			this.mapper = new RequestMapper();
		}
		
		public IEnumerable<ProblemRequest> LoadProblemRequests()
		{
			// The context stays open until the list is built, so the per-row loads in
			// LoadProblemRequest run inside it. An exception on any row disposes the context and
			// ends the whole load, so no partial list is returned.
			using (this.contextManager.CreateContext()) {
				DataTable requestLogTable = dbExecutor.LoadRequestLog(contextManager);
				// Capacity is preset to the log row count because each log row yields exactly one
				// ProblemRequest.
				List<ProblemRequest> problemRequests = new List<ProblemRequest>(requestLogTable.Rows.Count);
				foreach (DataRow requestLogRow in requestLogTable.Rows) {
					problemRequests.Add(LoadProblemRequest(requestLogRow));
				}
				return problemRequests;
			}
		}
		#endregion
		#region Private methods
		/// <summary>
		/// The request table and its item table are queried with the key read from the log row.
		/// </summary>
		private ProblemRequest LoadProblemRequest(DataRow requestLogRow)
		{
			#region Get UPRN2 record
			int sAreaId, systemId, requestId;
			mapper.GetRequestLogPrimaryKey(requestLogRow, out sAreaId, out systemId, out requestId);
			
			DataTable requestTable = dbExecutor.LoadRequest(contextManager, sAreaId, systemId, requestId);
			#endregion
			#region Get UPRN2 items records
			DataTable itemsTable = dbExecutor.LoadRequestItems(contextManager, sAreaId, systemId, requestId);
			
			IEnumerable<SAMRequestItem> requestItems = mapper.CreateItemsFromTable(itemsTable);
			#endregion
			// The item rows are loaded and mapped before this check. A log row with no request
			// record throws here and stops the entire list.
			if (requestTable.Rows.Count < 1) {
				throw new InvalidOperationException(CultureStrings.DbIntegrityErrorNoRequestLogRecord);
			}
			// Only the first request row is used if the key matches more than one.
			return mapper.CreateProblemRequest(requestTable.Rows[0], requestItems, requestLogRow);
		}
		#endregion
	}
}
