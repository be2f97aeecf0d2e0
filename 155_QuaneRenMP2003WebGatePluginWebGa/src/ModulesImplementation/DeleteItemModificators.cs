using System.Collections.Generic;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using System.Data;


namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
    /// <summary>
    /// Модмуль удаления модификаторов позиции заказа
    /// </summary>
    class DeleteItemModificators : LoginRequiredModuleExecutor
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public DeleteItemModificators()
            : base( DeleteItemModificatorsConstants.MethodName, false )
        {
        }


        /// <summary>
        /// The single id names the parent position whose modifiers are removed.
        /// </summary>
        public override ParameterSet GetParameterSet()
        {
            List<RequestParameter> parameters = new List<RequestParameter>() 
			{ 
				new IntegerParameter( DeleteItemModificatorsConstants.ItemIdParameter )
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
            int parentItemId = parameterSet[DeleteItemModificatorsConstants.ItemIdParameter].AsInteger.IntValue;

            // Removes all modifiers of that position at once; there is no per-modifier removal
            // here.
            MSUserSession.OrderEditState.DeleteItemModificators( parentItemId );

            return this.PrepareDataSet( ResultCodesConstants.SuccessCode );
        }
    }
}
