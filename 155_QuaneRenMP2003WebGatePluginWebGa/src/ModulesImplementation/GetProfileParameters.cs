/*
 * Reports two profile settings of the logged-in session to the client as a table. It reads
 * UseAlternativeGroups and EditQuantityForPartialTypes from the session's profile helper and
 * passes them to ProfileParametersTableHelper, which lays out the table. The same
 * UseAlternativeGroups flag also decides which group table LoadGroups queries.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
	using System.Data;

	using QuaneRen.MP2003.CommonUnits.DataAccess;
	using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
	using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.TableHelpers;
	using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;

	internal class GetProfileParameters : LoginRequiredModuleExecutor
	{
		public GetProfileParameters():
			base(GetProfileParametersConstants.MethodName, false)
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
			// Both flags are read before the table is built, so the table shows the profile values
			// at the time of this request.
			bool useAlternativeGroups = MSUserSession.ProfileHelper.UseAlternativeGroups;
			bool editQuantityForPartialTypes = MSUserSession.ProfileHelper.EditQuantityForPartialTypes;
			// A new helper is created for each request, and its table is returned as built.
			ProfileParametersTableHelper helper = new ProfileParametersTableHelper();
			DataTable table = helper.CreateProfileParametersTable(useAlternativeGroups, editQuantityForPartialTypes);

			return PrepareDataSet(ResultCodesConstants.SuccessCode, table);
		}
	}
}
