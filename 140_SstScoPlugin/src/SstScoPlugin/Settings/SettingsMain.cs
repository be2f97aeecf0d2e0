/*
 * Reads the self-service register server's settings from two database directory tables into plain
 * properties. Load fetches the MDSICHECKCFG table under a lock on the accessor and looks up each
 * setting by its row key. A missing row or a null value falls back to a default, and each device
 * is assembled from five rows by Device. The data-server address then comes from two MDSCFG rows.
 * Callers use the properties only after Load, and DevicesSetting combines the device properties
 * into one object.
 */
using System;
using System.Data;
using QuaneRen.Devices;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Wrappers;
using MDSICheckCfg = QuaneRen.MP2003.Globals.SyncConst.MDSICheckCfg;
using MDSCfg = QuaneRen.MP2003.Globals.SyncConst.MDSCfg;

namespace SstScoPlugin.Settings
{
    /// <summary>
    /// Настройки сервера кассы самообслуживания, как у плагина SCO (123): строки MDSICHECKCFG
    /// (профиль, порт, торговая зона, касса, протокол, устройства) и адрес сервера данных из MDSCFG.
    /// </summary>
    public class SettingsMain
    {
        /// <summary>
        /// Database access, also used as the lock object for the GetDir calls, so that those reads
        /// do not overlap other code locking the same accessor.
        /// </summary>
        readonly IMPDataBase _baseAccessor;

        public SettingsMain(IMPDataBase baseAccessor)
        {
            _baseAccessor = baseAccessor;
        }

        /// <summary>Кассовый профиль (не задан - null).</summary>
        public int? CashProfileId { get; set; }

        /// <summary>Порт TCP-сервера.</summary>
        public int ServerPort { get; set; }

        /// <summary>
        /// Defaults to 1 when its row is missing or null.
        /// </summary>
        public int SareaId { get; set; }

        /// <summary>
        /// Defaults to 1 when its row is missing or null.
        /// </summary>
        public int SystemId { get; set; }

        /// <summary>Адрес сервера данных, host:port.</summary>
        public string DataServerAdress { get; set; }

        /// <summary>Протоколировать обмен с кассой.</summary>
        public bool IsLoging { get; set; }

        /// <summary>Чековый принтер (есть всегда, имя может быть пустым).</summary>
        public DeviceSettingInfo Printer { get; set; }

        /// <summary>Банковский терминал (есть всегда, имя может быть пустым).</summary>
        public DeviceSettingInfo BankTerminal { get; set; }

        /// <summary>Бонусный терминал, терминалы оплаты по QR, сертификатов, принтер отчётов: не заданы - null.</summary>
        public DeviceSettingInfo BonusTerminal { get; set; }

        /// <summary>
        /// Like the other optional devices, null when no driver name is stored.
        /// </summary>
        public DeviceSettingInfo PhoneQrTerminal { get; set; }

        public DeviceSettingInfo CashQrTerminal { get; set; }

        public DeviceSettingInfo CertificateTerminal { get; set; }

        public DeviceSettingInfo PrinterReport { get; set; }

        /// <summary>Устройства кассы, из которых строится её кассовый профиль.</summary>
        public DevicesSettingInfo DevicesSetting => new DevicesSettingInfo
        {
            PrinterSettings = Printer,
            BankTerminalSettings = BankTerminal,
            BonusTerminalSettings = BonusTerminal,
            PhoneQrTerminalSettings = PhoneQrTerminal,
            CashQrTerminalSettings = CashQrTerminal,
            CertificateTerminalSettings = CertificateTerminal,
            PrinterReportSettings = PrinterReport
        };

        /// <summary>
        /// Загружает настройки из базы данных.
        /// </summary>
        public void Load()
        {
            DataTable dirSettings;
            // Each directory table is fetched under the lock, but the rows are read afterwards
            // without it.
            lock (_baseAccessor)
            {
                dirSettings = _baseAccessor.GetDir(MDSICheckCfg.TableName);
            }
            var profileId = Value(dirSettings, MDSICheckCfg.ScoPluginProfileId, MDSICheckCfg.Value);
            // No profile row, or a null value, leaves CashProfileId null, and the service then
            // refuses to start.
            CashProfileId = profileId is DBNull ? null : (int?)Convert.ToInt32(profileId);
            var port = Value(dirSettings, MDSICheckCfg.ScoPluginProfileServerPortNumber, MDSICheckCfg.Value);
            // The port defaults to 8998 and logging defaults to true when their rows are missing.
            ServerPort = port is DBNull ? 8998 : Convert.ToInt32(port);
            var sareaId = Value(dirSettings, MDSICheckCfg.ScoPluginProfileSareaId, MDSICheckCfg.Value);
            SareaId = sareaId is DBNull ? 1 : Convert.ToInt32(sareaId);
            var systemId = Value(dirSettings, MDSICheckCfg.ScoPluginProfileSystemId, MDSICheckCfg.Value);
            SystemId = systemId is DBNull ? 1 : Convert.ToInt32(systemId);
            var isLoging = Value(dirSettings, MDSICheckCfg.ScoPluginProfileIsLoging, MDSICheckCfg.Value);
            IsLoging = isLoging is DBNull ? true : Convert.ToBoolean(isLoging);

            // The last argument, true, makes Printer and BankTerminal always non-null: with no
            // name row they get an empty DeviceName and default port values.
            Printer = Device(dirSettings, MDSICheckCfg.ScoPluginProfilePrinterName, MDSICheckCfg.ScoPluginProfilePrinterPortType,
                MDSICheckCfg.ScoPluginProfilePrinterPortNumber, MDSICheckCfg.ScoPluginProfilePrinterPortIp, MDSICheckCfg.ScoPluginProfilePrinterSettings, true);
            BankTerminal = Device(dirSettings, MDSICheckCfg.ScoPluginProfileBankTerminalName, MDSICheckCfg.ScoPluginProfileBankTerminalPortType,
                MDSICheckCfg.ScoPluginProfileBankTerminalPortNumber, MDSICheckCfg.ScoPluginProfileBankTerminalPortIp, MDSICheckCfg.ScoPluginProfileBankTerminalSettings, true);
            BonusTerminal = Device(dirSettings, MDSICheckCfg.ScoPluginProfileBonusTerminalName, MDSICheckCfg.ScoPluginProfileBonusTerminalPortType,
                MDSICheckCfg.ScoPluginProfileBonusTerminalPortNumber, MDSICheckCfg.ScoPluginProfileBonusTerminalPortIp, MDSICheckCfg.ScoPluginProfileBonusTerminalSettings, false);
            PhoneQrTerminal = Device(dirSettings, MDSICheckCfg.ScoPluginProfilePhoneQrTerminalName, MDSICheckCfg.ScoPluginProfilePhoneQrTerminalPortType,
                MDSICheckCfg.ScoPluginProfilePhoneQrTerminalPortNumber, MDSICheckCfg.ScoPluginProfilePhoneQrTerminalPortIp, MDSICheckCfg.ScoPluginProfilePhoneQrTerminalSettings, false);
            CashQrTerminal = Device(dirSettings, MDSICheckCfg.ScoPluginProfileCashQrTerminalName, MDSICheckCfg.ScoPluginProfileCashQrTerminalPortType,
                MDSICheckCfg.ScoPluginProfileCashQrTerminalPortNumber, MDSICheckCfg.ScoPluginProfileCashQrTerminalPortIp, MDSICheckCfg.ScoPluginProfileCashQrTerminalSettings, false);
            CertificateTerminal = Device(dirSettings, MDSICheckCfg.ScoPluginProfileCertificateTerminalName, MDSICheckCfg.ScoPluginProfileCertificateTerminalPortType,
                MDSICheckCfg.ScoPluginProfileCertificateTerminalPortNumber, MDSICheckCfg.ScoPluginProfileCertificateTerminalPortIp, MDSICheckCfg.ScoPluginProfileCertificateTerminalSettings, false);
            var reportPrinter = Value(dirSettings, MDSICheckCfg.ScoPluginProfilePrinterReportName, MDSICheckCfg.Value);
            // The report printer has only a name row. The name is copied into the name, full name
            // and Settings fields and paired with a virtual port, and an empty name gives null.
            PrinterReport = reportPrinter is DBNull || string.IsNullOrEmpty(Convert.ToString(reportPrinter)) ? null : new DeviceSettingInfo
            {
                DeviceName = Convert.ToString(reportPrinter),
                DeviceFullName = Convert.ToString(reportPrinter),
                Port = new Port(PortType.Virtual),
                Settings = Convert.ToString(reportPrinter)
            };

            lock (_baseAccessor)
            {
                dirSettings = _baseAccessor.GetDir(MDSCfg.TableName);
            }
            // Looked up by the numeric keys 32 and 33 in the CfgValue column of MDSCFG.
            var host = Value(dirSettings, 32, MDSCfg.CfgValue);
            var hostPort = Value(dirSettings, 33, MDSCfg.CfgValue);
            DataServerAdress = (host is DBNull ? "127.0.0.1" : Convert.ToString(host)) + ":" + (hostPort is DBNull ? "2003" : Convert.ToString(hostPort));
        }

        /// <summary>
        /// Устройство по строкам MDSICHECKCFG: имя драйвера, вид порта (PortType числом), номер и адрес порта,
        /// параметры драйвера (ключ 0x1F значение, через 0x03). Без имени - null, если устройство не обязательно.
        /// </summary>
        private static DeviceSettingInfo Device(DataTable table, string nameKey, string portTypeKey, string portNumberKey, string portIpKey, string settingsKey, bool always)
        {
            // The name is read first because an optional device without a name returns null before
            // its other rows are read.
            var name = Value(table, nameKey, MDSICheckCfg.Value);
            string deviceName = name is DBNull ? string.Empty : Convert.ToString(name);
            if (string.IsNullOrEmpty(deviceName) && !always)
            {
                return null;
            }
            var portType = Value(table, portTypeKey, MDSICheckCfg.Value);
            var portNumber = Value(table, portNumberKey, MDSICheckCfg.Value);
            var portIp = Value(table, portIpKey, MDSICheckCfg.Value);
            var settings = Value(table, settingsKey, MDSICheckCfg.Value);
            return new DeviceSettingInfo
            {
                DeviceName = deviceName,
                DeviceFullName = deviceName,
                Port = new Port(portType is DBNull ? PortType.None : (PortType)Convert.ToInt32(portType),
                    portNumber is DBNull ? 1 : Convert.ToInt32(portNumber),
                    portIp is DBNull ? string.Empty : Convert.ToString(portIp)),
                Settings = settings is DBNull ? string.Empty : Convert.ToString(settings)
            };
        }

        /// <summary>
        /// Finds the row by the table's primary key and returns the named column. A missing row
        /// gives DBNull.Value, so callers treat "no row" and "null value" the same way.
        /// </summary>
        private static object Value(DataTable table, object key, string column)
        {
            var row = table.Rows.Find(key);
            return row == null ? DBNull.Value : row[column];
        }
    }
}
