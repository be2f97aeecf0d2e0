/*
 * Returns every client row from ClientDbExecutor.LoadAll with the success code to any registered
 * session. Without a registered session it returns only the authentication-needed code and creates
 * no executor.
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
	/// Предоставляет функциональность для модуля загрузки всех клиентов.
	/// </summary>
	internal sealed class GetAllClients : BaseModule
	{
		#region Constructors

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="GetAllClients"/>.
		/// </summary>
		public GetAllClients()
			: base(GetAllClientsConstants.ModuleName, false)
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
			var clientExe = new ClientDbExecutor(dbContextManager, false);
			// No request parameters or session identifier are used, so every registered caller
			// receives the same full table.
			DataTable dt = clientExe.LoadAll();
			return PrepareDataSet(GlobalConstants.SuccessCode, dt);
		}

		#endregion
	}
}
