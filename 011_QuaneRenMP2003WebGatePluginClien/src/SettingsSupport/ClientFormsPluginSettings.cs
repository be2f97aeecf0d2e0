/*
 * Serializable settings holder for the plugin, with one plain property each for the database
 * server, type, name, login and password, the integrated security choice and a profile id. Clone
 * builds a fresh instance and lets CloneTo copy the base settings and then every field into it.
 * XmlSerializer writes and reads these public read/write properties and uses the parameterless
 * constructor.
 */
using System;
using System.Data;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.SettingsSupport;
using QuaneRen.MP2003.Globals;
namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.SettingsSupport
{
    /// <summary>
    /// Содержит настройки плагина
    /// </summary>
    [Serializable]
    public class ClientFormsPluginSettings : BasicSettings, ICloneable
    {
        /// <summary>
        /// Field initializers give every new instance the loopback server, the listed database
        /// type, database name and login; SettingsConsumer.DefaultSettings is built from this
        /// constructor.
        /// </summary>
        private string serverName = "127.0.0.1";
        private QuaneRen.MP2003.Globals.DBType dbType = QuaneRen.MP2003.Globals.DBType.MSSQL;
        private string dataBaseName = "MobileDataServer";
        private string login = "sa";
        private string password = "";

        /// <summary>
        /// These two have no initializer, so integrated security starts false and the profile id
        /// starts at 0.
        /// </summary>
        private bool useIntegratedSecurity;
        private int profileId;

        public ClientFormsPluginSettings()
            : base()
        {
        }

        public string ServerName
        {
            get { return serverName; }
            set { serverName = value; }
        }
        public QuaneRen.MP2003.Globals.DBType DbType
        {
            get { return dbType; }
            set { dbType = value; }
        }
        public string DataBaseName
        {
            get { return dataBaseName; }
            set { dataBaseName = value; }
        }
        public string Login
        {
            get { return login; }
            set { login = value; }
        }
        public string Password
        {
            get { return password; }
            set { password = value; }
        }
        public bool UseIntegratedSecurity
        {
            get { return useIntegratedSecurity; }
            set { useIntegratedSecurity = value; }
        }
        public int ProfileId
        {
            get { return profileId; }
            set { profileId = value; }
        }

        public void CloneTo(ClientFormsPluginSettings target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            // Base fields are copied first through the base Clone(target), then this class's own
            // fields.
            base.Clone(target);

            // Every field must appear in this list, or the clone keeps the default value for it.
            // Strings are immutable, so copying the reference is enough.
            target.serverName = this.serverName;
            target.dbType = this.dbType;
            target.dataBaseName = this.dataBaseName;
            target.login = this.login;
            target.password = this.password;
            target.useIntegratedSecurity = this.useIntegratedSecurity;
            target.profileId = this.profileId;
        }

        /// <summary>
        /// Returns object to satisfy ICloneable; the result is always a ClientFormsPluginSettings.
        /// </summary>
        public override object Clone()
        {
            ClientFormsPluginSettings clone = new ClientFormsPluginSettings();
            this.CloneTo(clone);
            return clone;
        }
    }
}
