/*
 * Records a request to change a logged-in client's card: its name, password, payment flag or lock
 * flag. ExecuteModule checks the session, then the profile's LocalCardUpdate setting picks the
 * save path. LocalSave builds a LocalRequest aimed at the monitoring system, and BackSave builds a
 * BackRequest. Both create the request and skip saving when none of the four optional fields was
 * sent. Otherwise SetRequest adds one item per sent field before the gateway saves the request.
 * Once the caller is logged in, the answer is always the success code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DbAccess;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ApplicationLayer;
using QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;

namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ModulesImplementation
{
    /// <summary>
    /// Создаёт запрос на изменение данных карты клиента
    /// </summary>
    internal sealed class SetCard : BaseModule
    {
        public SetCard()
            : base(SetCardConstants.ModuleName, false)
        { }

        public override ParameterSet GetParameterSet()
        {
            var parametersEnumeration = new List<RequestParameter>()
            {
				new IntegerParameter(SetCardConstants.SAreaId, RequestSet.All, true, true),
				new RequestParameter(SetCardConstants.CardIdParameterName, RequestSet.All, true, true),
				new RequestParameter(SetCardConstants.PasswordParameterName, RequestSet.All, false, true),
				new RequestParameter(SetCardConstants.CardNameParameterName, RequestSet.All, false, true),
				new BooleanParameter(SetCardConstants.IsPaymentParameterName, RequestSet.All, false, true),
				new BooleanParameter(SetCardConstants.IsLockedParameterName, RequestSet.All, false, true)
            };

            return new ParameterSet(parametersEnumeration);
        }

        public override DataSet ExecuteModule(ParameterSet parameterSet, IDbContextManager dbContextManager)
        {
            // A caller without a session gets the authentication code, and no request is built.
            if (!IsSessionRegistered)
            {
                return PrepareDataSet(GlobalConstants.AuthenticationIsNeeded);
            }
            if (ServicesLauncher.Instance.ProfileController.LocalCardUpdate)
            {
                return LocalSave(parameterSet, dbContextManager);
            }
            return BackSave(parameterSet, dbContextManager);
        }

        public DataSet BackSave(ParameterSet parameterSet, IDbContextManager dbContextManager)
        {
            BackRequestGateway gateway = new BackRequestGateway(dbContextManager, new AllowAllPermissionChecker());
            int salesAreaId = parameterSet[SetCardConstants.SAreaId].AsInteger.IntValue;
            // The request is created with the sales area and system id before the empty check
            // below. A request with no changes is therefore built but never passed to Save.
            BackRequest request = gateway.CreateNew(salesAreaId, ServicesLauncher.Instance.SystemId);
            request.RequestType = (int)RequestType.SetCard;

            // When none of name, payment flag, lock flag or password was sent, there is nothing to
            // change, and success is returned without saving.
            if (!parameterSet[SetCardConstants.IsPaymentParameterName].IsExist &&
                !parameterSet[SetCardConstants.IsLockedParameterName].IsExist &&
                !parameterSet[SetCardConstants.CardNameParameterName].IsExist &&
                !parameterSet[SetCardConstants.PasswordParameterName].IsExist)
            {
                return PrepareDataSet(GlobalConstants.SuccessCode);
            }

            SetRequest(request, parameterSet);
            gateway.Save(request);
            return PrepareDataSet(GlobalConstants.SuccessCode);
        }



        public DataSet LocalSave(ParameterSet parameterSet, IDbContextManager dbContextManager)
        {
            LocalRequestGateway gateway = new LocalRequestGateway(dbContextManager, new AllowAllPermissionChecker());
            int salesAreaId = parameterSet[SetCardConstants.SAreaId].AsInteger.IntValue;
            LocalRequest request = gateway.CreateNew(salesAreaId, ServicesLauncher.Instance.SystemId);
            request.RequestType = (int)RequestType.SetCard;
            // Apart from the gateway and request types, this differs from BackSave only in
            // addressing the local request to the monitoring system.
            request.TargetSystem = TargetSystemConsts.Monitoring;
            if (!parameterSet[SetCardConstants.IsPaymentParameterName].IsExist &&
                !parameterSet[SetCardConstants.IsLockedParameterName].IsExist &&
                !parameterSet[SetCardConstants.CardNameParameterName].IsExist &&
                !parameterSet[SetCardConstants.PasswordParameterName].IsExist)
            {
                return PrepareDataSet(GlobalConstants.SuccessCode);
            }

            SetRequest(request, parameterSet);
            gateway.Save(request);
            return PrepareDataSet(GlobalConstants.SuccessCode);
}

        /// <summary>
        /// Both save paths pass their request here as a RequestBase, so the item list is built the
        /// same way for back and local requests. Client and card ids are always added, and the
        /// optional fields follow in a fixed order. For example, a request that sends only
        /// IsLocked=true yields the items ClientID, CardID and IsLocked, with the flag converted by
        /// BoolToDbData.
        /// </summary>
        private void SetRequest(RequestBase request, ParameterSet parameterSet)
        {
            // The client id is taken from the session, not from the request parameters.
            int clientId = UserIdentifier;
            request.AddRequestItem(new RequestItem(RequestItemType.ClientID, clientId));

            // The card id is passed on as the parameter's text value, without conversion.
            string cardId = parameterSet[SetCardConstants.CardIdParameterName].Value;
            request.AddRequestItem(new RequestItem(RequestItemType.CardID, cardId));

            if (parameterSet[SetCardConstants.CardNameParameterName].IsExist)
            {
                String cardName = parameterSet[SetCardConstants.CardNameParameterName].Value;
                request.AddRequestItem(new RequestItem(RequestItemType.CardName, cardName));
            }

            if (parameterSet[SetCardConstants.IsPaymentParameterName].IsExist)
            {
                bool isPayment = parameterSet[SetCardConstants.IsPaymentParameterName].AsBoolean.BooleanValue;
                request.AddRequestItem(new RequestItem(RequestItemType.IsPayment, DataMapperHelper.BoolToDbData(isPayment)));
            }

            if (parameterSet[SetCardConstants.IsLockedParameterName].IsExist)
            {
                bool isLocked = parameterSet[SetCardConstants.IsLockedParameterName].AsBoolean.BooleanValue;
                request.AddRequestItem(new RequestItem(RequestItemType.IsLocked, DataMapperHelper.BoolToDbData(isLocked)));
            }

            if (parameterSet[SetCardConstants.PasswordParameterName].IsExist)
            {
                String password = parameterSet[SetCardConstants.PasswordParameterName].Value;
                request.AddRequestItem(new RequestItem(RequestItemType.CardPassword, password));
            }
        }
    }
}
