/*
 * Returns information about the order the session is currently editing, as a table taken from
 * MSUserSession.OrderEditState. No request parameters are read and the database context is not
 * used.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
	using System.Data;

	using QuaneRen.MP2003.CommonUnits.DataAccess;
	using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
	using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;

	internal class GetOrderInfo : LoginRequiredModuleExecutor
	{
		public GetOrderInfo():
			base(GetOrderInfoConstants.MethodName, false)
		{
		}	

		public override ParameterSet GetParameterSet()
		{
			return new ParameterSet(
				new RequestParameter[]
				{
				}
			);
		}		

		protected override DataSet ProceedModuleExecution(ParameterSet parameterSet, IDbAccessContext context)
		{			
			// The result depends on the order the session holds in its edit state when the request
			// arrives.
			DataTable table = MSUserSession.OrderEditState.GetOrderInfo();

			return PrepareDataSet(ResultCodesConstants.SuccessCode, table);
		}
	}
}
