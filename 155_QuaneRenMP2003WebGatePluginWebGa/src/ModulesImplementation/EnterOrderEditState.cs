using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SupportEntities;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using System.Collections.Generic;


namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
    /// <summary>
    /// Модуль входа в режим редактирования заказа
    /// </summary>
    class EnterOrderEditState : LoginRequiredModuleExecutor
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public EnterOrderEditState()
            : base( EnterOrderEditStateConstants.MethodName, false )
        {
        }


        /// <summary>
        /// All three parameters are optional: an order number opens an existing order, a chair
        /// number creates a new one.
        /// </summary>
        public override ParameterSet GetParameterSet()
        {
            List<RequestParameter> parameters = new List<RequestParameter>() 
			{ 
                new IntegerParameter( EnterOrderEditStateConstants.OrderNumberParameter, RequestSet.All, false, true ),
                new IntegerParameter( EnterOrderEditStateConstants.ChairNumberParameter, RequestSet.All, false, true ),
                new BooleanParameter( EnterOrderEditStateConstants.NeedToExitToHallViewState, RequestSet.All, false, true )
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
            RequestParameter backToHallParameter = parameterSet[EnterOrderEditStateConstants.NeedToExitToHallViewState];
            // A missing flag counts as false.
            bool needToExitToHall = backToHallParameter.IsExist && backToHallParameter.AsBoolean.BooleanValue;
            
            // If both numbers are sent the order number wins and the chair number and exit flag
            // are ignored.
            if( parameterSet[EnterOrderEditStateConstants.OrderNumberParameter].IsExist )
            {
                int orderNumber = parameterSet[EnterOrderEditStateConstants.OrderNumberParameter].AsInteger.IntValue;
                MSUserSession.EnterOrderEditState( orderNumber );
            }
            else if( parameterSet[EnterOrderEditStateConstants.ChairNumberParameter].IsExist )
            {
                int chairNumber = parameterSet[EnterOrderEditStateConstants.ChairNumberParameter].AsInteger.IntValue;
                // The exit flag is used only when creating an order.
                MSUserSession.EnterOrderCreateState( chairNumber, needToExitToHall );
            }
            else
            {
                // With neither number the session state is left unchanged and the client gets the
                // missing-parameter code instead of an exception.
                QuaneRen.Globals.Log.Write( "Для перехода в режим создания заказа необходимо указать номер места за столиком",
                                   QuaneRen.Globals.Log.MessageType.Trace, this );
                return this.PrepareDataSet( ResultCodesConstants.MandatoryParameterAbsence );
            }

            return this.PrepareDataSet( ResultCodesConstants.SuccessCode );
        }
    }
}
