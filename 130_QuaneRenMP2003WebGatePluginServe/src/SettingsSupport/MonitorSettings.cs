/*
 * Holds the database connection settings the monitor uses (server, database name, login, password
 * and an integrated-security flag) as a serializable object with defaults for a fresh instance.
 * Clone builds a new instance, lets the base class copy its own state into it, then copies the
 * five fields declared here.
 */
using System;

using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.SettingsSupport;

namespace QuaneRen.MP2003.WebGate.Plugin.ServerMonitorPlugin.SettingsSupport
{
    [Serializable]
    public class MonitorSettings : BasicSettings, System.ICloneable
    {
        /// <summary>
        /// These initializers supply the defaults that SettingsConsumer.DefaultSettings hands out,
        /// since it returns a freshly constructed instance.
        /// </summary>
        private string serverName = "127.0.0.1";
        private string dataBaseName = "DataServer";
        private string login = "sa";
        private string password = "";
        private bool useIntegratedSecurity = false;

        public MonitorSettings()
        {
        }

        public string ServerName
        {
            get 
            { 
                return serverName; }

            set 
            { 
                serverName = value; }
        }

        public string DataBaseName
        {
            get 
            { 
                return dataBaseName; }

            set 
            { 
                dataBaseName = value; }
        }

        public string Login
        {
            get 
            { 
                return login; }

            set 
            { 
                login = value; }
        }

        public string Password
        {
            get 
            { 
                return password; }

            set 
            { 
                password = value; }
        }

        public bool UseIntegratedSecurity
        {
            get
            {
                return useIntegratedSecurity;
            }

            set
            {
                useIntegratedSecurity = value;
            }
        }

        #region ICloneable Members

        public override object Clone()
        {
            MonitorSettings copyItem = new MonitorSettings();

            // The base copy runs first; any field added to this class must also be copied below,
            // or clones will carry the defaults instead of the source's value.
            base.Clone(copyItem);

            copyItem.serverName = serverName;
            copyItem.dataBaseName = dataBaseName;
            copyItem.login = login;
            copyItem.password = password;
            copyItem.useIntegratedSecurity = useIntegratedSecurity;

            return copyItem;
        }

        #endregion
    }
}
