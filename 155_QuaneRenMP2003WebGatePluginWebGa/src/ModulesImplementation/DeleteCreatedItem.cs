using System.Collections.Generic;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using System.Data;


namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
    /// <summary>
    /// Модмуль удаления созданной позиции из заказа
    /// </summary>
    class DeleteCreatedItem : LoginRequiredModuleExecutor
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public DeleteCreatedItem()
            : base( DeleteCreatedItemConstants.MethodName, false )
        {
        }


        /// <summary>
        /// Takes the identifier of a position created in the current edit session.
        /// </summary>
        public override ParameterSet GetParameterSet()
        {
            List<RequestParameter> parameters = new List<RequestParameter>() 
			{ 
				new IntegerParameter( DeleteCreatedItemConstants.ItemIdParameter )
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
            int itemId = parameterSet[DeleteCreatedItemConstants.ItemIdParameter].AsInteger.IntValue;

            // Unlike DeleteOrderItem, no cancellation reason is taken, since this removes a
            // position added during the current edit.
            MSUserSession.OrderEditState.RemoveCreatedItem( itemId );

            return this.PrepareDataSet( ResultCodesConstants.SuccessCode );
        }
    }
}
