/*
 * Keys of database settings; with no access modifier, the enum is internal.
 */
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.MobileDataServer.Settings
{
    enum DataBaseSettingsKeys
    {
        ServerName, 
        DBName, 
        Login, 
        Password, 
        DBType
    }
}
