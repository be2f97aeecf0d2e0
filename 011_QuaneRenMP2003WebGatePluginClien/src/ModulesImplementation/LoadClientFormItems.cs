/*
 * Builds one form's questionnaire as filled in by the session's client. It loads the form's items
 * and the client's stored values for that form, merges them by form and item id in
 * CreateFromLists, and maps the merged list into a DataTable. Every item of the form appears in
 * the result, whether the client filled it in or not.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ModulesImplementation
{
	#region Using

	using System.Data;
	using System.Collections.Generic;
	using CommonUnits.DataAccess;
	using DbExecutors;
	using Entities;
	using DbMappers;
	using ClientFormsPluginConstants;
	using ClientFormsPluginConstants.Entities;
	using WebPartCore.EntityUnits;

	#endregion

	/// <summary>
	/// Предоставляет функциональность для модуля загрузки записей информационной формы.
	/// </summary>
	internal sealed class LoadClientFormItems : BaseModule
	{
		#region Constructors

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="LoadClientFormItems"/>.
		/// </summary>
		public LoadClientFormItems()
			: base(LoadClientFormItemsConstants.ModuleName, false)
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
				new IntegerParameter(LoadClientFormItemsConstants.ClientFormIdParameterName, RequestSet.All, true, true)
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

			int clientId = UserIdentifier;

			// The form id is the only declared parameter and is mandatory; the client id comes
			// from the session.
			int fromClientFormId = parameterSet[LoadClientFormItemsConstants.ClientFormIdParameterName].AsInteger.IntValue;

			var clientFormItemsExecutor = new ClientFormItemsDbExecutor(dbContextManager, false);
			IEnumerable<ClientFormItems> clientFormItems = ClientFormItemsMapper.CreateFromTable(clientFormItemsExecutor.Load(fromClientFormId));

			var clientFormPropertyExecutor = new ClientFormPropertyDbExecutor(dbContextManager, false);
			// Properties are loaded by both client and form, so the merge below only sees this
			// client's values for this form.
			IEnumerable<ClientFormProperty> clientFormProperty = ClientFormPropertyMapper.CreateFromTable(clientFormPropertyExecutor.Load(clientId, fromClientFormId));

			DataTable dt = ClientFormItemMapper.CreateClientFormItemTable(CreateFromLists(clientId, clientFormItems, clientFormProperty));

			return PrepareDataSet(GlobalConstants.SuccessCode, dt);
		}

		/// <summary>
		/// Возвращает объединенный список информационных полей анкет.
		/// </summary>
		/// <param name="clientId">Идентификатор клиента.</param>
		/// <param name="formItems">Список информационных полей анкет.</param>
		/// <param name="properties">Список заполненных информационных полей анкет для клиента.</param>
		/// <returns>Объединенный список информационных полей анкет.</returns>
		private IEnumerable<ClientFormItem> CreateFromLists(int clientId, IEnumerable<ClientFormItems> formItems, IEnumerable<ClientFormProperty> properties)
		{
			var clientFormItemList = new List<ClientFormItem>();

			// The outer loop fixes the result order to the order of the loaded form items. Each
			// item scans all properties, so the cost is items times properties.
			foreach (ClientFormItems formItem in formItems)
			{
				// Null marks an item with no stored value. When several properties match, each one
				// overwrites the previous, so the last match wins. Example: items (5,1) and (5,2)
				// with a single property (5,2,"blue") give the values null and "blue".
				string value = null;
				foreach (ClientFormProperty prop in properties)
				{
					if (prop.ClientFormID == formItem.ClientFormID && prop.ClientFormItemID == formItem.ClientFormItemID)
					{
						value = prop.ClientPropertyValue;
					}
				}
				var clientFormItem = new ClientFormItem(clientId, formItem.ClientFormID, formItem.ClientFormItemID,
					formItem.OrderNumber, formItem.ClientFormItem, formItem.IsRequired, value);
				clientFormItemList.Add(clientFormItem);
			}

			return clientFormItemList;
		}

		#endregion
	}
}
