using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Wrappers;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
	/// <summary>
	/// Изменяет состояние тарификации позиции заказа: Status - число состояния
	/// (Started - запуск, Paused - пауза, Completed - остановка).
	/// </summary>
	internal class SetTarifficationItemStatus : LoginRequiredModuleExecutor
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public SetTarifficationItemStatus()
			: base(SetTarifficationItemStatusConstants.MethodName, false)
		{
		}

		/// <summary>
		/// Возвращает набор параметров
		/// </summary>
		public override ParameterSet GetParameterSet()
		{
			return new ParameterSet(
				new List<RequestParameter>(
					new RequestParameter[] {
						new IntegerParameter(SetTarifficationItemStatusConstants.ItemId),
						new IntegerParameter(SetTarifficationItemStatusConstants.StatusParameter)
					}));
		}

		/// <summary>
		/// Обрабатывает запрос
		/// </summary>
		protected override DataSet ProceedModuleExecution(ParameterSet parameterSet, IDbAccessContext context)
		{
			int itemId = parameterSet[SetTarifficationItemStatusConstants.ItemId].AsInteger.IntValue;
			SimpleReceiptItem.ReceiptItemTarifficationStatus status = (SimpleReceiptItem.ReceiptItemTarifficationStatus)
				parameterSet[SetTarifficationItemStatusConstants.StatusParameter].AsInteger.IntValue;
			// Права и допустимость состояния проверяет состояние редактирования заказа.
			MSUserSession.OrderEditState.SetTarifficationItemStatus(itemId, status);
			return PrepareDataSet(ResultCodesConstants.SuccessCode);
		}
	}
}
