/*
 * Reads the session client's accounts from a remote account service rather than through the
 * database context. The server path and timeout are taken from the profile controller on each
 * call, and the accounts are mapped into a DataTable returned with the success code.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ModulesImplementation
{
	#region Using

	using System.Data;
	using System.Collections.Generic;
	using CommonUnits.DataAccess;
	using Entities;
	using ClientFormsPluginConstants;
	using ClientFormsPluginConstants.Entities;
	using WebPartCore.EntityUnits;
	using ProcessingCenter.Service;
	using ApplicationLayer;

	#endregion

	/// <summary>
	/// Предоставляет функциональность для модуля загрузки счетов.
	/// </summary>
	internal sealed class LoadAccounts : BaseModule
	{
		#region Constructors

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="LoadAccounts"/>.
		/// </summary>
		public LoadAccounts()
			: base(LoadAccountsConstants.ModuleName, false)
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

			int clientId = UserIdentifier;
			
			int serverTimeout = ServicesLauncher.Instance.ProfileController.RemoteServerTimeout;

			IAccountService accService = AccountFactory.CreateRemoteService(ServicesLauncher.Instance.ProfileController.RemoteServerPath, serverTimeout);

			// True is passed as the second argument; any exception from the remote call
			// propagates, since nothing here catches it.
			IEnumerable<Account> accounts = accService.LoadAccounts(clientId, true);

			// The enumeration is copied into a List, which is what the mapper is given.
			DataTable dt = ClientAccountMapper.CreateTable(new List<Account>(accounts));

			return PrepareDataSet(GlobalConstants.SuccessCode, dt);
		}

		#endregion
	}
}
