using System;
using System.Collections.Generic;

using System.Data;

using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SupportEntities;

using QuaneRen.Globals.Units;
using QuaneRen.MP2003.DataProviders;

using QuaneRen.MP2003.Globals;

using QuaneRen.MP2003.Globals.ServiceInterfaces;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
    /// <summary>
    /// Модмуль добавления тарифицируемой позиции в заказ
    /// </summary>
    class AddTarificationItem : LoginRequiredModuleExecutor
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public AddTarificationItem()
            : base( AddTarificationItemConstants.MethodName, false )
        {
        }


        /// <summary>
        /// Only the article id is passed; the pack and quantity are chosen on the server.
        /// </summary>
        public override ParameterSet GetParameterSet()
        {
            List<RequestParameter> parameters = new List<RequestParameter>() 
			{ 
				new IntegerParameter( AddTarificationItemConstants.TarificationArtyIdParameter ) 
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
            int tarificationArtId = parameterSet[ AddTarificationItemConstants.TarificationArtyIdParameter ].AsInteger.IntValue;

            //Получить пакет
            string queryText = "SELECT {0} FROM {1} WHERE {2}={3}{2} AND {4} = 0 AND {5} = 1";
            queryText = string.Format( queryText, SyncConst.Pack.PackID, SyncConst.Pack.TableName, SyncConst.Pack.ArtID, QueryParam.ParamsPref,
                                       SyncConst.DelFlagField, SyncConst.Pack.IsDefault );
            
            QueryParamCollection parameters = new QueryParamCollection();
            parameters.Add( new QueryParam ( SyncConst.Pack.TableName, SyncConst.Pack.ArtID,  SyncConst.Pack.ArtID, tarificationArtId ) );
            
            PrepQuery prepQuery = new PrepQuery( queryText, parameters );

            DataTable packDataTable = context.ExecSql( prepQuery );

            // No default pack, or more than one, means no pack can be chosen without ambiguity, so
            // the operation fails with an OperationException instead of adding a position.
            if( packDataTable.Rows.Count != 1 )
            {
                throw new OperationException( CultureStrings.TarificationArtNotHasveDefaultPack );
            }

            //Сгенерировать добавляемый пакет
            int addedPackId = System.Convert.ToInt32( packDataTable.Rows[ 0 ][ SyncConst.Pack.PackID ] );
            // A time-billed position is always added with a quantity of one unit.
            Quantity quantity = new Quantity( 1, Quantity.QuantityTypes.Ed );
            AddedPack addedPack = new AddedPack( addedPackId, quantity );

            //Сгенерировать позицию
            DataTable orderItemDataTable = MSUserSession.OrderEditState.AddOrderItem( addedPack );

            return this.PrepareDataSet( ResultCodesConstants.SuccessCode, orderItemDataTable );

        }
    }
}
