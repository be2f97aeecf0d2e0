using System;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Execution;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ResponseParsing;
using DataColumn = System.Data.DataColumn;
using DataRow = System.Data.DataRow;
using DataSet = System.Data.DataSet;
using DataTable = System.Data.DataTable;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SessionSupport;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.CommonUnits.DataAccess;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport
{
    /// <summary>
    /// Менеджер по выполнению CashDeskExecutionHandler; 
    /// класс-диспетчер контроллеров над Entity в слой представления;
    /// </summary>
    internal abstract class MPCashDeskModuleExecutor : ModuleExecutorBase
    {
        /// <summary>
        /// Set on every call of the public ExecuteModule overload, so it holds the manager of the
        /// most recent request only.
        /// </summary>
        private IDbContextManager contextManager;

        /// <summary>
        /// Операция выполняющая обработку запроса
        /// </summary>
        /// <param name="parameterSet">Набор параметров</param>
        /// <param name="context">Контекст</param>
        public abstract DataSet ExecuteModule( ParameterSet parameterSet, IDbAccessContext context );

        protected MPCashDeskModuleExecutor( string eName, bool eIsPostModule )
            : base( eName, eIsPostModule )
        {
        }

        /// <summary>
        /// Valid only inside ExecuteModule; before the first call it is null.
        /// </summary>
        protected IDbContextManager ContextManager
        {
            get
            {
                return this.contextManager;
            }
        }

        /// <summary>
        /// Внешняя обертка для ExecuteModule.
        /// </summary>
        /// <param name="parameterSet">Набор параметров</param>
        /// <param name="context">Контекст</param>
        /// <param name="contextManager">Менеджер контекста. Используется в редких случаях, 
        /// когда результат выполнения операции надо найти на сервере в settingsManager, 
        /// получить соответсвующий контекст и работать с ним.</param>
        public DataSet ExecuteModule( ParameterSet parameterSet, IDbAccessContext context, IDbContextManager contextManager )
        {
            // The manager must be non-null because derived modules may read it through
            // ContextManager during execution.
            if ( contextManager == null )
            {
                throw new ArgumentNullException( "contextManager" );
            }

            // Stored before delegating so the abstract ExecuteModule can reach it without an extra
            // parameter.
            this.contextManager = contextManager;
            return ExecuteModule( parameterSet, context );
        }

        /// <summary>
        /// Сессия пользователя, удерживаемая между запросами;
        /// </summary>
        public UserSessionImplementation MSUserSession
        {
            get
            {
                return ( UserSessionImplementation )this.UserSession;
            }
        }

        /// <summary>
        /// Создать DataSet с кодом ответа и таблицей данных.
        /// </summary>
        /// <param name="resultCode">Код ответа.</param>
        /// <param name="table">Таблица данных.</param>
        protected DataSet PrepareDataSet( int resultCode, DataTable table )
        {
            // Note that the result code DataSet is built before the null check, so a null table
            // still throws without returning anything.
            DataSet resultDataSet = PrepareDataSet( resultCode );

            if ( table == null )
            {
                throw new ArgumentNullException( "table" );
            }

            // The table is copied because a DataTable can belong to only one DataSet, and renaming
            // the caller's table would change it.
            DataTable resultDataTable = table.Copy();
            // The response builder finds the data table by this fixed name.
            resultDataTable.TableName = ResponseConstants.resultTableName;
            resultDataSet.Tables.Add( resultDataTable );

            return resultDataSet;
        }

        /// <summary>
        /// Создать DataSet с кодом ответа.
        /// </summary>
        /// <param name="resultCode">Код ответа.</param>
        /// <returns></returns>
        protected DataSet PrepareDataSet( int resultCode )
        {
            // The result code travels as a one-row, one-column int table under the section name
            // the response parser expects.
            DataSet resultDataSet = new DataSet();
            DataTable resultCodeTable =
                new DataTable( WebPartCore.ResponseParsing.ResponseConstants.resultCodeSectionName );
            resultCodeTable.Columns.Add( new DataColumn(
                WebPartCore.ResponseParsing.ResponseConstants.resultCodeNodeName, typeof( int ) ) );

            DataRow resultCodeRow = resultCodeTable.NewRow();
            resultCodeRow[ 0 ] = resultCode;
            resultCodeTable.Rows.Add( resultCodeRow );

            resultDataSet.Tables.Add( resultCodeTable );

            return resultDataSet;
        }

        public override int HandleMandatoryParameterAbsence( RequestParameter parameter )
        {
            return ResultCodesConstants.MandatoryParameterAbsence;
        }

        /// <summary>
        /// Обработка ошибки парсинга параметра запроса.
        /// </summary>
        /// <param name="parameter">Параметр к которму произошла ошибка.</param>
        /// <returns>Код ошибки связанной с парсингом параметров.</returns>
        public override int HandleParameterParsing( RequestParameter parameter )
        {
            return ResultCodesConstants.ParameterParsingError;
        }

        #region Устаревший код
        /// <summary>
        /// The error flag on Obsolete makes any call a compile error; the bodies exist only so the
        /// signatures stay reserved.
        /// </summary>
        [Obsolete( "Do not use this method in MobileSteward Plugin", true )]
        protected DataSet PrepareTable( DataTable table )
        {
            throw new NotSupportedException();
        }

        [Obsolete( "Do not use this method in MobileSteward Plugin", true )]
        protected DataSet PrepareResultCode( int resultCode )
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
