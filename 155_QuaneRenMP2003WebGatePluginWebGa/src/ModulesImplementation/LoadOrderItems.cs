/*
 * Returns the items of an order. When an order number is sent, the session enters edit state for
 * that order, the items are read, and the edit state is left again. When no number is sent, the
 * items come from the order the session is already editing, and that edit state stays as it is.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
	using System.Collections.Generic;
	using System.Data;

	using QuaneRen.MP2003.CommonUnits.DataAccess;
	using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
	using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;

	internal class LoadOrderItems : LoginRequiredModuleExecutor
	{
		public LoadOrderItems():
			base(LoadOrderItemsConstants.MethodName, false)
		{
		}	

		public override ParameterSet GetParameterSet()
		{
			return new ParameterSet(
				new List<RequestParameter>(
					new RequestParameter[] 
					{
						new IntegerParameter(LoadOrderItemsConstants.OrderNumberParameter, RequestSet.All, false, true)
					}
				)
			);
		}		

		protected override DataSet ProceedModuleExecution(ParameterSet parameterSet, IDbAccessContext context)
		{
			RequestParameter orderParameter = parameterSet[LoadOrderItemsConstants.OrderNumberParameter];
			DataTable items;

			if (orderParameter.IsExist)
			{
				int orderId = orderParameter.AsInteger.IntValue;

				// Edit state must be entered before GetOrderItems, because the items are read
				// through OrderEditState.
				MSUserSession.EnterOrderEditState(orderId);
				try
				{
					items = MSUserSession.OrderEditState.GetOrderItems(context);
				}
				finally
				{
					// Left even if reading throws. Leaving here also means any order that was open
					// before this request is not restored.
					MSUserSession.ExitOrderEditState();
				}
			}
			else
			{
				// No edit state is entered or left here, so the result depends on an order the
				// session opened earlier.
				items = MSUserSession.OrderEditState.GetOrderItems(context);
			}

			return PrepareDataSet(ResultCodesConstants.SuccessCode, items);
		}
	}
}
