/*
 * Returns the modificators of one item, as a table built by the session's current order edit
 * state. The item id is the only input. No database context is passed on, so the result comes from
 * whatever order the session currently has open.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
	using System.Data;

	using QuaneRen.MP2003.CommonUnits.DataAccess;
	using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
	using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;

	internal class GetItemModificators : LoginRequiredModuleExecutor
	{
		public GetItemModificators():
			base(GetItemModificatorsConstants.MethodName, false)
		{
		}	

		public override ParameterSet GetParameterSet()
		{
			return new ParameterSet(
				new RequestParameter[]
				{
					new IntegerParameter(GetItemModificatorsConstants.ItemIdParamter)
				}
			);
		}		

		protected override DataSet ProceedModuleExecution(ParameterSet parameterSet, IDbAccessContext context)
		{
			// The parameter is read straight as an int; no check for presence is made here.
			int itemId = parameterSet[GetItemModificatorsConstants.ItemIdParamter].AsInteger.IntValue;
			
			// The table comes from OrderEditState rather than a query, so it reflects the
			// session's open order.
			DataTable table = MSUserSession.OrderEditState.GetItemModificators(itemId);

			return PrepareDataSet(ResultCodesConstants.SuccessCode, table);
		}
	}
}
