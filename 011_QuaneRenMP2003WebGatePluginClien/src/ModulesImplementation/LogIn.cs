/*
 * Opens a client session from a card code and an optional PIN. ExecuteModule looks the card up by
 * its code and checks the sent PIN against the one stored on the card. On success it passes the
 * card's client id to RegisterClientSession, which makes that client's session current and returns
 * the client's row with the success code. Every rejection returns the same login-failed code and
 * no table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DbExecutors;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;

namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ModulesImplementation
{
    /// <summary>
    /// Открывает сессию клиента по коду карты
    /// </summary>
    internal sealed class LogIn : BaseModule
    {
        public LogIn()
            : base(LogInConstants.ModuleName, false)
        {
        }

        public override ParameterSet GetParameterSet()
        {
            var parametersEnumeration = new List<RequestParameter>()
            {
				new RequestParameter(LogInConstants.CardCodeParameterName, RequestSet.All, true, true),
				new RequestParameter(LogInConstants.CardPinParameterName, RequestSet.All, false, true)
            };

            return new ParameterSet(parametersEnumeration);
        }

        public override DataSet ExecuteModule(ParameterSet parameterSet, IDbContextManager dbContextManager)
        {
            string cardCode = parameterSet[LogInConstants.CardCodeParameterName].Value;
            DCardDbExecutor cardExecuntor = new DCardDbExecutor(dbContextManager, false);
            DataTable cardTable = cardExecuntor.LoadByCode(cardCode);
            // An unknown card code gives the same failure as a wrong PIN. Only the first matching
            // row is used below.
            if (cardTable.Rows.Count == 0)
            {
                return PrepareDataSet(LogInConstants.LoginFailedCode);
            }

            // A stored PIN counts only when it is neither DBNull nor empty. The request must then
            // carry exactly that PIN: with 1234 stored, sending 1234 logs in, while sending 1235
            // or no PIN fails.
            if (cardTable.Rows[0][SyncConst.DCard.PINCode] != DBNull.Value && cardTable.Rows[0][SyncConst.DCard.PINCode].ToString() != string.Empty)
            {
                string cardPin = cardTable.Rows[0][SyncConst.DCard.PINCode].ToString();
                if (!parameterSet[LogInConstants.CardPinParameterName].IsExist || parameterSet[LogInConstants.CardPinParameterName].Value != cardPin)
                {
                    return PrepareDataSet(LogInConstants.LoginFailedCode);
                }

                return RegisterClientSession(Convert.ToInt32(cardTable.Rows[0][SyncConst.DCard.ClntID]), dbContextManager);
            }

            // A card with no stored PIN rejects any request that sends a PIN parameter.
            if (parameterSet[LogInConstants.CardPinParameterName].IsExist)
            {
                return PrepareDataSet(LogInConstants.LoginFailedCode);
            }

            return RegisterClientSession(Convert.ToInt32(cardTable.Rows[0][SyncConst.DCard.ClntID]), dbContextManager);
        }


        private DataSet RegisterClientSession(int clientId, IDbContextManager dbContextManager)
        {
            // When CheckUserSession accepts this client id, that session is made current.
            // Otherwise any registered session is unregistered first, and a new one is registered
            // for this client.
            if (CheckUserSession(clientId))
            {
                SetCurrentSession(clientId);
            }
            else
            {
                if (IsSessionRegistered)
                {
                    UnregisterSesison();
                }
                RegisterSession(clientId);
            }

            ClientDbExecutor clientExecuntor = new ClientDbExecutor(dbContextManager, false);
            DataTable clientTable = clientExecuntor.LoadByID(clientId);
            return PrepareDataSet(GlobalConstants.SuccessCode, clientTable);

        }
    }
}
