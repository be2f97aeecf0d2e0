/*
 * Returns the orders of the table currently shown in the session's table view, as a table loaded
 * by MSUserSession.TableViewState. No request parameters are read, and the database context is not
 * passed on.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
	using System.Collections.Generic;
	using System.Data;

	using QuaneRen.MP2003.CommonUnits.DataAccess;
	using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
	using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;

	internal class LoadTableOrderInfo : LoginRequiredModuleExecutor
	{
		public LoadTableOrderInfo():
			base(LoadTableOrderInfoConstants.MethodName, false)
		{
		}	

		public override ParameterSet GetParameterSet()
		{
			return new ParameterSet(
				new List<RequestParameter>(
				)
			);
		}		

		protected override DataSet ProceedModuleExecution(ParameterSet parameterSet, IDbAccessContext context)
		{
			// The session's table view state supplies the data, so a table must already have been
			// chosen in that session.
			DataTable orders = MSUserSession.TableViewState.LoadTableOrders();

			return PrepareDataSet(ResultCodesConstants.SuccessCode, orders);
		}
	}
}
