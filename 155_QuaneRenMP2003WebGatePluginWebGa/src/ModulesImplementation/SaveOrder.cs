using System.Data;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using QuaneRen.MP2003.CommonUnits.DataAccess;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
	/// <summary>
	/// Метод созранения текущего заказа
	/// </summary>
	internal class SaveOrder : LoginRequiredModuleExecutor
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public SaveOrder()
			: base(SaveOrderConstants.MethodName, false)
		{
		}

		/// <summary>
		/// Возвращает набор параметров
		/// </summary>
		/// <returns></returns>
		public override ParameterSet GetParameterSet()
		{
			// Takes no parameters; it acts on the order currently being edited in the session.
			return new ParameterSet(new RequestParameter[] { });
		}
		/// <summary>
		/// Обрабатывает запрос
		/// </summary>
		/// <param name="parameterSet"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		protected override DataSet ProceedModuleExecution(ParameterSet parameterSet, IDbAccessContext context)
		{
			// Fails inside the edit state if no order is being edited; nothing is checked here.
			MSUserSession.OrderEditState.SaveOrder();
			return PrepareDataSet(ResultCodesConstants.SuccessCode);
		}
	}
}
