/*
 * Returns the tables of one hall, as loaded by the session's common state through the request's
 * database context. The hall id is the request's only input. LoadHallPicture uses this file's hall
 * id constant for its own parameter.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
	using System.Collections.Generic;
	using System.Data;

	using QuaneRen.MP2003.CommonUnits.DataAccess;
	using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
	using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;

	internal class LoadTables : LoginRequiredModuleExecutor
	{		
		public LoadTables():
			base(LoadTablesConstants.MethodName, false)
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
			// The value is read as an int without an IsExist check.
			int hallId = parameterSet[LoadTablesConstants.HallIdParameter].AsInteger.IntValue;
			
			// CommonState performs the read. The table is returned to the client unchanged.
			DataTable table = MSUserSession.CommonState.LoadTables(hallId, context);

			return PrepareDataSet(ResultCodesConstants.SuccessCode, table);
		}
	}
}
