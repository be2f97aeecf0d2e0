/*
 * Stores a logged-in client's answers to a questionnaire. The answers arrive as XML in one
 * parameter and are read into the mapper's base table. They are turned into ClientFormItemBase
 * objects and then into ClientFormResultItems pairs of item id and value. A cash profile privilege
 * then decides the save path: the local gateway, with the result marked for the monitoring system,
 * or the regular result gateway. The client id always comes from the session, never from the
 * request.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DbAccess;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCashDesk.DataAccess.Common;
using QuaneRen.MP2003.ProcessingCashDesk.DBExecutors;
using QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ApplicationLayer;
using QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants;
using QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants.Entities;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;

namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ModulesImplementation
{
	/// <summary>
	/// Сохраняет ответы клиента на анкету
	/// </summary>
	internal sealed class SaveClientFormItem : BaseModule
	{
		public SaveClientFormItem()
			: base(SaveClientFormItemConstants.ModuleName, true)
		{
		}

		public override ParameterSet GetParameterSet()
		{
			var parametersEnumeration = new List<RequestParameter>()
			{
				new IntegerParameter(SaveClientFormItemConstants.SAreaId, RequestSet.All, true, true),
				new RequestParameter(SaveClientFormItemConstants.ItemsParameterName, RequestSet.All, true, false),
				new IntegerParameter(SaveClientFormItemConstants.ClientFormIDParameterName, RequestSet.All, true, true)
			};

			return new ParameterSet(parametersEnumeration);
		}

		public override DataSet ExecuteModule(ParameterSet parameterSet, IDbContextManager dbContextManager)
		{
			// Without a registered session nothing is parsed or saved, and the caller is told to
			// authenticate.
			if (!IsSessionRegistered)
			{
				return PrepareDataSet(GlobalConstants.AuthenticationIsNeeded);
			}
			int clientId = UserIdentifier;

			TextReader reader = new StringReader(parameterSet[SaveClientFormItemConstants.ItemsParameterName].Value);
			DataTable table = ClientFormItemMapper.ClientFormItemsBaseTable;
			// ReadXml loads the items parameter's text into a table with the mapper's columns.
			// Text that is not valid XML makes this call throw.
			table.ReadXml(reader);
			List<ClientFormItemBase> clientFormItems = new List<ClientFormItemBase>(ClientFormItemMapper.CreateBaseItemsFromTable(table));
			// An empty answer list counts as success, and no result record is created.
			if (clientFormItems.Count < 1)
			{
				return PrepareDataSet(GlobalConstants.SuccessCode);
			}

			List<ClientFormResultItems> resultItems = 
				new List<ClientFormResultItems>(clientFormItems.Count);

			foreach (ClientFormItemBase formItem in clientFormItems)
			{
				ClientFormResultItems resultItem = 
					new ClientFormResultItems(formItem.ClientFormItemId, formItem.Value);
				resultItems.Add(resultItem);
			}

			int profile = ServicesLauncher.Instance.ProfileController.ProfileId;

			CashProfilePvgDbExecutor cppExec =
				new CashProfilePvgDbExecutor(dbContextManager, false);

			// The privilege row for the current profile must exist. A missing row aborts the save
			// with an exception rather than a result code.
			DataTable resTable = cppExec.Load(profile, ProfilePvgs.CheckLocalCardUpdate);
			if (resTable.Rows.Count < 1)
			{
				throw new InvalidOperationException(CultureStrings.UnableToLoadProfileSettings);
			}
			
			// Only a privilege value equal to ProfilePvgModes.LocalMode selects the local path.
			// Any other value goes to ClientFormResultGateway.
			bool isLocalSave = Convert.ToInt32(resTable.Rows[0][SyncConst.CashProfilePvg.CashProfilePvgValue]) ==
							   ProfilePvgModes.LocalMode;
			int salesAreaId = parameterSet[SaveClientFormItemConstants.SAreaId].AsInteger.IntValue;
			// Both branches fill the same fields from the request and the session, and stamp
			// FillTime with the server's local clock at save time.
			if (!isLocalSave)
			{
				ClientFormResultGateway gateway = new ClientFormResultGateway(dbContextManager, new AllowAllPermissionChecker());
				ClientFormResult result = gateway.CreateNew(salesAreaId, ServicesLauncher.Instance.SystemId);
				result.ClientFormID = parameterSet[SaveClientFormItemConstants.ClientFormIDParameterName].AsInteger.IntValue;
				result.ClientID = clientId;
				result.FillTime = DateTime.Now;
				result.AddRangeResultItem(resultItems);
				gateway.Save(result);
			}
			else
			{
				LocalClientFormResultGateway gateway = new LocalClientFormResultGateway(dbContextManager, new AllowAllPermissionChecker());
				LocalClientFormResult result = gateway.CreateNew(salesAreaId, ServicesLauncher.Instance.SystemId);
				result.ClientFormID = parameterSet[SaveClientFormItemConstants.ClientFormIDParameterName].AsInteger.IntValue;
				result.ClientID = clientId;
                result.TargetSystem = TargetSystemConsts.Monitoring;
				result.FillTime = DateTime.Now;
				result.AddRangeResultItem(resultItems);
				gateway.Save(result);
			}
			return PrepareDataSet(GlobalConstants.SuccessCode);
		}
	}
}
