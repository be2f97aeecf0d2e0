/*
 * Answers whether an item has modificators. The answer is carried by the result code itself,
 * either the boolean-true or boolean-false code, rather than by a data table. The check is
 * delegated to the session's current order edit state.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
	using System.Data;

	using QuaneRen.MP2003.CommonUnits.DataAccess;
	using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
	using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;

	internal class HasModificators : LoginRequiredModuleExecutor
	{
		public HasModificators():
			base(HasModificatorsConstants.MethodName, false)
		{
		}	

		public override ParameterSet GetParameterSet()
		{
			return new ParameterSet(
				new RequestParameter[]
				{
					new IntegerParameter(HasModificatorsConstants.ItemIdParameter)						
				}
			);
		}		

		protected override DataSet ProceedModuleExecution(ParameterSet parameterSet, IDbAccessContext context)
		{
			int itemId = parameterSet[HasModificatorsConstants.ItemIdParameter].AsInteger.IntValue;

			// Only the result code differs between the two branches. Neither branch attaches a
			// table.
			if (MSUserSession.OrderEditState.HasModificators(itemId))
			{
				return PrepareDataSet(ResultCodesConstants.BooleanTrueResult);
			}
			else
			{
				return PrepareDataSet(ResultCodesConstants.BooleanFalseResult);
			}
		}
	}
}
