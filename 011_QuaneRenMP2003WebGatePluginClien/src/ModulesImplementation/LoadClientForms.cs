/*
 * Loads the client forms for an area id given in the request and returns the rows with the success
 * code. An unregistered session gets only the authentication-needed code.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ModulesImplementation
{
	#region Using

	using System;
	using System.Data;
	using System.Collections.Generic;
	using CommonUnits.DataAccess;
	using Globals;
	using QuaneRen.Globals;
	using DbExecutors;
	using ClientFormsPluginConstants;
	using WebPartCore.EntityUnits;

	#endregion

	/// <summary>
	/// Предоставляет функциональность для модуля загрузки информационной формы.
	/// </summary>
	internal sealed class LoadClientForms : BaseModule
	{
		#region Constructors

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="LoadClientForms"/>.
		/// </summary>
		public LoadClientForms()
			: base(LoadClientFormsConstants.ModuleName, false)
		{ }

		#endregion

		#region Methods

		/// <summary>
		/// Возвращает набор параметров, используемых при передаче запроса через GET.
		/// </summary>
		/// <returns>Набор параметров, которые используются при передаче запроса через GET.</returns>
		public override ParameterSet GetParameterSet()
		{
			var list = new List<RequestParameter>
			{
				new IntegerParameter(LoadClientFormsConstants.SAreaId, RequestSet.All, true, true)
			};

			return new ParameterSet(list);
		}

		/// <summary>
		/// Предоставляет функциональность для создания запроса.	
		/// </summary>
		/// <param name="parameterSet">Набор параметров модуля.</param>
		/// <param name="dbContextManager">Менеджер контекстов.</param>
		/// <returns>Результат запроса, оформленный в виде представления <see cref="DataSet"/>.</returns>
		public override DataSet ExecuteModule(ParameterSet parameterSet, IDbContextManager dbContextManager)
		{
			if (!IsSessionRegistered)
			{
				return PrepareDataSet(GlobalConstants.AuthenticationIsNeeded);
			}

			// The time is read from the server's local clock at call time and passed to the
			// executor as the ToLogDate string, not as a DateTime.
			string nowDateTime = DateTimeHelper.ToLogDate(DateTime.Now);

			// The area id is the only input taken from the request, and UserIdentifier is never
			// read, so the returned forms do not depend on which client is logged in.
			int serviceAreaId = parameterSet[LoadClientFormsConstants.SAreaId].AsInteger.IntValue;

			var clientFormExecutor = new ClientFormDbExecutor(dbContextManager, false);
			DataTable dt = clientFormExecutor.Load(serviceAreaId, nowDateTime);

			return PrepareDataSet(GlobalConstants.SuccessCode, dt);
		}

		#endregion
	}
}
