/*
 * Runs one module request end to end. It parses URL parameters, plus body parameters for POST
 * modules, and turns parsing failures into result codes. It then executes the module on a database
 * context manager leased from the shared pool and builds a POST or GET response from the resulting
 * DataSet. The module is held both by the base class as baseModuleExecutor and in this class's own
 * field, and the two are used interchangeably.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ModulesImplementation
{
	#region Using

	using System;
	using System.Data;
	using System.Text;
	using CommonUnits.DataAccess;
	using CommonUnits.MonitoredPoolSupport;
	using Globals;
	using QuaneRen.Globals;
	using WebPartCore.ApplicationLayer;
	using WebPartCore.EntityUnits;
	using WebPartCore.Execution;
	using ApplicationLayer;

	#endregion

	/// <summary>
	/// Предоставляет функциональность для порождения модуля.
	/// </summary>
	internal class ExecutionHandler : CommonModule
	{
		#region Members

		/// <summary>
		/// Собственно, модуль c исполняемым кодом.
		/// </summary>
		private BaseModule _moduleExecutor;

		#endregion

		#region Constructors

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="ExecutionHandler"/>.
		/// </summary>
		/// <param name="eModuleExecutor">Модуль c исполняемым кодом.</param>
		/// <param name="eUserSessionGuid">Идентификатор сессии пользователя.</param>
		/// <param name="servicesFactory">Фабрика сервисов.</param>
		/// <param name="bodyParameterEncoder">Кодировщик тела запроса.</param>
		public ExecutionHandler(BaseModule eModuleExecutor,
			Guid eUserSessionGuid,
			ServicesFactory servicesFactory,
			Encoding bodyParameterEncoder)
			: base(eModuleExecutor, eUserSessionGuid, servicesFactory, bodyParameterEncoder)
		{
			_moduleExecutor = eModuleExecutor;

			// The encoding parameter receives true for GET modules and false for POST modules.
			this.parameterSet.Add(new EncodingParameter(!baseModuleExecutor.IsPostModule));
		}

		#endregion

		#region Methods

		/// <summary>
		/// Выполняет логику модуля, формирует результат.
		/// </summary>
		/// <returns>Результат запроса, оформленный в виде строки, пригодной для передачи по HTTP.</returns>
		protected override string StartExecution()
		{
			IResponseBuilder responseBuilder = servicesFactory.GetResponseBuilder(name);

			try
			{
				// Both kinds of parsing failure answer through BuildPostResponse, even for a GET
				// module, with the code chosen by the module's own handler for the offending
				// parameter.
				ParseUrlParameters();

				if (baseModuleExecutor.IsPostModule)
				{
					base.ParseBodyParameters();
				}
			}
			catch (ParameterParsingException pe)
			{
				Log.Write(string.Format(CultureStrings.ParameterParsingError, pe.RequestParameter.Name), Log.MessageType.Warning, this);
				int parameterParsingCode = baseModuleExecutor.HandleParameterParsing(pe.RequestParameter);

				return responseBuilder.BuildPostResponse(parameterParsingCode, name);
			}
			catch (ParameterAbsenceException ae)
			{
				Log.Write(string.Format(CultureStrings.MandatoryParameterAbsence, ae.RequestParameter.Name), Log.MessageType.Warning, this);
				int parameterAbsenceCode = baseModuleExecutor.HandleMandatoryParameterAbsence(ae.RequestParameter);

				return responseBuilder.BuildPostResponse(parameterAbsenceCode, name);
			}

			DataSet resultingDataSet = null;

			// The lease ends when this block ends. On a data access error, NeedToRemoveFromPool is
			// set before the exception is rethrown, so no response is built; any other exception
			// leaves the flag unset.
			using (var monitor = ServicesLauncher.Instance.DbContextManagerPool.CreateMonitoredLeasePoolBounder())
			{
				try
				{
					resultingDataSet = _moduleExecutor.ExecuteModule(parameterSet, monitor.MonitoredPooledItem);
				}
				catch (MPDataAccessException dae)
				{
					Log.Write(dae, this);
					monitor.NeedToRemoveFromPool = true;

					throw;
				}
			}

			ParameterSet parameters = null;

			try
			{
				if (baseModuleExecutor.IsPostModule)
				{
					return responseBuilder.BuildPostResponse(resultingDataSet, name);
				}

				return responseBuilder.BuildGetResponse(resultingDataSet, parameters, name);
			}
			catch (Exception e)
			{
				Log.Write(string.Format(CultureStrings.ResponseCreatingError, name), Log.MessageType.Error, this);

				// Any failure while building the response is logged and rethrown as MPException,
				// with the same message and the original exception as the inner one.
				throw new MPException(string.Format(CultureStrings.ResponseCreatingError, name), e);
			}
		}

		#endregion
	}
}
