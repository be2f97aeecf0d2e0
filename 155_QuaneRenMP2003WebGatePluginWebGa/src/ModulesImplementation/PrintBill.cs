using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using QuaneRen.MP2003.CommonUnits.DataAccess;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
	/// <summary>
	/// Печатает текущий заказ, если он редактируется
	/// </summary>
	internal class PrintBill : LoginRequiredModuleExecutor
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public PrintBill()
			: base("PrintBill", false)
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
							 new IntegerParameter("OrderNumber", RequestSet.All,false, true)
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
			// With an order number, that order is opened for editing, printed and closed again;
			// without one, the order already being edited is printed.
			RequestParameter orderNumberParameter = parameterSet["OrderNumber"];
			if (orderNumberParameter.IsExist)
			{
				Int32 orderNumber = orderNumberParameter.AsInteger.IntValue;
				MSUserSession.EnterOrderEditState(orderNumber);
				try
				{
					MSUserSession.OrderEditState.PrintBill();
				}
				finally
				{
					// The edit state for that order is left even if printing throws.
					MSUserSession.ExitOrderEditState();
				}
			}
			else
			{
				MSUserSession.OrderEditState.PrintBill();
			}
			return PrepareDataSet(ResultCodesConstants.SuccessCode);
		}
	}
}
