using System;
using System.Data;

using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.GatewayManagement;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DbExecutors;
using QuaneRen.MP2003.DbMappers;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Gateways;

namespace QuaneRen.MP2003.DbAccess
{
	/// <summary>	SalesArea gateway implementation.	</summary>
	public class SAreaGateway : BaseDbGateway, ISAreaGateway, ISAreaLoader
	{
		private SAreaDbExecutor sareaDbExecutor;
		private PrcLevelGateway prcLevelGateway;

		//				-----	Constructor(s)	-----

		public SAreaGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker) : base(contextManager, permissionChecker)
		{
			// Built with false, which the inline note marks as not attaching.
			sareaDbExecutor = new SAreaDbExecutor(contextManager, false);	// do not attach
			prcLevelGateway = new PrcLevelGateway(contextManager, permissionChecker);
		}


		//				-----	ISAreaGateway members	-----

		#region ISAreaGateway Members

		/// <summary>	Loads sales area from database by its identifier	</summary>
		/// <returns>returns the area, or null when not found</returns>
		public SArea Load(int sareaID)
		{
			// Returns null when no row matches, so callers must handle a missing area.
			DataTable tb = sareaDbExecutor.Load(sareaID);

			if (tb.Rows.Count == 0)
			{
				return null;
			}

			// Only the first row is mapped; the gateway itself is passed so the area can later ask
			// for its price level.
			return SareaMapper.CreateFromRow(this, tb.Rows[0]);
		}

		/// <summary>
		/// Select price level of specified area
		/// </summary>
		/// <param name="sarea">Object with sales area information</param>
		/// <returns>Price level</returns>
		public PrcLevel GetPiceLevel(SArea sarea)
		{
			// The price level is loaded on each call and not cached here.
			return prcLevelGateway.Load(sarea.PrcLevelID);
		}

		#endregion

	}
}
