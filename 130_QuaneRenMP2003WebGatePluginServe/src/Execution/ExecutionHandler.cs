/*
 * Runs one monitor module request from start to finish. It parses URL parameters, and body
 * parameters for post modules, into the inherited parameter set. It then executes the module
 * against a database accessor leased from a monitored pool and turns the resulting DataSet into a
 * response string through the response builder. A parameter failure stops the request early and
 * returns a post response carrying an HTTP code chosen by the ModuleExecutor. Data access and
 * response-building failures propagate as exceptions. The executor given at construction decides
 * whether body parameters are parsed and which response shape is built.
 */
using System;
using System.Text;
using System.Data;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Execution;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ApplicationLayer;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

using QuaneRen.MP2003.CommonUnits.MonitoredPoolSupport;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.Execution
{
    /// <summary>
    /// Implement behavior for the Monitor Plugin module execution.
    /// </summary>
    internal class ExecutionHandler : CommonModule
    {
        #region Fields

        /// <summary>
        /// Same executor handed to the base constructor; StartExecution uses it for IsPostModule,
        /// the two parameter error handlers and ExecuteModule.
        /// </summary>
        ModuleExecutor moduleExecutor;

        #endregion

        #region Constructors

        public ExecutionHandler(ModuleExecutor eModuleExecutor,
            Guid eUserSessionGuid, ServicesFactory servicesFactory, 
            Encoding bodyParameterEncoder) :
            base(eModuleExecutor, eUserSessionGuid, servicesFactory, bodyParameterEncoder)
        {
            moduleExecutor = eModuleExecutor;
            // Every handler gets an extra EncodingParameter, whose flag is true exactly when the
            // module is not a post module.
            parameterSet.Add(new EncodingParameter(!eModuleExecutor.IsPostModule));
        }

        #endregion

        /// <summary>
        /// Method binds with ServicesFactory whose are passed from plugin
        /// and returns res of execution of monitor module.
        /// </summary>
        protected override string StartExecution()
        {            
            #region Parameter checks and response builder creation

            // Created before parsing so that the parameter-error branches below can still return a
            // response.
            IResponseBuilder builder = servicesFactory.GetResponseBuilder(name);

            try
            {
                ParseUrlParameters();
                if (moduleExecutor.IsPostModule)
                    ParseBodyParameters();
            }
            catch (ParameterParsingException e)
            {
                Log.Write(String.Format(CultureStrings.ParameterParsingError, e.RequestParameter.Name),
                                   Log.MessageType.Information, this);
                
                // After a parsing failure the module is never executed; the executor maps the
                // offending parameter to the HTTP code that is sent back.
                int httpResponseCode = moduleExecutor.HandleParameterParsing(e.RequestParameter);
                return builder.BuildPostResponse(httpResponseCode, name);
            }
            catch (ParameterAbsenceException e)
            {
                Log.Write(String.Format(CultureStrings.MandatoryParameterAbsence, e.RequestParameter.Name),
                          Log.MessageType.Information, this);

                int httpResponseCode = moduleExecutor.HandleMandatoryParameterAbsence(e.RequestParameter);
                return builder.BuildPostResponse(httpResponseCode, name);
            }

            #endregion

            #region Execution of the module

            DataSet moduleExecutionResult;
            // Disposing the bounder at the end of the using block releases the leased accessor.
            // Setting NeedToRemoveFromPool before rethrowing a DataAccessException marks that
            // accessor for removal. Any other exception type leaves the flag unset.
            using (MonitoredLeasePoolBounder<IDbAccessor> bounder =
                        servicesFactory.GetPooledAccessor())
            {
                try
                {
                    moduleExecutionResult =
                        moduleExecutor.ExecuteModule(parameterSet, bounder.MonitoredPooledItem);
                }
                catch (DataAccessException)
                {
                    bounder.NeedToRemoveFromPool = true;
                    throw;
                }
            }
            ParameterSet statement = null;
            #endregion

            #region Response creating

            // Post modules get a post response built from the DataSet; all other modules get a get
            // response.
            try
            {
                // мы только трансформируем данные на основании параметров запроса, 
                // не производя никаких изменений. 
                
                if (moduleExecutor.IsPostModule)
                    return builder.BuildPostResponse(moduleExecutionResult,name);
                else
                    return builder.BuildGetResponse(moduleExecutionResult, statement, name);
            }
            catch (Exception e)
            {
                Log.Write(
                    String.Format(CultureStrings.ResponseCreatingError, name),
                    Log.MessageType.Error, this);
                // Any builder failure is logged as an error first, then rethrown wrapped with the
                // original as inner exception.
                throw new MPException(String.Format(CultureStrings.ResponseCreatingError, name), e);
            }

            #endregion
        }
    }
}
