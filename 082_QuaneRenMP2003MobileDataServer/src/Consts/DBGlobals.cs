/*
 * Holds the table and column names of the three MDS tables as constants. Client builds its INSERT
 * and UPDATE text from the MDSCLIENT names and also uses them as query parameter names. Renaming
 * one of them therefore changes both the SQL column and the parameter key bound to it.
 */
namespace QuaneRen.MP2003.MobileDataServer.Consts
{
    internal static class DBGlobals
    {
        internal static class MDSCFG
        {
            internal const string TableName = "MDSCFG";
            internal const string CFGKey = "CFGKEY";
            internal const string CFGValue = "CFGVALUE";
        }

        internal static class MDSCLIENT
        {
            internal const string TableName = "MDSCLIENT";
            internal const string MDSClientId = "MDSCLIENTID";
            internal const string ClientName = "CLIENTNAME";
            internal const string ClientState = "CLIENTSTATE";
            internal const string ClientSAreaId = "CLIENTSAREAID";
        }

        internal static class MDSCONNECTION
        {
            internal const string TableName = "MDSCONNECTION";
            internal const string MDSConnectionId = "MDSCONNECTIONID";
            internal const string ConnectionType = "CONNECTIONTYPE";
            internal const string ConnectionState = "CONNECTIONSTATE";
            internal const string ConnectionParameter = "CONNECTIONPARAMETER";
        }
    }
}
