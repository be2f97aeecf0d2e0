/*
 * Handles the request that takes the logged-in session out of table view. It reads no input, calls
 * ExitTableViewState on the session and answers with the success code and no table.
 * LoadTableOrderInfo reads MSUserSession.TableViewState.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
	using System.Data;

	using QuaneRen.MP2003.CommonUnits.DataAccess;
	using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
	using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;

	internal class ExitTableViewMode : LoginRequiredModuleExecutor
	{
		public ExitTableViewMode():
			base(ExitTableViewModeConstants.MethodName, false)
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
			// This changes session state only and runs no query against the context.
			MSUserSession.ExitTableViewState();
			return PrepareDataSet(ResultCodesConstants.SuccessCode);
		}		
	}
}
