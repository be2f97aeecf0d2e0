using System;
using System.Data;
using System.Collections.Generic;

using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;


namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
    /// <summary>
    /// Модуль входа в режим просмотра заказов стола
    /// </summary>
    class EnterTableViewState : LoginRequiredModuleExecutor
    {
        /// <summary>
        /// Static, so it is one lock shared by every session and instance of this module.
        /// </summary>
        private static object enterTableLocker = new Object();

        /// <summary>
        /// Конструктор
        /// </summary>
        public EnterTableViewState()
            : base( EnterTableViewStateConstants.MethodName, false )
        {
        }


        public override ParameterSet GetParameterSet()
        {
            List<RequestParameter> parameters = new List<RequestParameter>() 
			{ 
				new IntegerParameter( EnterTableViewStateConstants.HallIdParameter ),
                new IntegerParameter( EnterTableViewStateConstants.TableIdParameter )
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
            // Entering a table is serialized across all sessions, so two requests for the same
            // table cannot run their entry steps at the same time.
            lock( enterTableLocker )
            {
                int hallId = parameterSet[EnterTableViewStateConstants.HallIdParameter].AsInteger.IntValue;
                int tableId = parameterSet[EnterTableViewStateConstants.TableIdParameter].AsInteger.IntValue;

                MSUserSession.EnterTableViewState( hallId, tableId, context );

                return this.PrepareDataSet( ResultCodesConstants.SuccessCode );
            }
        }
    }
}
