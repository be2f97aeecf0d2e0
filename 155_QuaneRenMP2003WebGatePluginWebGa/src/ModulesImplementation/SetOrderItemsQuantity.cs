/*
 * Sets the quantity of one pack in the order currently being edited in the user session,
 * optionally together with a cancel reason. It returns the table that the edit state produces for
 * that change.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SupportEntities;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.PluginParametersHelper;
using QuaneRen.MP2003.CommonUnits.DataAccess;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
	/// <summary>
	/// Устанавливает количество ТМЦ в текущем заказе
	/// </summary>
	internal class SetOrderItemsQuantity : LoginRequiredModuleExecutor
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public SetOrderItemsQuantity()
			: base(SetOrderItemsQuantityConstants.MethodName, true)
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
																		 new RequestParameter(SetOrderItemsQuantityConstants.PacksParameter,
																									RequestSet.All,true,false),
																		 new IntegerParameter(SetOrderItemsQuantityConstants.TxtBinIdParameter, RequestSet.All,false,true),
																		 new IntegerParameter(SetOrderItemsQuantityConstants.TxtBinClsParameter, RequestSet.All,false,true),
																		 new IntegerParameter(SetOrderItemsQuantityConstants.TxtBinKeyParameter, RequestSet.All,false,true)
																}));
		}
		/// <summary>
		/// Осуществляет обработку запроса
		/// </summary>
		/// <param name="parameterSet"></param>
		/// <param name="context"></param>
		/// <returns></returns>
		protected override DataSet ProceedModuleExecution(ParameterSet parameterSet, IDbAccessContext context)
		{
			// The Packs string is parsed into AddedPack entries. Exactly one is accepted, so a
			// string yielding none or two packs ends with ParameterParsingError before the order
			// is touched.
			List<AddedPack> packs = new List<AddedPack>(AddedPackesParameterHelper.CreateOrderedPacksFromParameterString(parameterSet[SetOrderItemsQuantityConstants.PacksParameter].Value));
			if (packs.Count != 1)
			{
				return PrepareDataSet(ResultCodesConstants.ParameterParsingError);
			}
			AddedPack packToSet = packs[0];
			CancelReasonInfo reason = null;
			// A cancel reason is built only when TxtBinId is present; the class and key values are
			// then read without their own presence checks.
			if (parameterSet[SetOrderItemsQuantityConstants.TxtBinIdParameter].IsExist)
			{
				Int32 txtId = parameterSet[SetOrderItemsQuantityConstants.TxtBinIdParameter].AsInteger.IntValue;
				Int32 txtClassNumber = parameterSet[SetOrderItemsQuantityConstants.TxtBinClsParameter].AsInteger.IntValue;
				Int32 textBinKey = parameterSet[SetOrderItemsQuantityConstants.TxtBinKeyParameter].AsInteger.IntValue;
				reason = new CancelReasonInfo(txtId, txtClassNumber, textBinKey);
			}
			// reason stays null when no text-bin id was sent.
			DataTable syncTable = MSUserSession.OrderEditState.SetItemQuantity(packToSet.PackId, packToSet.Quantity, reason);
			return PrepareDataSet(ResultCodesConstants.SuccessCode, syncTable);
		}
	}
}
