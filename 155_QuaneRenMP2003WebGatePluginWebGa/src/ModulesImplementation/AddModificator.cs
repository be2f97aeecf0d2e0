using System.Collections.Generic;

using System.Data;

using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;


namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
	/// <summary>
	/// Модмуль добавления модификатора к позиции заказа
	/// </summary>
	class AddModificator : LoginRequiredModuleExecutor
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public AddModificator()
            : base( AddModificatorConstants.MethodName, false )
		{
		}


		/// <summary>
		/// Both identifiers are plain integer parameters with the default settings of
		/// IntegerParameter.
		/// </summary>
		public override ParameterSet GetParameterSet()
		{
			List<RequestParameter> parameters = new List<RequestParameter>() 
			{ 
				new IntegerParameter( AddModificatorConstants.PackIdParameter ),
				new IntegerParameter( AddModificatorConstants.ParentItemIdParameter )
			};
			return new ParameterSet( parameters );
		}


		/// <summary>
		/// Реализация обработки модуля
		/// </summary>
		/// <param name="parameterSet">Входной набор параметров</param>
		/// <param name="context">Контекст доступа к БД</param>
		/// <returns>Параметры результата выполнения</returns>
		protected override DataSet ProceedModuleExecution( ParameterSet parameterSet, IDbAccessContext context )
		{
			// The modifier pack and the parent position are resolved by the edit state of the
			// current session; this module does no lookup of its own.
			int modificatorPackId = parameterSet[AddModificatorConstants.PackIdParameter].AsInteger.IntValue;
			int parentItemId = parameterSet[AddModificatorConstants.ParentItemIdParameter].AsInteger.IntValue; ;
            
            DataTable modificatorItemDataTable = MSUserSession.OrderEditState.AddModificator( modificatorPackId, parentItemId );

            // The new modifier row is returned to the client so it can show it without reloading
            // the order.
            return this.PrepareDataSet( ResultCodesConstants.SuccessCode, modificatorItemDataTable );
		}
	}
}
