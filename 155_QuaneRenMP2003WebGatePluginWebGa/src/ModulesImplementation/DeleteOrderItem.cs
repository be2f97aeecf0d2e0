using System.Collections.Generic;

using System.Data;

using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;


namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
    /// <summary>
    /// Модмуль удаления позиции из заказа
    /// </summary>
    class DeleteOrderItem : LoginRequiredModuleExecutor
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public DeleteOrderItem()
            : base( DeleteOrderItemConstants.MethodName, false )
        {
        }


        /// <summary>
        /// The position id is required; the three reason fields are optional and read as a group.
        /// </summary>
        public override ParameterSet GetParameterSet()
        {
            List<RequestParameter> parameters = new List<RequestParameter>() 
			{ 
				new IntegerParameter( DeleteOrderItemConstants.ItemIdParameter ),
                new IntegerParameter( DeleteOrderItemConstants.TxtBinIdParameter, RequestSet.All, false, true ),//Идентификатор справочника причин отмены
                new IntegerParameter( DeleteOrderItemConstants.TxtBinClsParameter, RequestSet.All, false, true ),//Класс справочника причин отмены
                new IntegerParameter( DeleteOrderItemConstants.TxtBinKeyParameter, RequestSet.All, false, true ),//Код причины отмены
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
            int itemId = parameterSet[DeleteOrderItemConstants.ItemIdParameter].AsInteger.IntValue;

            CancelReasonInfo cancelReasonInfo = null;
            // Only the reason identifier is tested; if the class or key is absent, reading it
            // fails on the missing parameter.
            if( parameterSet[DeleteOrderItemConstants.TxtBinIdParameter].IsExist )
            {
                //Если указан идентификатор причины отмены, то остальные тоже должны быть указаны
                int txtBinId = parameterSet[DeleteOrderItemConstants.TxtBinIdParameter].AsInteger.IntValue;
                int cls = parameterSet[DeleteOrderItemConstants.TxtBinClsParameter].AsInteger.IntValue;
                int keyValue = parameterSet[DeleteOrderItemConstants.TxtBinKeyParameter].AsInteger.IntValue;
                cancelReasonInfo = new CancelReasonInfo( txtBinId, cls, keyValue );
            }

            // A null reason removes the position with no cancellation reason.
            MSUserSession.OrderEditState.RemoveItem( itemId, cancelReasonInfo );

            return this.PrepareDataSet( ResultCodesConstants.SuccessCode );
        }
    }
}
