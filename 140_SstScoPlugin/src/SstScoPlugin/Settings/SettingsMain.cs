using System;
using System.Data;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Wrappers;
using MDSICheckCfg = QuaneRen.MP2003.Globals.SyncConst.MDSICheckCfg;
using MDSCfg = QuaneRen.MP2003.Globals.SyncConst.MDSCfg;

namespace SstScoPlugin.Settings
{
    /// <summary>
    /// Настройки сервера кассы самообслуживания, как у плагина SCO (123): строки MDSICHECKCFG
    /// (профиль, порт, торговая зона, касса, протокол) и адрес сервера данных из MDSCFG.
    /// </summary>
    public class SettingsMain
    {
        readonly IMPDataBase _baseAccessor;

        public SettingsMain(IMPDataBase baseAccessor)
        {
            _baseAccessor = baseAccessor;
        }

        /// <summary>Кассовый профиль (не задан - null).</summary>
        public int? CashProfileId { get; set; }

        /// <summary>Порт TCP-сервера.</summary>
        public int ServerPort { get; set; }

        public int SareaId { get; set; }

        public int SystemId { get; set; }

        /// <summary>Адрес сервера данных, host:port.</summary>
        public string DataServerAdress { get; set; }

        /// <summary>Протоколировать обмен с кассой.</summary>
        public bool IsLoging { get; set; }

        /// <summary>Устройства берутся из кассового профиля.</summary>
        public DevicesSettingInfo DevicesSetting => new DevicesSettingInfo();

        /// <summary>
        /// Загружает настройки из базы данных.
        /// </summary>
        public void Load()
        {
            DataTable dirSettings;
            lock (_baseAccessor)
            {
                dirSettings = _baseAccessor.GetDir(MDSICheckCfg.TableName);
            }
            var profileId = Value(dirSettings, MDSICheckCfg.ScoPluginProfileId, MDSICheckCfg.Value);
            CashProfileId = profileId is DBNull ? null : (int?)Convert.ToInt32(profileId);
            var port = Value(dirSettings, MDSICheckCfg.ScoPluginProfileServerPortNumber, MDSICheckCfg.Value);
            ServerPort = port is DBNull ? 8998 : Convert.ToInt32(port);
            var sareaId = Value(dirSettings, MDSICheckCfg.ScoPluginProfileSareaId, MDSICheckCfg.Value);
            SareaId = sareaId is DBNull ? 1 : Convert.ToInt32(sareaId);
            var systemId = Value(dirSettings, MDSICheckCfg.ScoPluginProfileSystemId, MDSICheckCfg.Value);
            SystemId = systemId is DBNull ? 1 : Convert.ToInt32(systemId);
            var isLoging = Value(dirSettings, MDSICheckCfg.ScoPluginProfileIsLoging, MDSICheckCfg.Value);
            IsLoging = isLoging is DBNull ? true : Convert.ToBoolean(isLoging);

            lock (_baseAccessor)
            {
                dirSettings = _baseAccessor.GetDir(MDSCfg.TableName);
            }
            var host = Value(dirSettings, 32, MDSCfg.CfgValue);
            var hostPort = Value(dirSettings, 33, MDSCfg.CfgValue);
            DataServerAdress = (host is DBNull ? "127.0.0.1" : Convert.ToString(host)) + ":" + (hostPort is DBNull ? "2003" : Convert.ToString(hostPort));
        }

        private static object Value(DataTable table, object key, string column)
        {
            var row = table.Rows.Find(key);
            return row == null ? DBNull.Value : row[column];
        }
    }
}
