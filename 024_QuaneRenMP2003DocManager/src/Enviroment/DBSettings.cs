/*
 * A lazily created single instance supplies the database connection parameters read from file
 * settings, along with the minimum local database version 4.17. Each GetString call passes its
 * fallback value as the second argument.
 */
using System;
using System.Text;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DBManager.Updater;

namespace QuaneRen.MP2003.DocManager.Enviroment
{
    internal class DBSettings : DBSettingsBase
    {
        static DBSettings settings;

        static object guard = new object();

        private DBSettings() { }

        public static DBSettings GetUniqueInstance()
        {
            // The lock makes the null check and the creation one step, so concurrent first calls
            // share one instance.
            lock (guard)
                if (settings == null)
                    settings = new DBSettings();

            return settings;
        }

        public override DBParam LoadDBSettings()
        {
            DBParam dbParam = new DBParam();

            // Enum.Parse ignores case, and a stored text that matches no DBType throws.
            dbParam.DBType = (DBType)Enum.Parse(typeof(DBType), FileSettings.GetString(DBConst.dbType, DBType.MSSQL2000.ToString()), true);
            dbParam.ServerLocation = FileSettings.GetString(DBConst.srvLocation, "127.0.0.1");
            dbParam.DBName = FileSettings.GetString(DBConst.dbName, "MobileDataServer");
            dbParam.Login = FileSettings.GetString(DBConst.login, "sa");
            dbParam.Password = FileSettings.GetString(DBConst.psw, "");

            return dbParam;
        }

        public override BaseVersion LocalDBMinVersion
        {
            // Each read builds a new BaseVersion object.
            get { return new BaseVersion(4, 17); }
        }
    }
}
