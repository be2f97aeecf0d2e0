using System.Data;
using System.Collections.Generic;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;


namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
    /// <summary>
    /// Модуль удаления заказа
    /// </summary> 
    class DeleteOrder : LoginRequiredModuleExecutor
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public DeleteOrder()
            : base( DeleteOrderConstants.MethodName, false )
        {
        }


        /// <summary>
        /// Only the order number is required; the three reason fields are optional and read as a
        /// group.
        /// </summary>
        public override ParameterSet GetParameterSet()
        {
            List<RequestParameter> parameters = new List<RequestParameter>() 
			{ 
				new IntegerParameter( DeleteOrderConstants.OrderNumberParameter, RequestSet.All, true, true ),
                new IntegerParameter( DeleteOrderConstants.TxtBinIdParameter, RequestSet.All, false, true ),//Идентификатор справочника причин отмены
                new IntegerParameter( DeleteOrderConstants.TxtBinClsParameter, RequestSet.All, false, true ),//Класс справочника причин отмены
                new IntegerParameter( DeleteOrderConstants.TxtBinKeyParameter, RequestSet.All, false, true ),//Код причины отмены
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
            int orderNumber = parameterSet[DeleteOrderConstants.OrderNumberParameter].AsInteger.IntValue;

            CancelReasonInfo cancelReasonInfo = null;
            // Only the reason identifier is tested; if it is sent without the class or key,
            // reading those fails on the missing parameter.
            if( parameterSet[DeleteOrderConstants.TxtBinIdParameter].IsExist )
            {
                //Если указан идентификатор причины отмены, то остальные тоже должны быть указаны
                int txtBinId = parameterSet[DeleteOrderConstants.TxtBinIdParameter].AsInteger.IntValue;
                int cls = parameterSet[DeleteOrderConstants.TxtBinClsParameter].AsInteger.IntValue;
                int keyValue = parameterSet[DeleteOrderConstants.TxtBinKeyParameter].AsInteger.IntValue;
                cancelReasonInfo = new CancelReasonInfo( txtBinId, cls, keyValue );
            }

            // A null reason means the order is deleted with no cancellation reason; the deletion
            // goes through the table view state, not the order edit state.
            MSUserSession.TableViewState.DeleteOrder( orderNumber, cancelReasonInfo );
    
            return this.PrepareDataSet( ResultCodesConstants.SuccessCode );
        }
    }
}
