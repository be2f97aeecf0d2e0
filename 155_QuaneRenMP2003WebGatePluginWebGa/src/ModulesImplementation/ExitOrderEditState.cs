/*
 * Handles the request that takes the logged-in session out of order editing. It reads no input,
 * calls the session's exit method and answers with only the success code. Order-scoped requests
 * such as GetOrderInfo read from MSUserSession.OrderEditState, so they act on whatever order
 * editing the session holds.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
	using System.Data;

	using QuaneRen.MP2003.CommonUnits.DataAccess;
	using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
	using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;

	internal class ExitOrderEditState : LoginRequiredModuleExecutor
	{
		public ExitOrderEditState():
			base(ExitOrderEditStateConstants.MethodName, false)
		{
		}	

		public override ParameterSet GetParameterSet()
		{
			// The parameter list is empty, so the request carries no values.
			return new ParameterSet(
				new RequestParameter[]
				{
				}
			);
		}		

		protected override DataSet ProceedModuleExecution(ParameterSet parameterSet, IDbAccessContext context)
		{
			// This changes session state only and issues no database query, so the passed context
			// is not used.
			MSUserSession.ExitOrderEditState();
			return PrepareDataSet(ResultCodesConstants.SuccessCode);
		}		
	}
}
