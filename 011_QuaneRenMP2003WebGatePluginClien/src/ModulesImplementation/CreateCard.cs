/*
 * Module that records a request to create a virtual card rather than creating the card directly.
 * After checking that the session is registered, it chooses between a local request aimed at DCard
 * and a back request, depending on the profile's LocalCardUpdate flag. Both paths create the
 * request for the given SArea id and the launcher's system id, mark it as virtual card creation,
 * fill its items through SetRequest and save it. The result is a success-code DataSet, or an
 * authentication code when no session is registered.
 */
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using System.Data;
using QuaneRen.MP2003.DbExecutors;
using QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ResponseParsing;
using QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ApplicationLayer;
using QuaneRen.MP2003.DbAccess;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;
using System.Collections.Generic;

namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ModulesImplementation
{
    internal sealed class CreateCard : BaseModule
    {
        public CreateCard()
            :
            base(CreateCardConstants.ModuleName, false)
        {
        }

        public override ParameterSet GetParameterSet()
        {
            List<RequestParameter> parameters = new List<RequestParameter>();
            // SAreaId and the two flags are typed parameters; SetRequest later reads them through
            // AsInteger and AsBoolean.
            parameters.Add(new IntegerParameter(CreateCardConstants.SAreaIdParameterName, RequestSet.All, true, true));
            parameters.Add(new RequestParameter(CreateCardConstants.CardCodeParameterName, RequestSet.All, true, true));
            parameters.Add(new RequestParameter(CreateCardConstants.PasswordParameterName, RequestSet.All, false, true));
            parameters.Add(new RequestParameter(CreateCardConstants.CardNameParameterName, RequestSet.All, false, true));
            parameters.Add(new BooleanParameter(CreateCardConstants.IsPaymentParameterName, RequestSet.All, false, true));
            parameters.Add(new BooleanParameter(CreateCardConstants.IsLockedParameterName, RequestSet.All, false, true));
            return new ParameterSet(parameters);
        }

        public override DataSet ExecuteModule(ParameterSet parameterSet, IDbContextManager dbContextManager)
        {
            // Checked before any database work, so an unregistered caller gets
            // AuthenticationIsNeeded and no request is written.
            if (!IsSessionRegistered)
            {      
               return PrepareDataSet(GlobalConstants.AuthenticationIsNeeded);
            }

            // The profile setting picks the storage: true goes to LocalSave, false to BackSave.
            if(ServicesLauncher.Instance.ProfileController.LocalCardUpdate)
            {
                return LocalSave(parameterSet, dbContextManager);
            }

            return BackSave(parameterSet, dbContextManager);
        }

        /// <summary>
        /// Does not check the session itself; ExecuteModule does that before calling it.
        /// </summary>
        public DataSet BackSave(ParameterSet parameterSet, IDbContextManager dbContextManager)
        {
            BackRequestGateway gate = new BackRequestGateway(dbContextManager, new AllowAllPermissionChecker());

            // The integer value of SAreaId is the first argument of CreateNew, together with the
            // system id held by the ServicesLauncher singleton.
            int sareaId = parameterSet[CreateCardConstants.SAreaIdParameterName].AsInteger.IntValue;

            BackRequest request = gate.CreateNew(sareaId, ServicesLauncher.Instance.SystemId);
            request.RequestType = (int)RequestTypes.VirtualCardCreation;

            SetRequest(request, parameterSet);

            // Save runs only after SetRequest, so the stored request already carries all its
            // items.
            gate.Save(request);

            return PrepareDataSet(GlobalConstants.SuccessCode);
        }

        public DataSet LocalSave(ParameterSet parameterSet, IDbContextManager dbContextManager)
        {
            LocalRequestGateway gate = new LocalRequestGateway(dbContextManager, new AllowAllPermissionChecker());

            int sareaId = parameterSet[CreateCardConstants.SAreaIdParameterName].AsInteger.IntValue;

            LocalRequest request = gate.CreateNew(sareaId, ServicesLauncher.Instance.SystemId);
            request.RequestType = (int)RequestTypes.VirtualCardCreation;
            // Unlike the back request, a local request also names its target system, here DCard.
            request.TargetSystem = (int)DistributedSystems.DCard;

            SetRequest(request, parameterSet);

            gate.Save(request);

            return PrepareDataSet(GlobalConstants.SuccessCode);
        }

        /// <summary>
        /// Shared by both save paths through the RequestBase type. Operator id and card code are
        /// always added, while password, card name and the two flags are added only when the
        /// request carried them.
        /// </summary>
        private void SetRequest(RequestBase request, ParameterSet parameterSet)
        {
            {
                // The operator is the user identifier of the current module session, not a request
                // parameter.
                int operatorId = this.UserIdentifier;
                request.AddRequestItem(new RequestItem((int)RequestItemTypes.VirtualCardCreation.OperatorID, operatorId));
            }
            {
                string cardCode = parameterSet[CreateCardConstants.CardCodeParameterName].Value;
                request.AddRequestItem(new RequestItem((int)RequestItemTypes.VirtualCardCreation.CardCode, cardCode));
            }

            // IsExist guards each optional item, so an absent parameter adds no item at all rather
            // than an empty one.
            if(parameterSet[CreateCardConstants.PasswordParameterName].IsExist)
            {
                string password = parameterSet[CreateCardConstants.PasswordParameterName].Value;
                request.AddRequestItem(new RequestItem((int)RequestItemTypes.VirtualCardCreation.Password, password));
            }

            if(parameterSet[CreateCardConstants.CardNameParameterName].IsExist)
            {
                string cardName = parameterSet[CreateCardConstants.CardNameParameterName].Value;
                request.AddRequestItem(new RequestItem((int)RequestItemTypes.VirtualCardCreation.CardName, cardName));
            }

            if(parameterSet[CreateCardConstants.IsPaymentParameterName].IsExist)
            {
                bool isPay = parameterSet[CreateCardConstants.IsPaymentParameterName].AsBoolean.BooleanValue;
                // Booleans go through DataMapperHelper.BoolToDbData, so the item holds the
                // database form of the flag, not the bool itself.
                request.AddRequestItem(new RequestItem((int)RequestItemTypes.VirtualCardCreation.IsPayment, DataMapperHelper.BoolToDbData(isPay)));
            }

            if (parameterSet[CreateCardConstants.IsLockedParameterName].IsExist)
            {
                bool isLock = parameterSet[CreateCardConstants.IsLockedParameterName].AsBoolean.BooleanValue;
                request.AddRequestItem(new RequestItem((int)RequestItemTypes.VirtualCardCreation.IsLock, DataMapperHelper.BoolToDbData(isLock)));
            }
        }
    }
}
