/*
 * Returns the list of halls, as a table loaded by the session's common state with the request's
 * database context. The request takes no parameters.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
	using System.Collections.Generic;
	using System.Data;

	using QuaneRen.MP2003.CommonUnits.DataAccess;
	using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
	using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;

	internal class LoadHalls : LoginRequiredModuleExecutor
	{
		public LoadHalls():
			base(LoadHallsConstants.MethodName, false)
		{
		}	

		public override ParameterSet GetParameterSet()
		{
			// An empty list: the hall list does not depend on any request value.
			return new ParameterSet(
				new List<RequestParameter>(
				)
			);
		}		

		protected override DataSet ProceedModuleExecution(ParameterSet parameterSet, IDbAccessContext context)
		{
			// The context is passed on, so CommonState performs the read.
			DataTable table = MSUserSession.CommonState.LoadHalls(context);
			return PrepareDataSet(ResultCodesConstants.SuccessCode, table);
		}
	}
}
