/*
 * Holds the plugin's constant names and defaults: setting keys, default connection values, the URL
 * and XML names used on each request, and the column names of the CONNECTION, QUERY and
 * PLUGINPARAM tables. Several column names are built by joining a table name with a suffix, so
 * changing a TableName also changes the columns built from it.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WGMPState.Service
{
    public class PluginConst
    {
        /// <summary>
        /// Name of the URL parameter that WGMPState.Execute reads as the access marker.
        /// </summary>
        public static readonly string AccessMarker = "AccessID";
        public static readonly string SectionName = "Results";
        /// <summary>
        /// QueryExecutor uses this as a prefix for result tables that have no name, adding the
        /// table's index, for example "ResultTable0".
        /// </summary>
        public static readonly string DefaultTableName = @"ResultTable";
        public static readonly string DefaultLocation = "127.0.0.1";
        public static readonly string DefaultLogin = "sa";
        public static readonly string DefaultOnlineLocation = "127.0.0.1";
        public static readonly string DefaultOnlinePort = @"2003";
        public static readonly int DefaultOnlineTimeout = 10;
        public static readonly string DataServerDBName = @"DataServer";
        public static readonly string MobileDataServerDBName = @"MobileDataServer";
        public static readonly string UsePool = "UsePool";
        public static readonly string CashProfileID = "CashProfileID";

    }

    public class ConnectionTable
    {
        public static readonly string TableName = "CONNECTION"; 
        /// <summary>
        /// Static initializers run in text order, so TableName must stay above this line. This
        /// evaluates to "CONNECTIONID".
        /// </summary>
        public static readonly string ConnectionID = TableName + "ID";
        public static readonly string ConnectionName = TableName + "NAME";
        public static readonly string DBType = "DBTYPE";
        public static readonly string Location = "LOCATION";
        public static readonly string DBName = "DBNAME";
        public static readonly string Login = "LOGIN";
        public static readonly string Password = "PASSWORD";
        public static readonly string UsePool = "USEPOOL";
    }

    public class QueryTable
    {
        public static readonly string TableName = "QUERY";
        public static readonly string QueryID = TableName + @"" + "ID";
        public static readonly string QueryName = TableName + @"" + "NAME";
        /// <summary>
        /// Built from ConnectionTable.TableName, so this is "CONNECTIONID", the same name as
        /// ConnectionTable.ConnectionID.
        /// </summary>
        public static readonly string ConnectionID = ConnectionTable.TableName + @"" + "ID";
        public static readonly string IsActive = "ISACTIVE";
        public static readonly string Markers = "MARKERS";
        public static readonly string Description = @"" + "DESCRIPTION";

    }

    public class PluginParamTable
    {
        /// <summary>
        /// The empty strings add nothing, so this is "PLUGINPARAM" and the columns below are
        /// "PLUGINPARAMKEY" and "PLUGINPARAMVALUE".
        /// </summary>
        public static readonly string TableName = @"PLUGIN" + @"" + "PARAM";
        public static readonly string PluginParamKey = TableName + @"" + "KEY";
        public static readonly string PluginParamValue = TableName + @"" + "VALUE";
    }
}
