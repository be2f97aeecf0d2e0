/*
 * Runs one web request for a cash desk module. It parses URL parameters, and body parameters for
 * POST modules. A missing or malformed parameter is logged and answered with a result code from
 * the executor, not thrown. Otherwise it leases a pooled context manager through a bounder, opens
 * a data access context, runs the executor with both and disposes them. It then formats the
 * resulting DataSet as a POST or GET response.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport
{
    using System;
    using WebPartCore.Execution;
    using WebPartCore.EntityUnits;
    using WebPartCore.ApplicationLayer;
    using Globals;
    using System.Data;
    using CommonUnits.DataAccess;
    using ApplicationLayer;
    using CommonUnits.MonitoredPoolSupport;

    internal class MPCashDeskExecutionHandler : CommonModule
    {
        private MPCashDeskModuleExecutor moduleExecutor;

        public MPCashDeskExecutionHandler( MPCashDeskModuleExecutor eModuleExecutor, Guid eUserSessionGuid,
            ServicesFactory servicesFactory, System.Text.Encoding bodyParameterEncoder )
            : base( eModuleExecutor, eUserSessionGuid, servicesFactory, bodyParameterEncoder )
        {
            this.moduleExecutor = eModuleExecutor;
            // Every request's parameter set gets an EncodingParameter, whose argument is true only
            // for non-POST modules.
            this.parameterSet.Add( new EncodingParameter( !moduleExecutor.IsPostModule ) );
        }

        protected override string StartExecution()
        {
            IResponseBuilder responseBuilder = this.servicesFactory.GetResponseBuilder( this.name );

            DataSet resultDataSet;
            // Stays null in this method, so BuildGetResponse always receives null here.
            ParameterSet uploadableLists = null;

            try
            {
                //параметры в URL.
                //общие параметры, требующиеся в нескольких случаях.
                ParseUrlParameters();

                //параметры в теле запроса. Они нужны только для POST-вызовов.
                if ( moduleExecutor.IsPostModule )
                {
                    ParseBodyParameters();
                }
            }
            catch ( ParameterParsingException pE )
            {
                // Parsing errors end the request here, and the reply is built with
                // BuildPostResponse even for GET modules.
                QuaneRen.Globals.Log.Write( string.Format( CultureStrings.ParameterParsingError, pE.RequestParameter.Name ),
                    QuaneRen.Globals.Log.MessageType.Error, this );

                int resultCode = moduleExecutor.HandleParameterParsing( pE.RequestParameter );

                return responseBuilder.BuildPostResponse( resultCode, this.name );
            }
            catch ( ParameterAbsenceException prEx )
            {
                QuaneRen.Globals.Log.Write( string.Format( CultureStrings.MandatoryParameterAbsence,
                    prEx.RequestParameter.Name ), QuaneRen.Globals.Log.MessageType.Error, this );

                int resultCode = moduleExecutor.HandleMandatoryParameterAbsence( prEx.RequestParameter );

                return responseBuilder.BuildPostResponse( resultCode, this.name );
            }

            // используем пул в созданием контекста
            using ( MonitoredLeasePoolBounder<DbContextManager> contextManagerBounder =
                ServicesLauncher.Instance.ContextManagerPool.CreateMonitoredLeasePoolBounder() )
            using ( IDbAccessContext context = contextManagerBounder.MonitoredPooledItem.CreateContext() )
            {
                //Обращаемся к Бизнес-Слою и выполняем его команды.
                try
                {
                    // The executor receives the pooled manager as well as the context, for
                    // operations that need to work with the manager directly.
                    resultDataSet = moduleExecutor.ExecuteModule( this.parameterSet, context, contextManagerBounder.MonitoredPooledItem );
                }
                catch ( CommonUnits.DataAccess.MPDataAccessException dae )
                {
                    QuaneRen.Globals.Log.Write( dae, this );
                    // A data access failure marks the pooled manager for removal before the
                    // bounder is disposed; the exception is then rethrown, so no response is
                    // built. Other exceptions leave the flag unset.
                    contextManagerBounder.NeedToRemoveFromPool = true;

                    throw;
                }
            }

            try // используем наше форматирование
            {
                // POST modules get a POST-style response; GET modules also receive the uploadable
                // lists argument.
                if ( moduleExecutor.IsPostModule )
                {
                    return responseBuilder.BuildPostResponse( resultDataSet, this.name );
                }
                else
                {
                    return responseBuilder.BuildGetResponse( resultDataSet, uploadableLists, this.name );
                }
            }
            catch ( Exception ex )
            {
                // Any formatting failure is logged and rethrown as an MPException with the same
                // message and the original exception as its inner exception.
                QuaneRen.Globals.Log.Write( string.Format( CultureStrings.ResponseCreatingError, name ), QuaneRen.Globals.Log.MessageType.Normal, this );

                throw new Globals.MPException( string.Format( CultureStrings.ResponseCreatingError, name ), ex );
            }
        }
    }
}
