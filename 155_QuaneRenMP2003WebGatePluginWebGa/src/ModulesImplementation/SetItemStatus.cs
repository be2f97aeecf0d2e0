using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
using QuaneRen.MP2003.CommonUnits.DataAccess;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
	/// <summary>
	/// Изменяетс состояние блюда. Если статус ReadyToIssue - выдает его официанту, если ready - не выдает
	/// </summary>
	internal class SetItemStatus : LoginRequiredModuleExecutor
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public SetItemStatus()
			: base(SetItemStatusConstants.MethodName, false)
		{
		}

		/// <summary>
		/// Возвращает набор параметров
		/// </summary>
		/// <returns></returns>
		public override ParameterSet GetParameterSet()
		{
			return new ParameterSet(
				new List<RequestParameter>(
					new RequestParameter[] {
																		 new IntegerParameter(SetItemStatusConstants.ItemIdParameter),
																		 new BooleanParameter(SetItemStatusConstants.StateParameter)
																}));
		}
		/// <summary>
		/// Обрабатывает запрос
		/// </summary>
		/// <param name="parameterSet"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		protected override DataSet ProceedModuleExecution(ParameterSet parameterSet, IDbAccessContext context)
		{
			// Both parameters are declared with only a name, so their presence is enforced by the
			// parameter set, not here.
			int itemId = parameterSet[SetItemStatusConstants.ItemIdParameter].AsInteger.IntValue;
			// True marks the dish as ready to issue to the waiter; false marks it ready without
			// issuing it.
			bool readyToIssue = parameterSet[SetItemStatusConstants.StateParameter].AsBoolean.BooleanValue;
			// The returned table is sent to the client as the success result.
			DataTable syncTable = MSUserSession.OrderEditState.ChangeItemItemState(itemId, readyToIssue);
			return PrepareDataSet(ResultCodesConstants.SuccessCode, syncTable);
		}
	}
}
