using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.PluginParametersHelper;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SupportEntities;
using System.Collections.Generic;


namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
    /// <summary>
    /// Модмуль добавления позиции в заказ
    /// </summary>
    class AddOrderItem : LoginRequiredModuleExecutor
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public AddOrderItem()
            : base( AddOrderItemConstants.MethodName, true )
        {
        }


        /// <summary>
        /// The packs value is taken as a raw string and parsed below, not as a typed parameter.
        /// </summary>
        public override ParameterSet GetParameterSet()
        {
            List<RequestParameter> parameters = new List<RequestParameter>() 
			{ 
				new RequestParameter( AddOrderItemConstants.PacksParameter, RequestSet.All, true, false )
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
            RequestParameter packsParameter = parameterSet[ AddOrderItemConstants.PacksParameter ];
            // The string may describe several packs, but this module accepts exactly one.
            List<AddedPack> addedPacks = new List<AddedPack>( AddedPackesParameterHelper.CreatePacksFromParameterString( packsParameter.Value ) );

            // Zero packs or more than one is answered with a parsing error code rather than an
            // exception, and nothing is added to the order.
            if( addedPacks.Count != 1 )
            {
                return this.PrepareDataSet( ResultCodesConstants.ParameterParsingError );
            }

            // Only the single parsed pack is added; the new position row is returned to the
            // client.
            DataTable orderItemDataTable = MSUserSession.OrderEditState.AddOrderItem( addedPacks[ 0 ] );

            return this.PrepareDataSet( ResultCodesConstants.SuccessCode, orderItemDataTable );
        }
    }
}
