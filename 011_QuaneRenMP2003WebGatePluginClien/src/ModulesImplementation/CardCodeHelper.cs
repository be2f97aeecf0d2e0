/*
 * Static lookups used by the check modules to tell whether a card code, client group, client email
 * or client phone is already present in the database. The card and group checks ask an executor
 * for matching rows, while the email and phone checks load every client and scan them.
 */
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DbExecutors;
using System;
using QuaneRen.MP2003.DbAccess;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.Entities;


namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ModulesImplementation
{
    internal static class CardCodeHelper
    {
        public static bool CheckCardCodeExistance(string cardCode, IDbContextManager dbContextManager)
        {
            if(cardCode == null)
            {
                throw new ArgumentNullException("cardCode");
            }

            DCardDbExecutor executor = new DCardDbExecutor(dbContextManager, false);
            // Any row returned by LoadByCode means the code exists.
            return executor.LoadByCode(cardCode).Rows.Count > 0;
        }

        public static bool CheckGroupExistance(int groupID, IDbContextManager dbContextManager)
        {
            ClientGroupDbExecutor executor = new ClientGroupDbExecutor(dbContextManager, false);
            return executor.LoadByID(groupID).Rows.Count > 0;
        }

        public static bool CheckClientEmail(string email, IDbContextManager dbContextManager)
        {
            ClientGateway gate = new ClientGateway(dbContextManager, new AllowAllPermissionChecker());
            // Every client is loaded and the scan stops at the first match, so the work grows with
            // the number of clients.
            Client[] clients = gate.LoadAll();

            foreach(Client client in clients)
            {
                // String == compares ordinally and is case-sensitive, so an address differing only
                // in letter case is not a match; a null email matches a client whose Email is
                // null.
                if (client.Email == email)
                {
                    return true;
                }
            }

            return false;
        }

        public static bool CheckClientPhone(string phone, IDbContextManager dbContextManager)
        {
            ClientGateway gate = new ClientGateway(dbContextManager, new AllowAllPermissionChecker());
            Client[] clients = gate.LoadAll();

            foreach (Client client in clients)
            {
                if (client.Phone == phone)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
