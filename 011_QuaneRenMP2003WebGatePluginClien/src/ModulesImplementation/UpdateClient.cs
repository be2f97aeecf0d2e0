/*
 * Module that records a client-update request instead of changing the client directly.
 * ExecuteModule first requires a registered session. Then, depending on the profile's
 * LocalClientUpdate flag, it builds either a local request aimed at the PC checkout system or a
 * back request through the matching gateway. Both paths create the request for the sale area given
 * in the parameters and the launcher's system id, and mark it as an UpdateClient request. They
 * fill it in SetRequest with the user id and whichever client fields were sent, save it and return
 * the success code.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.Entities;

using CommonStrings = QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants.UpdateClientConstants;

namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ModulesImplementation
{
	/// <summary>
	/// Модуль, обновляющий информацию о клиенте.
	/// Контроль по версиям данных отсутствует.
	/// </summary>
	internal sealed class UpdateClient: BaseModule
	{
		public UpdateClient():
			base(CommonStrings.ModuleName, false)
		{
		}

		/// <summary>
		/// Declares the seven accepted request parameters. The sale area id is the only one built
		/// as an IntegerParameter with its third argument true, and it is read without an IsExist
		/// check in both save paths.
		/// </summary>
		public override WebPartCore.EntityUnits.ParameterSet GetParameterSet()
		{
			WebGate.Plugin.WebPartCore.EntityUnits.ParameterSet parameterSet =
				new QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits.ParameterSet(
					new List<WebGate.Plugin.WebPartCore.EntityUnits.RequestParameter>() {
						new WebPartCore.EntityUnits.RequestParameter(
							CommonStrings.ClientName, 
							WebGate.Plugin.WebPartCore.EntityUnits.RequestSet.All, 
							false, true),
						new WebPartCore.EntityUnits.BooleanParameter(
							CommonStrings.BlockingFlag,
							WebGate.Plugin.WebPartCore.EntityUnits.RequestSet.All,
							false, true),
						new WebPartCore.EntityUnits.IntegerParameter(
							CommonStrings.SAreaId,
							WebGate.Plugin.WebPartCore.EntityUnits.RequestSet.All,
							true, true),
						new WebPartCore.EntityUnits.RequestParameter(
							CommonStrings.EMail, 
							WebGate.Plugin.WebPartCore.EntityUnits.RequestSet.All, 
							false, true),
						new WebPartCore.EntityUnits.RequestParameter(
							CommonStrings.Phone, 
							WebGate.Plugin.WebPartCore.EntityUnits.RequestSet.All, 
							false, true),
						new WebPartCore.EntityUnits.RequestParameter(
							CommonStrings.Birthday, 
							WebGate.Plugin.WebPartCore.EntityUnits.RequestSet.All, 
							false, true),
						new WebPartCore.EntityUnits.RequestParameter(
							CommonStrings.GroupId, 
							WebGate.Plugin.WebPartCore.EntityUnits.RequestSet.All, 
							false, true)
			});

			return parameterSet;
		}

		public override System.Data.DataSet ExecuteModule(
			WebPartCore.EntityUnits.ParameterSet parameterSet,
			CommonUnits.DataAccess.IDbContextManager dbContextManager)
		{
			// Without a registered session no request is created, and the result only carries the
			// authentication-needed code.
			if (!IsSessionRegistered)
				return PrepareDataSet(ClientFormsPluginConstants.GlobalConstants.AuthenticationIsNeeded);

			if(ApplicationLayer.ServicesLauncher.Instance.ProfileController.LocalClientUpdate)
				return LocalSave(parameterSet, dbContextManager);
			else
				return BackSave(parameterSet, dbContextManager);
		}

		public System.Data.DataSet BackSave(WebGate.Plugin.WebPartCore.EntityUnits.ParameterSet parameterSet,
			CommonUnits.DataAccess.IDbContextManager dbContextManager)
		{
			DbAccess.BackRequestGateway backRequestGateway = new DbAccess.BackRequestGateway(
					dbContextManager, new CommonUnits.Permissions.AllowAllPermissionChecker());

			// создаём заявку
			int saleAreaId = parameterSet[CommonStrings.SAreaId].AsInteger.IntValue;
			// The sale area and the launcher's SystemId are fixed at creation. The request type is
			// set afterwards and the client fields only in SetRequest, all before the single Save
			// call.
			BackRequest request = backRequestGateway.CreateNew(
				saleAreaId, ApplicationLayer.ServicesLauncher.Instance.SystemId);
			request.RequestType = (int)Globals.RequestType.UpdateClient;

			SetRequest(request, parameterSet);

			backRequestGateway.Save(request);

			return PrepareDataSet(ClientFormsPluginConstants.GlobalConstants.SuccessCode);
		}

		public System.Data.DataSet LocalSave(WebGate.Plugin.WebPartCore.EntityUnits.ParameterSet parameterSet,
			CommonUnits.DataAccess.IDbContextManager dbContextManager)
		{
			DbAccess.LocalRequestGateway localRequestGateway = new DbAccess.LocalRequestGateway(
					dbContextManager, new CommonUnits.Permissions.AllowAllPermissionChecker());

			// создаём заявку
			int saleAreaId = parameterSet[CommonStrings.SAreaId].AsInteger.IntValue;
			LocalRequest request = localRequestGateway.CreateNew(
				saleAreaId, ApplicationLayer.ServicesLauncher.Instance.SystemId);
			request.RequestType = (int)Globals.RequestType.UpdateClient;
			// Only the local path sets TargetSystem; BackSave does not touch it.
			request.TargetSystem = (int)Globals.SystemType.PcCheckout;

			SetRequest(request, parameterSet);

			localRequestGateway.Save(request);

			return PrepareDataSet(ClientFormsPluginConstants.GlobalConstants.SuccessCode);
		}

		/// <summary>
		/// Always adds the user id of the calling session first, then one item per client field
		/// present in the parameters, so an absent field adds nothing to the request. For example,
		/// a call with only ClientName and SAreaId=5 gives a request for sale area 5 holding just
		/// UserId and ClientName items.
		/// </summary>
		private void SetRequest(RequestBase request, WebGate.Plugin.WebPartCore.EntityUnits.ParameterSet parameterSet)
		{
			int userIdentifier = UserIdentifier;
			request.AddRequestItem(new RequestItem(RequestItem.RequestField.UserId, userIdentifier));

			if (parameterSet[CommonStrings.ClientName].IsExist)
			{
				string clientName = parameterSet[CommonStrings.ClientName].Value;
				request.AddRequestItem(new RequestItem(RequestItem.RequestField.ClientName, clientName));
			}

			if (parameterSet[CommonStrings.GroupId].IsExist)
			{
				string clientGroupId = parameterSet[CommonStrings.GroupId].Value;
				request.AddRequestItem(new RequestItem(RequestItem.RequestField.ClientGroupId, clientGroupId));
			}

			if (parameterSet[CommonStrings.BlockingFlag].IsExist)
			{
				// The blocking flag is the only field converted, via BoolToDbData, before storing;
				// name, group id, e-mail, phone and birthday go in as the raw string values
				// received.
				bool blockingFlag = parameterSet[CommonStrings.BlockingFlag].AsBoolean.BooleanValue;
				request.AddRequestItem(new RequestItem(RequestItem.RequestField.ClientBlocked,
					CommonUnits.DataAccess.DataMapperHelper.BoolToDbData(blockingFlag)));
			}

			if (parameterSet[CommonStrings.EMail].IsExist)
				request.AddRequestItem(new RequestItem(RequestItem.RequestField.ClientEMail,
					parameterSet[CommonStrings.EMail].Value));

			if (parameterSet[CommonStrings.Phone].IsExist)
				request.AddRequestItem(new RequestItem(RequestItem.RequestField.ClientPhone,
					parameterSet[CommonStrings.Phone].Value));

			if (parameterSet[CommonStrings.Birthday].IsExist)
				request.AddRequestItem(new RequestItem(RequestItem.RequestField.ClientBirthday,
					parameterSet[CommonStrings.Birthday].Value));
		}
	}
}
