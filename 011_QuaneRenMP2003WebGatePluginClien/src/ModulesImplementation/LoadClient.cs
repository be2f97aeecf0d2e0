/*
 * Loads the row of the client bound to the current session through ClientDbExecutor.LoadByID and
 * returns it with the success code. An unregistered session gets only the authentication-needed
 * code.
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
	/// Предоставляет функциональность для модуля загрузки данных клиента.
	/// </summary>
	internal sealed class LoadClient : BaseModule
	{
		#region Constructors

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="LoadClient"/>.
		/// </summary>
		public LoadClient()
			: base(LoadClientConstants.ModuleName, false)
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
			var clientExe = new ClientDbExecutor(dbContextManager, false);
			// The id comes from UserIdentifier, so no parameters are declared. Whatever table
			// LoadByID returns, even an empty one, is sent back under the success code.
			DataTable dt = clientExe.LoadByID(clientId);

			return PrepareDataSet(GlobalConstants.SuccessCode, dt);
		}

		#endregion
	}
}
