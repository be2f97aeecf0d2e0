/*
 * Loads tax groups and attaches each group's taxes, which it gets from a TaxGateway built with the
 * same context manager and permission checker. LoadAll and Load both map the group row first, then
 * pass the taxes loaded for that group's id to AddTaxes.
 */
using System.Collections.Generic;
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
	/// <summary>	Tax group gateway implementation.	</summary>
	public class TaxGroupGateway : BaseDbGateway, ITaxGroupGateway
	{
		private TaxGroupDbExecutor taxGroupDbExecutor;
		private ITaxGateway taxGateway;

		//				-----	Constructor(s)	-----

		public TaxGroupGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker) : base(contextManager, permissionChecker)
		{
			taxGroupDbExecutor = new TaxGroupDbExecutor(contextManager, false);
			taxGateway = new TaxGateway(contextManager, permissionChecker);
		}


		//				-----	ITaxGroupGateway members	-----

		public TaxGroup[] LoadAll()
		{
			List<TaxGroup> list = new List<TaxGroup>();

			foreach (DataRow r in taxGroupDbExecutor.LoadAll().Rows)
			{
				TaxGroup taxGroup = TaxGroupMapper.CreateFromRow(r);
				// One tax query per group: 5 groups mean 1 group load plus 5 tax loads.
				taxGroup.AddTaxes(taxGateway.LoadByGroupID(taxGroup.TaxGroupID));

				list.Add(taxGroup);
			}

			return list.ToArray();
		}

		public TaxGroup Load(int taxGroupId)
		{
			DataTable tb = taxGroupDbExecutor.LoadById(taxGroupId);

			// An unknown id returns null before any tax lookup is made.
			if (tb.Rows.Count == 0)
			{
				return null;
			}

			// Only the first row is used if several rows come back.
			TaxGroup tg = TaxGroupMapper.CreateFromRow(tb.Rows[0]);
			tg.AddTaxes(taxGateway.LoadByGroupID(tg.TaxGroupID));

			return tg;
		}
	}
}
