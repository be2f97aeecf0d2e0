/*
 * Returns the picture of one hall, as a table loaded by the session's common state through the
 * request's database context. The request's only input is the hall id. Its parameter name constant
 * is the one LoadTables uses.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
	using System.Collections.Generic;
	using System.Data;

	using QuaneRen.MP2003.CommonUnits.DataAccess;
	using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
	using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;

	internal class LoadHallPicture : LoginRequiredModuleExecutor
	{		
		public LoadHallPicture():
			base("LoadHallPicture", false)
		{
		}	

		public override ParameterSet GetParameterSet()
		{
			return new ParameterSet(
				new List<RequestParameter>(
					new RequestParameter[] 
					{
						new IntegerParameter(LoadTablesConstants.HallIdParameter, RequestSet.All, true, true)
					}
				)
			);
		}		

		protected override DataSet ProceedModuleExecution(ParameterSet parameterSet, IDbAccessContext context)
		{
			int hallId = parameterSet[LoadTablesConstants.HallIdParameter].AsInteger.IntValue;

			// Loading is delegated entirely to CommonState. This method adds nothing to the
			// returned table.
			DataTable table = MSUserSession.CommonState.LoadHallPicture(hallId, context);

			return PrepareDataSet(ResultCodesConstants.SuccessCode, table);
		}
	}
}
