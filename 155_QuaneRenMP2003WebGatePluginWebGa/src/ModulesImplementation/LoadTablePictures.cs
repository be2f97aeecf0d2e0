/*
 * Returns the table pictures of one hall, as loaded by the session's common state through the
 * request's database context. The hall id is the request's only input and is passed through
 * unchanged.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
	using System.Collections.Generic;
	using System.Data;

	using QuaneRen.MP2003.CommonUnits.DataAccess;
	using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
	using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;

	internal class LoadTablePictures : LoginRequiredModuleExecutor
	{		
		public LoadTablePictures():
			base(LoadTablePicturesConstants.MethodName, false)
		{
		}	

		public override ParameterSet GetParameterSet()
		{
			return new ParameterSet(
				new List<RequestParameter>(
					new RequestParameter[] 
					{
						new IntegerParameter(LoadTablePicturesConstants.HallIdParameter, RequestSet.All, true, true)
					}
				)
			);
		}		

		protected override DataSet ProceedModuleExecution(ParameterSet parameterSet, IDbAccessContext context)
		{
			// The value is read as an int without an IsExist check, unlike the optional ids in
			// LoadGroups.
			int hallId = parameterSet[LoadTablePicturesConstants.HallIdParameter].AsInteger.IntValue;

			// CommonState performs the read with the passed context. The returned table is sent
			// back unchanged.
			DataTable table = MSUserSession.CommonState.LoadTablePictures(hallId, context);

			return PrepareDataSet(ResultCodesConstants.SuccessCode, table);
		}
	}
}
