/*
 * Runs one module request: parameters are parsed from the URL and, for post modules, also from the
 * body. A subclass then queries the database, and the service's response builder turns the
 * resulting DataSet into the response string. Post modules get a post response; other modules get
 * a get response that also carries the parameters picked out by the requested set. A parsing
 * failure stops the request early with a post response built from a code the module executor
 * supplies.
 */
using System;
using System.Data;
using System.Text;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ApplicationLayer;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;

namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Execution
{
	public abstract class ExecutionHandlerBase : CommonModule
	{
		#region Fields

		/// <summary>
		/// Created only for non-post modules and null otherwise, so every use is guarded by an
		/// IsPostModule check.
		/// </summary>
		private SetParameter setParameter;

		private OrderParameter orderParameter;

		#endregion

		#region Constructors

		public ExecutionHandlerBase(ModuleExecutor eModuleExecutor, Guid eUserSessionGuid, ServicesFactory servicesFactory, Encoding bodyParameterEncoder)
			: base(eModuleExecutor, eUserSessionGuid, servicesFactory, bodyParameterEncoder)
		{
			// The encoding parameter is registered for every module, and its constructor flag is
			// true only for non-post modules.
			parameterSet.Add(new EncodingParameter(!baseModuleExecutor.IsPostModule));
			if (!this.baseModuleExecutor.IsPostModule)
			{
				setParameter = new SetParameter();
				orderParameter = new OrderParameter();
				parameterSet.Add(setParameter);
				parameterSet.Add(orderParameter);
			}
		}
		#endregion

		#region Private Memebrs

		protected override String StartExecution()
		{
			IResponseBuilder responseBuilder = servicesFactory.GetResponseBuilder(name);

			DataSet dataSet;
			ParameterSet changedParameterSet = null;

			try
			{
				ParseUrlParameters();
				if (baseModuleExecutor.IsPostModule)
				{
					ParseBodyParameters();
				}
			}
			catch (ParameterParsingException exc)
			{
				QuaneRen.Globals.Log.Write(String.Format(ExecutionStrings.ParameterParsingError, exc.RequestParameter.Name), QuaneRen.Globals.Log.MessageType.Debug, this);
				int code = baseModuleExecutor.HandleParameterParsing(exc.RequestParameter);
				// Even a non-post module answers a parsing error through BuildPostResponse, with
				// the executor's code in place of a DataSet.
				return responseBuilder.BuildPostResponse(code, name);
			}
			catch (ParameterAbsenceException exc)
			{
				QuaneRen.Globals.Log.Write(String.Format(ExecutionStrings.MandatoryParameterAbsence, exc.RequestParameter.Name), QuaneRen.Globals.Log.MessageType.Debug, this);
				int code = baseModuleExecutor.HandleMandatoryParameterAbsence(exc.RequestParameter);
				return responseBuilder.BuildPostResponse(code, name);
			}

			// Exceptions from the subclass query are not caught here and propagate to the caller.
			dataSet = ProceedDataBaseExecuting(parameterSet);

			if (!this.baseModuleExecutor.IsPostModule)
			{
				RequestSet set = setParameter.Set;
				changedParameterSet = parameterSet.GetSetParameters(set);
			}

			try
			{
				if (baseModuleExecutor.IsPostModule)
				{
					return responseBuilder.BuildPostResponse(dataSet, name);
				}
				else
				{
					return responseBuilder.BuildGetResponse(dataSet, changedParameterSet, name);
				}
			}
			catch (Exception exc)
			{
				QuaneRen.Globals.Log.Write(String.Format(ExecutionStrings.ResponseCreatingError, name), QuaneRen.Globals.Log.MessageType.MPError, this);
				// The builder's exception is wrapped, so the caller sees an MPException with the
				// original kept as its inner exception.
				throw new MP2003.Globals.MPException(String.Format(ExecutionStrings.ResponseCreatingError, name), exc);
			}
		}

		protected abstract DataSet ProceedDataBaseExecuting(ParameterSet parameterSet);
		#endregion
	}
}
