/*
 * Loads the card rows of the client bound to the current session and returns them with the success
 * code. When no session is registered, it returns only the authentication-needed code.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ModulesImplementation
{
	#region Using

	using System.Data;
	using CommonUnits.DataAccess;
	using DbExecutors;
	using ClientFormsPluginConstants;
	using WebPartCore.EntityUnits;

	#endregion

	/// <summary>
	/// Предоставляет функциональность для модуля загрузки карт клиента.
	/// </summary>
	internal sealed class GetCards : BaseModule
	{
		#region Constructors

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="GetCards"/>.
		/// </summary>
		public GetCards()
			: base(GetCardsConstants.ModuleName, false)
		{ }

		#endregion

		#region Methods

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

			//Параметров нет
			int clientId = UserIdentifier;
			var dCardExe = new DCardDbExecutor(dbContextManager, false);
			// The client id is the session's UserIdentifier, not a request parameter, so this
			// module only ever reads cards for the session's own client.
			DataTable dt = dCardExe.LoadByClientID(clientId);

			return PrepareDataSet(GlobalConstants.SuccessCode, dt);
		}

		#endregion
	}
}
