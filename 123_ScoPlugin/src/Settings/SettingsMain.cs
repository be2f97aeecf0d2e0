/*
 * Keeps the plugin's configuration in memory as properties and moves it to and from key/value rows
 * of a settings table, using the database accessor passed to the constructor. Load reads the
 * MDSICheckCfg table, plus the MDSCfg table for the data server address. When a row is missing or
 * its value is null, it uses a fixed default or, for devices, the port and parameters of the
 * device returned by ReceiptProfileFactory. Save fetches the table through GetDirSchema,
 * SetSettings writes every property into a row it finds or adds by key, and UpdateDir writes the
 * table back. Every database call locks on the accessor object, so other code that locks the same
 * instance waits for these calls. SetSettings reads Printer and BankTerminal without null checks,
 * and in this class only LoadSettings assigns them, so Save expects Load or a caller to have set
 * both first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using System.Globalization;
using QuaneRen.Devices;
using QuaneRen.Globals;
using ScoPlugin.ReceiptWrapper;
using ScoPlugin.Common;
using Newtonsoft.Json;
using MDSICheckCfg = QuaneRen.MP2003.Globals.SyncConst.MDSICheckCfg;
using MDSCfg = QuaneRen.MP2003.Globals.SyncConst.MDSCfg;
using QuaneRen.MP2003.Wrappers;

namespace ScoPlugin.Settings
{
    /// <summary>
    /// Each property maps to one key in the settings table. The optional devices (bonus, phone QR,
    /// cash QR, certificate and report printer) are null whenever no name is stored for them, while
    /// Printer and BankTerminal always exist after a load, even with an empty name.
    /// </summary>
    public class SettingsMain
    {
        /// <summary>
        /// Reads and writes the settings tables, and also serves as the lock object for every
        /// database call here, so all instances built with the same accessor share one lock.
        /// </summary>
        readonly IMPDataBase _baseAccessor;

        /// <summary>
        /// Only stores the accessor and does not check it. A null accessor fails at the first lock
        /// in Load or Save, because lock throws on a null reference.
        /// </summary>
        public SettingsMain(IMPDataBase baseAccessor)
        {
            _baseAccessor = baseAccessor;
        }

        /// <summary>
        /// Загружает настройки в MdsiCheck из базы данных.
        /// </summary>
        public void Load()
        {
            try
            {
                // LoadSettings assigns the properties one after another as it parses. An exception
                // part way through therefore leaves some properties with new values and others
                // with values from before the call.
                LoadSettings();
            }
            catch (Exception ex)
            {
                Log.Write(ex, null);
                // A bare throw rethrows the same exception with its original stack trace, so
                // callers see where the parse or lookup failed, after it has been logged here.
                throw;
            }
        }
        /// <summary>
        /// Сохраняет настройки в MdsiCheck в базу данных.
        /// </summary>
        public void Save()
        {
            // Records whether this call opened the transaction. Commit and rollback below happen
            // only in that case, so a transaction the caller already opened is left for the caller
            // to finish.
            var isTransactionOpenByThisClass = false;
            // The lock is held for the whole read–modify–write, so two saves, or a save and a
            // load, that share this accessor cannot interleave their table access.
            lock (_baseAccessor)
            {
                try
                {
                    // If the accessor is already inside a transaction, the save joins it. Its rows
                    // are then committed or rolled back with the caller's other work, not here.
                    if (!_baseAccessor.InTransaction())
                    {
                        _baseAccessor.BeginTransaction();
                        isTransactionOpenByThisClass = true;
                    }
                    // SetSettings checks each key with Rows.Contains before it adds a row, so it
                    // works whether or not this call returns rows that already exist.
                    var dirSettings = _baseAccessor.GetDirSchema(MDSICheckCfg.TableName);
                    SetSettings(dirSettings);
                    // Writes the changed and added rows through the accessor. Until this call,
                    // every change exists only in the in-memory DataTable.
                    _baseAccessor.UpdateDir(dirSettings);
                    // Commits only a transaction this method began. In the joined case the data
                    // written by UpdateDir stays pending until the outer caller ends its
                    // transaction.
                    if (isTransactionOpenByThisClass)
                    {
                        _baseAccessor.EndTransaction(true);
                    }
                }
                catch (Exception ex)
                {
                    // Logging comes before the rollback, so the exception is recorded even if
                    // ending the transaction throws in turn.
                    Log.Write(ex, null);
                    // Rollback the transaction
                    if (isTransactionOpenByThisClass)
                    {
                        // Rolls back only a transaction opened here. When the save joined an outer
                        // transaction, the exception alone tells the caller to roll back.
                        _baseAccessor.EndTransaction(false);
                    }
                    // Rethrows after cleanup, so a failed save is never silent. The lock is
                    // released as the exception leaves the lock block.
                    throw;
                }
            }
        }

        /// <summary>
        /// Настройки профиля печательного устройства
        /// </summary>
        public CashProfileInfo ReceiptProfileInfo
        {
            get
            {
                // No profile id was stored, or it was cleared. The property then returns null
                // without asking the factory.
                if (!CashProfileId.HasValue)
                {
                    return null;
                }
                // The profile is looked up again on every read rather than cached, so changing
                // CashProfileId changes what this property returns at once. The shown code does
                // not say what FindCashProfile returns for an unknown id.
                return ReceiptProfileFactory.FindCashProfile(CashProfileId.Value);
            }
        }
        /// <summary>
        /// Идентификатор профиля кассового аппарата.
        /// </summary>
        public int? CashProfileId { get; set; }
        /// <summary>
        /// Порт сервера.
        /// </summary>
        public int ServerPort { get; set; }
        /// <summary>
        /// Идентификатор зала.
        /// </summary>
        public int SareaId { get; set; }
        /// <summary>
        /// Постфикс папки данных
        /// </summary>
        public string DirectoryPostend { get; set; }
        /// <summary>
        /// Идентификатор узла обработки данных.
        /// </summary>
        public int SystemId { get; set; }
        /// <summary>
        /// Адрес сервера данных
        /// </summary>
        public string DataServerAdress { get; set; }
        /// <summary>
        /// Принтер
        /// </summary>
        public DeviceSettingInfo PrinterReport { get; set; }
        /// <summary>
        /// Устройство для оплаты банковскими картами
        /// </summary>
        public DeviceSettingInfo BankTerminal { get; set; }
        /// <summary>
        /// Устройство для программы лояльности
        /// </summary>
        public DeviceSettingInfo BonusTerminal { get; set; }
        /// <summary>
        /// Устройство для печати
        /// </summary>
        public DeviceSettingInfo Printer { get; set; }
        /// <summary>
        /// Устройство для считывания QR кодов
        /// </summary>
        public DeviceSettingInfo PhoneQrTerminal { get; set; }
        /// <summary>
        /// Устройство для считывания QR кодов
        /// </summary>
        public DeviceSettingInfo CashQrTerminal { get; set; }
        /// <summary>
        /// Флаг сохранения лога
        /// </summary>
        public bool IsLoging { get; set; }
        /// <summary>
        /// Устройство для оплаты сертификатом
        /// </summary>
        public DeviceSettingInfo CertificateTerminal { get; set; }
        /// <summary>
        /// Настройки устройств
        /// </summary>
        public DevicesSettingInfo DevicesSetting => new DevicesSettingInfo
        {
            BankTerminalSettings = BankTerminal,
            BonusTerminalSettings = BonusTerminal,
            CertificateTerminalSettings = CertificateTerminal,
            PrinterSettings = Printer,
            CashQrTerminalSettings = CashQrTerminal,
            PhoneQrTerminalSettings = PhoneQrTerminal,
            PrinterReportSettings = PrinterReport,
        };
        /// <summary>
        /// Возвращает список профилей кеского аппарата
        /// </summary>
        /// <returns>Список профилей кассового аппарата</returns>
        public List<CashProfileInfo> GetCashProfileList()
        {
            // Passes straight through to the factory. The list is built there, not from the
            // settings table this class manages.
            return ReceiptProfileFactory.LoadCashProfiles();
        }
        /// <summary>
        /// Загружает настройки из таблиц в базе данных.
        /// </summary>
        private void LoadSettings()
        {
            // Printer and BankTerminal are replaced with fresh objects on every load and are never
            // left null. SetSettings depends on that, because it reads their Port and Settings
            // without null checks.
            Printer = new DeviceSettingInfo();
            BankTerminal = new DeviceSettingInfo();
            // The optional devices start as null and are created below only when their name row
            // holds a non-empty value. A device removed from the table therefore disappears from
            // memory on the next load.
            BonusTerminal = null;
            PhoneQrTerminal = null;
            CashQrTerminal = null;
            PrinterReport = null;
            CertificateTerminal = null;

            DataTable dirSettings;
            // Device descriptors returned by the factory for the configured names. Each stays null
            // when its name is empty, and then the hard-coded port fallbacks below apply instead
            // of the device's DefaultPort and Parameters.
            IDevice printer = null;
            IDevice serviceTerminal = null;
            IDevice cassaTerminal = null;
            IDevice qrTerminal = null;
            IDevice certTerminal = null;
            // The lock covers only the fetch. All parsing below works on the returned DataTable
            // and holds no lock.
            lock (_baseAccessor)
            {
                // Rows.Find below looks rows up by primary key. DataRowCollection.Find throws
                // MissingPrimaryKeyException if the returned table has no primary key, so this
                // method expects the key column to be the primary key.
                dirSettings = _baseAccessor.GetDir(MDSICheckCfg.TableName);
            }
            // A missing row yields null, which is turned into DBNull.Value. After that, an absent
            // row and a row holding a null value take the same default branch.
            var dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileId);
            var profileId = dataRow == null ? (object)DBNull.Value : dataRow[MDSICheckCfg.Value];
            // No value gives a null id. A stored "5" gives 5. Convert.ToInt32 throws
            // FormatException on non-numeric text, and Load logs that and rethrows it.
            CashProfileId = profileId is DBNull ? null : (int?)Convert.ToInt32(profileId);

            dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileServerPortNumber);
            var serverPortObject = dataRow == null ? (object)DBNull.Value : dataRow[MDSICheckCfg.Value];
            // Example: with no row or a null value the port is 8998. A stored "9000" gives 9000.
            ServerPort = serverPortObject is DBNull ? 8998 : Convert.ToInt32(serverPortObject);

            dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileSareaId);
            var sareaIdObject = dataRow == null ? (object)DBNull.Value : dataRow[MDSICheckCfg.Value];
            // Defaults to 1 when the row is missing or null, and the same holds for SystemId
            // below.
            SareaId = sareaIdObject is DBNull ? 1 : Convert.ToInt32(sareaIdObject);

            dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileSystemId);
            var systemIdObject = dataRow == null ? (object)DBNull.Value : dataRow[MDSICheckCfg.Value];
            SystemId = systemIdObject is DBNull ? 1 : Convert.ToInt32(systemIdObject);

            dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileIsLoging);
            var isLogingObject = dataRow == null ? (object)DBNull.Value : dataRow[MDSICheckCfg.Value];
            // Logging is on by default. SetSettings writes bool.ToString text ("True" or "False"),
            // which Convert.ToBoolean reads back in either letter case.
            IsLoging = isLogingObject is DBNull ? true : Convert.ToBoolean(isLogingObject);

            dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfilePrinterName);
            var printerDeviceNameObject = dataRow == null ? (object)DBNull.Value : dataRow[MDSICheckCfg.Value];
            // A missing printer name becomes the empty string, not null. The device lookup below
            // runs only for a non-empty name.
            Printer.DeviceName = printerDeviceNameObject is DBNull ? string.Empty : Convert.ToString(printerDeviceNameObject);
            if (!string.IsNullOrEmpty(Printer.DeviceName))
            {
                // The code reads DeviceFriendlyName from the result without a null check, so it
                // expects GetDevice to return a device for any name stored in the table.
                printer = ReceiptProfileFactory.GetDevice(DeviceType.Receipt_Printer, Printer.DeviceName);
                Printer.DeviceFullName = printer.DeviceFriendlyName;
            }
            dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfilePrinterPortType);
            // The port type has three sources. With no row it uses the device's DefaultPort.Type,
            // or PortType.None when there is no device. With a row holding a null value, the next
            // line uses the device default or the enum value 0. Otherwise the stored integer text
            // is used.
            var printerPortTypeObject = dataRow == null ? (printer == null ? (object)(int)PortType.None : printer.DefaultPort.Type) : dataRow[MDSICheckCfg.Value];
            // The cast back to PortType accepts any integer, so a stored number outside the enum's
            // named values still becomes a PortType value here.
            var printerPortType = (PortType)(printerPortTypeObject is DBNull ? (printer == null ? 0 : (int)printer.DefaultPort.Type) : Convert.ToInt32(printerPortTypeObject));
            dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfilePrinterPortNumber);
            // Port number: the device's default number, or 1 when there is no device and the row
            // is missing or null.
            var printerPortNumberObject = dataRow == null ? (printer == null ? (object)1 : printer.DefaultPort.Number) : dataRow[MDSICheckCfg.Value];
            var printerPortNumber = printerPortNumberObject is DBNull ? (printer == null ? 1 : printer.DefaultPort.Number) : Convert.ToInt32(printerPortNumberObject);
            dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfilePrinterPortIp);
            // With no row and no device this yields null, which is not DBNull. Convert.ToString of
            // a null object returns the empty string, so the IP still ends up as an empty string,
            // not null.
            var printerPortIpObject = dataRow == null ? (printer == null ? null : printer.DefaultPort.IPAddress) : dataRow[MDSICheckCfg.Value];
            // The ?? turns a device whose default IP address is null into the empty string, so
            // Port always gets a non-null IP from this path.
            var printerPortIp = printerPortIpObject is DBNull ? ((printer == null ? null : printer.DefaultPort.IPAddress) ?? string.Empty) : Convert.ToString(printerPortIpObject);
            Printer.Port = new Port(printerPortType, printerPortNumber, printerPortIp);
            dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfilePrinterSettings);
            // With no row, the object is null without a device or empty text with one, never
            // DBNull. So the parameter list below is built only when the row exists, its value is
            // null and a device was found. A missing row with a device gives empty settings.
            var printerSettingsObject = dataRow == null ? (printer == null ? null : (object)string.Empty) : dataRow[MDSICheckCfg.Value];
            string printerSettings = string.Empty;
            // Rebuilds the settings text from the device's own parameter list, because the table
            // holds no value to use.
            if (printer!=null && printerSettingsObject is DBNull)
            {
                printerSettings = string.Empty;
                // For two parameters the result is: the first key, the U+001F separator, the first
                // parameter's formatted text, the U+0003 separator, then the same for the second.
                // An empty parameter list leaves the empty string.
                foreach (var param in printer.Parameters)
                {
                    // The pair separator goes in front of every pair except the first, so the text
                    // never starts or ends with U+0003.
                    if (!string.IsNullOrEmpty(printerSettings))
                    {
                        printerSettings += "\u0003";
                    }
                    // The third placeholder formats the parameter object itself, so the text after
                    // the key separator is whatever that object's ToString produces.
                    printerSettings += string.Format(string.Format("{0}{1}{2}", param.Key, '\u001F', param));
                }
            }
            // A stored non-null value always wins over the text built from device parameters. A
            // null value falls back to it.
            Printer.Settings = printerSettingsObject is DBNull ? printerSettings : Convert.ToString(printerSettingsObject);

            // The report printer is optional and is not looked up in the factory. Only its name is
            // stored, and everything else about it is derived from that name on each load.
            dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfilePrinterReportName);
            var printerReportObject = dataRow == null ? (object)DBNull.Value : dataRow[MDSICheckCfg.Value];
            var printerReportName = printerReportObject is DBNull ? string.Empty : Convert.ToString(printerReportObject);
            // An empty or missing name leaves PrinterReport null, as it was reset at the top of
            // this method.
            if (!string.IsNullOrEmpty(printerReportName))
            {
                PrinterReport = new DeviceSettingInfo();
                // Inside this branch the name is non-empty, so the DBNull test cannot be true and
                // this always stores the loaded name.
                PrinterReport.DeviceName = printerReportObject is DBNull ? string.Empty : Convert.ToString(printerReportObject);
                PrinterReport.DeviceFullName = PrinterReport.DeviceName;
                // The port is always a virtual port built from the type alone, with no number or
                // address read from the table.
                PrinterReport.Port = new Port(PortType.Virtual);
                // The device name also serves as the settings text, so DeviceName, DeviceFullName
                // and Settings all hold the same string.
                PrinterReport.Settings = PrinterReport.DeviceName;
            }

            // The bank terminal follows the same pattern as the printer, but the factory is asked
            // for a Cash_Payment device. Because BankTerminal always exists, its port and settings
            // get values even when the name is empty.
            dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileBankTerminalName);
            var bankTerminalDeviceNameObject = dataRow == null ? (object)DBNull.Value : dataRow[MDSICheckCfg.Value];
            BankTerminal.DeviceName = bankTerminalDeviceNameObject is DBNull ? string.Empty : Convert.ToString(bankTerminalDeviceNameObject);
            if (!string.IsNullOrEmpty(BankTerminal.DeviceName))
            {
                // Like the printer lookup, this reads DeviceFriendlyName directly and expects the
                // factory to return a device for the stored name.
                serviceTerminal = ReceiptProfileFactory.GetDevice(DeviceType.Cash_Payment, BankTerminal.DeviceName);
                BankTerminal.DeviceFullName = serviceTerminal.DeviceFriendlyName;
            }
            dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileBankTerminalPortType);
            // Same three-way port type fallback as the printer: device default, PortType.None, or
            // 0 for a null value when no device was found.
            var bankTerminalPortTypeObject = dataRow == null ? (serviceTerminal == null ? (object)(int)PortType.None : serviceTerminal.DefaultPort.Type) : dataRow[MDSICheckCfg.Value];
            var bankTerminalPortType = (PortType)(bankTerminalPortTypeObject is DBNull ? (serviceTerminal == null ? 0 : (int)serviceTerminal.DefaultPort.Type) : Convert.ToInt32(bankTerminalPortTypeObject));
            dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileBankTerminalPortNumber);
            // The port number falls back to the terminal's default port number, or to 1 when no
            // terminal was resolved.
            var bankTerminalPortNumberObject = dataRow == null ? (serviceTerminal == null ? (object)1 : serviceTerminal.DefaultPort.Number) : dataRow[MDSICheckCfg.Value];
            var bankTerminalPortNumber = bankTerminalPortNumberObject is DBNull ? (serviceTerminal == null ? 1 : serviceTerminal.DefaultPort.Number) : Convert.ToInt32(bankTerminalPortNumberObject);
            dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileBankTerminalPortIp);
            // With no row and no terminal this is null, and Convert.ToString on the next line
            // turns it into the empty string.
            var bankTerminalPortIpObject = dataRow == null ? (serviceTerminal == null ? null : serviceTerminal.DefaultPort.IPAddress) : dataRow[MDSICheckCfg.Value];
            var bankTerminalPortIp = bankTerminalPortIpObject is DBNull ? ((serviceTerminal == null ? null : serviceTerminal.DefaultPort.IPAddress) ?? string.Empty) : Convert.ToString(bankTerminalPortIpObject);
            BankTerminal.Port = new Port(bankTerminalPortType, bankTerminalPortNumber, bankTerminalPortIp);
            dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileBankTerminalSettings);
            // As with the printer, the parameter list is built only when the settings row exists
            // with a null value and a device was found.
            var bankTerminalSettingsObject = dataRow == null ? (serviceTerminal == null ? null : (object)string.Empty) : dataRow[MDSICheckCfg.Value];
            string bankTerminalSettings = string.Empty;
            if (serviceTerminal!=null && bankTerminalSettingsObject is DBNull)
            {
                bankTerminalSettings = string.Empty;
                // Joins the terminal's parameters in the same key, U+001F, value, U+0003 layout
                // used for the printer settings.
                foreach (var param in serviceTerminal.Parameters)
                {
                    if (!string.IsNullOrEmpty(bankTerminalSettings))
                    {
                        bankTerminalSettings += "\u0003";
                    }
                    bankTerminalSettings += string.Format(string.Format("{0}{1}{2}", param.Key, '\u001F', param));
                }
                
            }
            // A stored non-null settings value always takes precedence over the rebuilt parameter
            // text.
            BankTerminal.Settings = bankTerminalSettingsObject is DBNull ? bankTerminalSettings : Convert.ToString(bankTerminalSettingsObject);

            // The bonus terminal is optional. It is created only for a non-empty stored name and
            // otherwise stays null from the reset above, so none of its port rows are read.
            dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileBonusTerminalName);
            var bonusTerminalDeviceNameObject = dataRow == null ? (object)DBNull.Value : dataRow[MDSICheckCfg.Value];
            var bonusTerminalDeviceName = bonusTerminalDeviceNameObject is DBNull ? string.Empty : Convert.ToString(bonusTerminalDeviceNameObject);
            if (!string.IsNullOrEmpty(bonusTerminalDeviceName))
            {
                BonusTerminal = new DeviceSettingInfo();
                // Inside this branch the DBNull test is always false, so this stores the non-empty
                // loaded name.
                BonusTerminal.DeviceName = bonusTerminalDeviceNameObject is DBNull ? string.Empty : Convert.ToString(bonusTerminalDeviceNameObject);
                // This check is always true here, because the enclosing branch already requires a
                // non-empty name. The factory lookup therefore always runs for a created bonus
                // terminal.
                if (!string.IsNullOrEmpty(BonusTerminal.DeviceName))
                {
                    // The bonus terminal is also resolved as a Cash_Payment device, and its
                    // friendly name is read without a null check.
                    cassaTerminal = ReceiptProfileFactory.GetDevice(DeviceType.Cash_Payment, BonusTerminal.DeviceName);
                    BonusTerminal.DeviceFullName = cassaTerminal.DeviceFriendlyName;
                }
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileBonusTerminalPortType);
                // Port type resolution matches the printer and bank terminal. The PortType.None
                // and 0 fallbacks apply only if cassaTerminal is null, which cannot happen inside
                // this branch.
                var bonusTerminalPortTypeObject = dataRow == null ? (cassaTerminal == null ? (object)(int)PortType.None : cassaTerminal.DefaultPort.Type) : dataRow[MDSICheckCfg.Value];
                var bonusTerminalPortType = (PortType)(bonusTerminalPortTypeObject is DBNull ? (cassaTerminal == null ? 0 : (int)cassaTerminal.DefaultPort.Type) : Convert.ToInt32(bonusTerminalPortTypeObject));
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileBonusTerminalPortNumber);
                // The port number falls back to the resolved terminal's default, or to 1 if no
                // terminal is available.
                var bonusTerminalPortNumberObject = dataRow == null ? (cassaTerminal == null ? (object)1 : cassaTerminal.DefaultPort.Number) : dataRow[MDSICheckCfg.Value];
                var bonusTerminalPortNumber = bonusTerminalPortNumberObject is DBNull ? (cassaTerminal == null ? 1 : cassaTerminal.DefaultPort.Number) : Convert.ToInt32(bonusTerminalPortNumberObject);
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileBonusTerminalPortIp);
                // A missing IP row takes the device default. A null default is turned into the
                // empty string by the next line, directly or through Convert.ToString.
                var bonusTerminalPortIpObject = dataRow == null ? (cassaTerminal == null ? null : cassaTerminal.DefaultPort.IPAddress) : dataRow[MDSICheckCfg.Value];
                var bonusTerminalPortIp = bonusTerminalPortIpObject is DBNull ? ((cassaTerminal == null ? null : cassaTerminal.DefaultPort.IPAddress) ?? string.Empty) : Convert.ToString(bonusTerminalPortIpObject);
                BonusTerminal.Port = new Port(bonusTerminalPortType, bonusTerminalPortNumber, bonusTerminalPortIp);
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileBonusTerminalSettings);
                // Here cassaTerminal is always set, so a missing settings row gives empty text and
                // does not trigger the parameter rebuild below.
                var bonusTerminalSettingsObject = dataRow == null ? (cassaTerminal == null ? null : (object)string.Empty) : dataRow[MDSICheckCfg.Value];
                string bonusTerminalSettings = string.Empty;
                if (cassaTerminal!=null && bonusTerminalSettingsObject is DBNull)
                {
                    bonusTerminalSettings = string.Empty;
                    // Builds the same key/value layout as for the other devices from the bonus
                    // device's own parameters.
                    foreach (var param in cassaTerminal.Parameters)
                    {
                        if (!string.IsNullOrEmpty(bonusTerminalSettings))
                        {
                            bonusTerminalSettings += "\u0003";
                        }
                        bonusTerminalSettings += string.Format(string.Format("{0}{1}{2}", param.Key, '\u001F', param));
                    }
                }
                // A stored value wins. A null value falls back to the text built above.
                BonusTerminal.Settings = bonusTerminalSettingsObject is DBNull ? bonusTerminalSettings : Convert.ToString(bonusTerminalSettingsObject);
            }
            // The phone QR terminal is optional in the same way: it is created only for a
            // non-empty name and otherwise stays null.
            dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfilePhoneQrTerminalName);
            var phoneQrTerminalDeviceNameObject = dataRow == null ? (object)DBNull.Value : dataRow[MDSICheckCfg.Value];
            var phoneQrTerminalDeviceName = phoneQrTerminalDeviceNameObject is DBNull ? string.Empty : Convert.ToString(phoneQrTerminalDeviceNameObject);
            if (!string.IsNullOrEmpty(phoneQrTerminalDeviceName))
            {
                PhoneQrTerminal = new DeviceSettingInfo();
                PhoneQrTerminal.DeviceName = phoneQrTerminalDeviceNameObject is DBNull ? string.Empty : Convert.ToString(phoneQrTerminalDeviceNameObject);
                if (!string.IsNullOrEmpty(PhoneQrTerminal.DeviceName))
                {
                    // Stored in the shared qrTerminal local, which the cash QR block below reuses.
                    // The QR terminal is resolved as a Cash_Payment device.
                    qrTerminal = ReceiptProfileFactory.GetDevice(DeviceType.Cash_Payment, PhoneQrTerminal.DeviceName);
                    PhoneQrTerminal.DeviceFullName = qrTerminal.DeviceFriendlyName;
                }
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfilePhoneQrTerminalPortType);
                // Same port type fallback chain as the other terminals, based on the phone QR
                // device's default port.
                var phoneQrTerminalPortTypeObject = dataRow == null ? (qrTerminal == null ? (object)(int)PortType.None : qrTerminal.DefaultPort.Type) : dataRow[MDSICheckCfg.Value];
                var phoneQrTerminalPortType = (PortType)(phoneQrTerminalPortTypeObject is DBNull ? (qrTerminal == null ? 0 : (int)qrTerminal.DefaultPort.Type) : Convert.ToInt32(phoneQrTerminalPortTypeObject));
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfilePhoneQrTerminalPortNumber);
                // The port number comes from the stored row, else from the device default, else 1.
                var phoneQrTerminalPortNumberObject = dataRow == null ? (qrTerminal == null ? (object)1 : qrTerminal.DefaultPort.Number) : dataRow[MDSICheckCfg.Value];
                var phoneQrTerminalPortNumber = phoneQrTerminalPortNumberObject is DBNull ? (qrTerminal == null ? 1 : qrTerminal.DefaultPort.Number) : Convert.ToInt32(phoneQrTerminalPortNumberObject);
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfilePhoneQrTerminalPortIp);
                // A missing IP row takes the device default, and the next line turns a null
                // default into the empty string.
                var phoneQrTerminalPortIpObject = dataRow == null ? (qrTerminal == null ? null : qrTerminal.DefaultPort.IPAddress) : dataRow[MDSICheckCfg.Value];
                var phoneQrTerminalPortIp = phoneQrTerminalPortIpObject is DBNull ? ((qrTerminal == null ? null : qrTerminal.DefaultPort.IPAddress) ?? string.Empty) : Convert.ToString(phoneQrTerminalPortIpObject);
                PhoneQrTerminal.Port = new Port(phoneQrTerminalPortType, phoneQrTerminalPortNumber, phoneQrTerminalPortIp);
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfilePhoneQrTerminalSettings);
                // With a device always resolved here, a missing row gives empty settings. Only a
                // present row holding a null value triggers the rebuild.
                var phoneQrTerminalSettingsObject = dataRow == null ? (qrTerminal == null ? null : (object)string.Empty) : dataRow[MDSICheckCfg.Value];
                string phoneQrTerminalSettings = string.Empty;
                if (qrTerminal!=null && phoneQrTerminalSettingsObject is DBNull)
                {
                    phoneQrTerminalSettings = string.Empty;
                    // Same key/value layout, built from the phone QR device's parameter list.
                    foreach (var param in qrTerminal.Parameters)
                    {
                        if (!string.IsNullOrEmpty(phoneQrTerminalSettings))
                        {
                            phoneQrTerminalSettings += "\u0003";
                        }
                        phoneQrTerminalSettings += string.Format(string.Format("{0}{1}{2}", param.Key, '\u001F', param));
                    }
                }
                // A stored settings text overrides the rebuilt one, exactly as for the other
                // devices.
                PhoneQrTerminal.Settings = phoneQrTerminalSettingsObject is DBNull ? phoneQrTerminalSettings : Convert.ToString(phoneQrTerminalSettingsObject);
            }
            // The cash QR terminal is optional and independent of the phone QR terminal. Either,
            // both or neither may be configured.
            dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileCashQrTerminalName);
            var cashQrTerminalDeviceNameObject = dataRow == null ? (object)DBNull.Value : dataRow[MDSICheckCfg.Value];
            var cashQrTerminalDeviceName = cashQrTerminalDeviceNameObject is DBNull ? string.Empty : Convert.ToString(cashQrTerminalDeviceNameObject);
            if (!string.IsNullOrEmpty(cashQrTerminalDeviceName))
            {
                CashQrTerminal = new DeviceSettingInfo();
                CashQrTerminal.DeviceName = cashQrTerminalDeviceNameObject is DBNull ? string.Empty : Convert.ToString(cashQrTerminalDeviceNameObject);
                if (!string.IsNullOrEmpty(CashQrTerminal.DeviceName))
                {
                    // Reassigns the qrTerminal local shared with the phone QR block. The name is
                    // non-empty inside this branch, so the reassignment always happens before the
                    // lookups below read qrTerminal.
                    qrTerminal = ReceiptProfileFactory.GetDevice(DeviceType.Cash_Payment, CashQrTerminal.DeviceName);
                    CashQrTerminal.DeviceFullName = qrTerminal.DeviceFriendlyName;
                }
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileCashQrTerminalPortType);
                // Port type fallback follows the same pattern as the other devices, using the cash
                // QR device's default port.
                var cashQrTerminalPortTypeObject = dataRow == null ? (qrTerminal == null ? (object)(int)PortType.None : qrTerminal.DefaultPort.Type) : dataRow[MDSICheckCfg.Value];
                var cashQrTerminalPortType = (PortType)(cashQrTerminalPortTypeObject is DBNull ? (qrTerminal == null ? 0 : (int)qrTerminal.DefaultPort.Type) : Convert.ToInt32(cashQrTerminalPortTypeObject));
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileCashQrTerminalPortNumber);
                // Port number fallback: stored value, then device default, then 1.
                var cashQrTerminalPortNumberObject = dataRow == null ? (qrTerminal == null ? (object)1 : qrTerminal.DefaultPort.Number) : dataRow[MDSICheckCfg.Value];
                var cashQrTerminalPortNumber = cashQrTerminalPortNumberObject is DBNull ? (qrTerminal == null ? 1 : qrTerminal.DefaultPort.Number) : Convert.ToInt32(cashQrTerminalPortNumberObject);
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileCashQrTerminalPortIp);
                // IP fallback: stored value, then device default, then the empty string.
                var cashQrTerminalPortIpObject = dataRow == null ? (qrTerminal == null ? null : qrTerminal.DefaultPort.IPAddress) : dataRow[MDSICheckCfg.Value];
                var cashQrTerminalPortIp = cashQrTerminalPortIpObject is DBNull ? ((qrTerminal == null ? null : qrTerminal.DefaultPort.IPAddress) ?? string.Empty) : Convert.ToString(cashQrTerminalPortIpObject);
                CashQrTerminal.Port = new Port(cashQrTerminalPortType, cashQrTerminalPortNumber, cashQrTerminalPortIp);
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileCashQrTerminalSettings);
                // A missing row gives empty text, because qrTerminal is always set here. The
                // parameter rebuild needs a present row with a null value.
                var cashQrTerminalSettingsObject = dataRow == null ? (qrTerminal == null ? null : (object)string.Empty) : dataRow[MDSICheckCfg.Value];
                string cashQrTerminalSettings = string.Empty;
                if (qrTerminal!=null && cashQrTerminalSettingsObject is DBNull)
                {
                    cashQrTerminalSettings = string.Empty;
                    // Joins the cash QR device's parameters in the shared key/value layout.
                    foreach (var param in qrTerminal.Parameters)
                    {
                        if (!string.IsNullOrEmpty(cashQrTerminalSettings))
                        {
                            cashQrTerminalSettings += "\u0003";
                        }
                        cashQrTerminalSettings += string.Format(string.Format("{0}{1}{2}", param.Key, '\u001F', param));
                    }
                }
                // A stored non-null value again takes precedence over the text built from device
                // parameters.
                CashQrTerminal.Settings = cashQrTerminalSettingsObject is DBNull ? cashQrTerminalSettings : Convert.ToString(cashQrTerminalSettingsObject);
            }
            // The certificate terminal is the last optional device. It is created only for a
            // non-empty stored name and otherwise stays null.
            dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileCertificateTerminalName);
            var certificateTerminalDeviceNameObject = dataRow == null ? (object)DBNull.Value : dataRow[MDSICheckCfg.Value];
            var certificateTerminalDeviceName = certificateTerminalDeviceNameObject is DBNull ? string.Empty : Convert.ToString(certificateTerminalDeviceNameObject);
            if (!string.IsNullOrEmpty(certificateTerminalDeviceName))
            {
                CertificateTerminal = new DeviceSettingInfo();
                CertificateTerminal.DeviceName = certificateTerminalDeviceNameObject is DBNull ? string.Empty : Convert.ToString(certificateTerminalDeviceNameObject);
                if (!string.IsNullOrEmpty(CertificateTerminal.DeviceName))
                {
                    // Resolved as a Cash_Payment device like the other terminals, and its friendly
                    // name is read without a null check.
                    certTerminal = ReceiptProfileFactory.GetDevice(DeviceType.Cash_Payment, CertificateTerminal.DeviceName);
                    CertificateTerminal.DeviceFullName = certTerminal.DeviceFriendlyName;
                }
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileCertificateTerminalPortType);
                // Port type: stored integer, else the device default. The PortType.None and 0
                // branches cannot be taken inside this block because certTerminal is set.
                var certificateTerminalPortTypeObject = dataRow == null ? (certTerminal == null ? (object)(int)PortType.None : certTerminal.DefaultPort.Type) : dataRow[MDSICheckCfg.Value];
                var certificateTerminalPortType = (PortType)(certificateTerminalPortTypeObject is DBNull ? (certTerminal == null ? 0 : (int)certTerminal.DefaultPort.Type) : Convert.ToInt32(certificateTerminalPortTypeObject));
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileCertificateTerminalPortNumber);
                // Port number: stored value, else the device default, else 1.
                var certificateTerminalPortNumberObject = dataRow == null ? (certTerminal == null ? (object)1 : certTerminal.DefaultPort.Number) : dataRow[MDSICheckCfg.Value];
                var certificateTerminalPortNumber = certificateTerminalPortNumberObject is DBNull ? (certTerminal == null ? 1 : certTerminal.DefaultPort.Number) : Convert.ToInt32(certificateTerminalPortNumberObject);
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileCertificateTerminalPortIp);
                // IP address: stored value, else the device default, with a null default turned
                // into the empty string.
                var certificateTerminalPortIpObject = dataRow == null ? (certTerminal == null ? null : certTerminal.DefaultPort.IPAddress) : dataRow[MDSICheckCfg.Value];
                var certificateTerminalPortIp = certificateTerminalPortIpObject is DBNull ? ((certTerminal == null ? null : certTerminal.DefaultPort.IPAddress) ?? string.Empty) : Convert.ToString(certificateTerminalPortIpObject);
                CertificateTerminal.Port = new Port(certificateTerminalPortType, certificateTerminalPortNumber, certificateTerminalPortIp);
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileCertificateTerminalSettings);
                // As with the other optional devices, a missing settings row gives empty text
                // rather than rebuilt parameters.
                var certificateTerminalSettingsObject = dataRow == null ? (certTerminal == null ? null : (object)string.Empty) : dataRow[MDSICheckCfg.Value];
                string certificateTerminalSettings = string.Empty;
                if (certTerminal!=null && certificateTerminalSettingsObject is DBNull)
                {
                    certificateTerminalSettings = string.Empty;
                    // Joins the certificate device's parameters in the same key and pair separator
                    // layout.
                    foreach (var param in certTerminal.Parameters)
                    {
                        if (!string.IsNullOrEmpty(certificateTerminalSettings))
                        {
                            certificateTerminalSettings += "\u0003";
                        }
                        certificateTerminalSettings += string.Format(string.Format("{0}{1}{2}", param.Key, '\u001F', param));
                    }
                }
                // Stored settings win. A null stored value uses the text built from the device
                // parameters.
                CertificateTerminal.Settings = certificateTerminalSettingsObject is DBNull ? certificateTerminalSettings : Convert.ToString(certificateTerminalSettingsObject);
            }
            // This value is read with the MDSCfg.CfgValue column name, not MDSICheckCfg.Value,
            // even though the row comes from the MDSICheckCfg table.
            dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileDirectoryPostend);
            var directoryPostendObject = dataRow == null ? (object)DBNull.Value : dataRow[MDSCfg.CfgValue];
            // A missing row or null value gives an empty postfix.
            DirectoryPostend = directoryPostendObject is DBNull ? "" : Convert.ToString(directoryPostendObject);

            // A second table is fetched under the lock and replaces dirSettings. From here on,
            // lookups go to the MDSCfg table, which this class reads but never writes.
            lock (_baseAccessor)
            {
                dirSettings = _baseAccessor.GetDir(MDSCfg.TableName);
            }
            // The row keyed 32 supplies the host part of DataServerAdress and the row keyed 33
            // supplies the port part. Both are read with MDSCfg.CfgValue.
            dataRow = dirSettings.Rows.Find(32);
            var dataServerAdressObject = dataRow == null ? (object)DBNull.Value : dataRow[MDSCfg.CfgValue];
            // A missing or null host row falls back to a fixed local host literal.
            DataServerAdress = dataServerAdressObject is DBNull ? "127.0.0.1" : Convert.ToString(dataServerAdressObject);
            dataRow = dirSettings.Rows.Find(33);
            var dataServerPortObject = dataRow == null ? (object)DBNull.Value : dataRow[MDSCfg.CfgValue];
            // Appends ":" and the port, 2003 by default. Example: no host row and a port row of
            // "5000" give the default host followed by ":5000". SetSettings never writes
            // DataServerAdress back.
            DataServerAdress = DataServerAdress + ":" + (dataServerPortObject is DBNull ? "2003" : Convert.ToString(dataServerPortObject));
        }
        /// <summary>
        /// Записывает настройки в таблицу данных.
        /// </summary>
        /// <param name="dirSettings">Таблица данных.</param>
        private void SetSettings(DataTable dirSettings)
        {
            // Every key below uses the same upsert pattern: reuse the row with that primary key,
            // or add a new row whose key is set before Add. Then the value column is overwritten,
            // so one call leaves exactly one row per key.
            DataRow dataRow;
            // Save ScoPluginProfileId
            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfileId))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileId);
            }
            else
            {
                // The key is set before the row is added, because Add checks primary key
                // uniqueness when the row joins the collection.
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfileId;
                dirSettings.Rows.Add(dataRow);
            }
            // A null id is written as DBNull, not as empty text, and LoadSettings turns that back
            // into null. The invariant culture keeps the number's text independent of the
            // machine's regional settings.
            dataRow[MDSICheckCfg.Value] = CashProfileId.HasValue ? CashProfileId.Value.ToString(CultureInfo.InvariantCulture) : (object)DBNull.Value;

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfileServerPortNumber))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileServerPortNumber);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfileServerPortNumber;
                dirSettings.Rows.Add(dataRow);
            }
            // Stored as invariant integer text. Example: 8998 becomes "8998", which LoadSettings
            // parses back with Convert.ToInt32.
            dataRow[MDSICheckCfg.Value] = ServerPort.ToString(CultureInfo.InvariantCulture);

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfileSareaId))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileSareaId);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfileSareaId;
                dirSettings.Rows.Add(dataRow);
            }
            // SareaId and SystemId are written with the same invariant integer formatting and read
            // back with default 1 when they are missing.
            dataRow[MDSICheckCfg.Value] = SareaId.ToString(CultureInfo.InvariantCulture);

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfileSystemId))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileSystemId);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfileSystemId;
                dirSettings.Rows.Add(dataRow);
            }
            dataRow[MDSICheckCfg.Value] = SystemId.ToString(CultureInfo.InvariantCulture);

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfileIsLoging))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileIsLoging);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfileIsLoging;
                dirSettings.Rows.Add(dataRow);
            }
            // Writes "True" or "False", which Convert.ToBoolean in LoadSettings accepts.
            dataRow[MDSICheckCfg.Value] = IsLoging.ToString(CultureInfo.InvariantCulture);

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfilePrinterName))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfilePrinterName);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfilePrinterName;
                dirSettings.Rows.Add(dataRow);
            }
            // An empty printer name is stored as the empty string. On the next load that skips the
            // factory lookup, while the port rows are still read with the fallbacks for no device.
            dataRow[MDSICheckCfg.Value] = string.IsNullOrEmpty(Printer.DeviceName) ? string.Empty : Printer.DeviceName;

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfilePrinterPortType))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfilePrinterPortType);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfilePrinterPortType;
                dirSettings.Rows.Add(dataRow);
            }
            // The enum is stored as its integer text, which LoadSettings converts back with
            // Convert.ToInt32 and a cast to PortType.
            dataRow[MDSICheckCfg.Value] = ((int)Printer.Port.Type).ToString(CultureInfo.InvariantCulture);

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfilePrinterPortNumber))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfilePrinterPortNumber);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfilePrinterPortNumber;
                dirSettings.Rows.Add(dataRow);
            }
            // Printer.Port is read without a null check. LoadSettings always assigns it, but a
            // Printer set from outside without a Port makes the save throw.
            dataRow[MDSICheckCfg.Value] = Printer.Port.Number.ToString(CultureInfo.InvariantCulture);

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfilePrinterPortIp))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfilePrinterPortIp);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfilePrinterPortIp;
                dirSettings.Rows.Add(dataRow);
            }
            // A null or empty IP address is stored as the empty string, so the row never holds
            // DBNull after a save.
            dataRow[MDSICheckCfg.Value] = string.IsNullOrEmpty(Printer.Port.IPAddress) ? string.Empty : Printer.Port.IPAddress;

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfilePrinterSettings))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfilePrinterSettings);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfilePrinterSettings;
                dirSettings.Rows.Add(dataRow);
            }
            // Writing empty text for empty settings means the next load takes the stored empty
            // string, not a rebuild from device parameters, since the rebuild needs a null value.
            dataRow[MDSICheckCfg.Value] = string.IsNullOrEmpty(Printer.Settings) ? string.Empty : Printer.Settings;

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfileBankTerminalName))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileBankTerminalName);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfileBankTerminalName;
                dirSettings.Rows.Add(dataRow);
            }
            // BankTerminal is also read without a null check, so it must be set before Save, as
            // LoadSettings ensures.
            dataRow[MDSICheckCfg.Value] = string.IsNullOrEmpty(BankTerminal.DeviceName) ? string.Empty : BankTerminal.DeviceName;

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfileBankTerminalPortType))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileBankTerminalPortType);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfileBankTerminalPortType;
                dirSettings.Rows.Add(dataRow);
            }
            // Port type as invariant integer text, read back by the same three-way logic as the
            // printer.
            dataRow[MDSICheckCfg.Value] = ((int)BankTerminal.Port.Type).ToString(CultureInfo.InvariantCulture);

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfileBankTerminalPortNumber))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileBankTerminalPortNumber);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfileBankTerminalPortNumber;
                dirSettings.Rows.Add(dataRow);
            }
            // Port number as invariant text, read back by Convert.ToInt32 in LoadSettings.
            dataRow[MDSICheckCfg.Value] = BankTerminal.Port.Number.ToString(CultureInfo.InvariantCulture);

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfileBankTerminalPortIp))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileBankTerminalPortIp);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfileBankTerminalPortIp;
                dirSettings.Rows.Add(dataRow);
            }
            // An empty IP address is stored as empty text, which LoadSettings returns unchanged
            // through Convert.ToString.
            dataRow[MDSICheckCfg.Value] = string.IsNullOrEmpty(BankTerminal.Port.IPAddress) ? string.Empty : BankTerminal.Port.IPAddress;

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfileBankTerminalSettings))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileBankTerminalSettings);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfileBankTerminalSettings;
                dirSettings.Rows.Add(dataRow);
            }
            // Empty settings are stored as empty text and are not rebuilt from device parameters
            // on the next load.
            dataRow[MDSICheckCfg.Value] = string.IsNullOrEmpty(BankTerminal.Settings) ? string.Empty : BankTerminal.Settings;
            
            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfileBonusTerminalName))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileBonusTerminalName);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfileBonusTerminalName;
                dirSettings.Rows.Add(dataRow);
            }
            // When the bonus terminal is null, its name and every related row are still written,
            // as empty strings, not removed. On the next load the empty name keeps BonusTerminal
            // null and its other rows are ignored.
            dataRow[MDSICheckCfg.Value] = string.IsNullOrEmpty(BonusTerminal?.DeviceName) ? string.Empty : BonusTerminal.DeviceName;

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfileBonusTerminalPortType))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileBonusTerminalPortType);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfileBonusTerminalPortType;
                dirSettings.Rows.Add(dataRow);
            }
            // The empty string written for a missing device is never parsed as a port type,
            // because LoadSettings reads these rows only after finding a non-empty name.
            dataRow[MDSICheckCfg.Value] = BonusTerminal == null ? string.Empty : ((int)BonusTerminal.Port.Type).ToString(CultureInfo.InvariantCulture);

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfileBonusTerminalPortNumber))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileBonusTerminalPortNumber);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfileBonusTerminalPortNumber;
                dirSettings.Rows.Add(dataRow);
            }
            // Same rule for the port number: empty text when the terminal is absent, integer text
            // otherwise.
            dataRow[MDSICheckCfg.Value] = BonusTerminal == null ? string.Empty : BonusTerminal.Port.Number.ToString(CultureInfo.InvariantCulture);

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfileBonusTerminalPortIp))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileBonusTerminalPortIp);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfileBonusTerminalPortIp;
                dirSettings.Rows.Add(dataRow);
            }
            // The ?. guard covers a null BonusTerminal. When the terminal exists, its Port is read
            // directly.
            dataRow[MDSICheckCfg.Value] = string.IsNullOrEmpty(BonusTerminal?.Port.IPAddress) ? string.Empty : BonusTerminal.Port.IPAddress;

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfileBonusTerminalSettings))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileBonusTerminalSettings);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfileBonusTerminalSettings;
                dirSettings.Rows.Add(dataRow);
            }
            // Settings text or the empty string. Stored empty text is taken as it is on reload,
            // with no rebuild from device parameters.
            dataRow[MDSICheckCfg.Value] = string.IsNullOrEmpty(BonusTerminal?.Settings) ? string.Empty : BonusTerminal.Settings;

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfilePhoneQrTerminalName))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfilePhoneQrTerminalName);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfilePhoneQrTerminalName;
                dirSettings.Rows.Add(dataRow);
            }
            // The phone QR rows are written whether or not the device is configured, with empty
            // strings standing for its absence.
            dataRow[MDSICheckCfg.Value] = string.IsNullOrEmpty(PhoneQrTerminal?.DeviceName) ? string.Empty : PhoneQrTerminal.DeviceName;

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfilePhoneQrTerminalPortType))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfilePhoneQrTerminalPortType);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfilePhoneQrTerminalPortType;
                dirSettings.Rows.Add(dataRow);
            }
            // Empty text when the device is absent, otherwise the enum's integer value as
            // invariant text.
            dataRow[MDSICheckCfg.Value] = PhoneQrTerminal == null ? string.Empty : ((int)PhoneQrTerminal.Port.Type).ToString(CultureInfo.InvariantCulture);

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfilePhoneQrTerminalPortNumber))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfilePhoneQrTerminalPortNumber);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfilePhoneQrTerminalPortNumber;
                dirSettings.Rows.Add(dataRow);
            }
            // The port number is written only for a configured device. Otherwise the row is set to
            // the empty string.
            dataRow[MDSICheckCfg.Value] = PhoneQrTerminal == null ? string.Empty : PhoneQrTerminal.Port.Number.ToString(CultureInfo.InvariantCulture);

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfilePhoneQrTerminalPortIp))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfilePhoneQrTerminalPortIp);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfilePhoneQrTerminalPortIp;
                dirSettings.Rows.Add(dataRow);
            }
            // The IP address, or empty text when either the device or its address is missing.
            dataRow[MDSICheckCfg.Value] = string.IsNullOrEmpty(PhoneQrTerminal?.Port.IPAddress) ? string.Empty : PhoneQrTerminal.Port.IPAddress;

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfilePhoneQrTerminalSettings))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfilePhoneQrTerminalSettings);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfilePhoneQrTerminalSettings;
                dirSettings.Rows.Add(dataRow);
            }
            // Settings text for the phone QR device, with absence stored as the empty string.
            dataRow[MDSICheckCfg.Value] = string.IsNullOrEmpty(PhoneQrTerminal?.Settings) ? string.Empty : PhoneQrTerminal.Settings;

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfileCashQrTerminalName))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileCashQrTerminalName);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfileCashQrTerminalName;
                dirSettings.Rows.Add(dataRow);
            }
            // The cash QR device follows the same rule: every key is written, with empty strings
            // when the device is null.
            dataRow[MDSICheckCfg.Value] = string.IsNullOrEmpty(CashQrTerminal?.DeviceName) ? string.Empty : CashQrTerminal.DeviceName;

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfileCashQrTerminalPortType))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileCashQrTerminalPortType);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfileCashQrTerminalPortType;
                dirSettings.Rows.Add(dataRow);
            }
            // The port type is written as integer text only when the device exists, so a load
            // after a save with no cash QR device skips this row.
            dataRow[MDSICheckCfg.Value] = CashQrTerminal == null ? string.Empty : ((int)CashQrTerminal.Port.Type).ToString(CultureInfo.InvariantCulture);

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfileCashQrTerminalPortNumber))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileCashQrTerminalPortNumber);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfileCashQrTerminalPortNumber;
                dirSettings.Rows.Add(dataRow);
            }
            // Port number for the cash QR device, or empty text when it is absent.
            dataRow[MDSICheckCfg.Value] = CashQrTerminal == null ? string.Empty : CashQrTerminal.Port.Number.ToString(CultureInfo.InvariantCulture);

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfileCashQrTerminalPortIp))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileCashQrTerminalPortIp);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfileCashQrTerminalPortIp;
                dirSettings.Rows.Add(dataRow);
            }
            // The IP address for the cash QR device, or the empty string when there is no device
            // or no address.
            dataRow[MDSICheckCfg.Value] = string.IsNullOrEmpty(CashQrTerminal?.Port.IPAddress) ? string.Empty : CashQrTerminal.Port.IPAddress;

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfileCashQrTerminalSettings))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileCashQrTerminalSettings);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfileCashQrTerminalSettings;
                dirSettings.Rows.Add(dataRow);
            }
            // Settings for the cash QR device. Stored empty text is kept as it is on the next
            // load.
            dataRow[MDSICheckCfg.Value] = string.IsNullOrEmpty(CashQrTerminal?.Settings) ? string.Empty : CashQrTerminal.Settings;

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfileCertificateTerminalName))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileCertificateTerminalName);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfileCertificateTerminalName;
                dirSettings.Rows.Add(dataRow);
            }
            // The certificate terminal rows also use empty strings to record that the device is
            // absent.
            dataRow[MDSICheckCfg.Value] = string.IsNullOrEmpty(CertificateTerminal?.DeviceName) ? string.Empty : CertificateTerminal.DeviceName;

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfileCertificateTerminalPortType))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileCertificateTerminalPortType);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfileCertificateTerminalPortType;
                dirSettings.Rows.Add(dataRow);
            }
            // Port type as integer text, or empty text that LoadSettings never parses because the
            // name is empty.
            dataRow[MDSICheckCfg.Value] = CertificateTerminal == null ? string.Empty : ((int)CertificateTerminal.Port.Type).ToString(CultureInfo.InvariantCulture);

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfileCertificateTerminalPortNumber))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileCertificateTerminalPortNumber);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfileCertificateTerminalPortNumber;
                dirSettings.Rows.Add(dataRow);
            }
            // Port number for the certificate terminal, or empty text when there is none.
            dataRow[MDSICheckCfg.Value] = CertificateTerminal == null ? string.Empty : CertificateTerminal.Port.Number.ToString(CultureInfo.InvariantCulture);

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfileCertificateTerminalPortIp))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileCertificateTerminalPortIp);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfileCertificateTerminalPortIp;
                dirSettings.Rows.Add(dataRow);
            }
            // IP address, or the empty string when the device or its address is missing.
            dataRow[MDSICheckCfg.Value] = string.IsNullOrEmpty(CertificateTerminal?.Port.IPAddress) ? string.Empty : CertificateTerminal.Port.IPAddress;

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfileCertificateTerminalSettings))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileCertificateTerminalSettings);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfileCertificateTerminalSettings;
                dirSettings.Rows.Add(dataRow);
            }
            // Certificate terminal settings, with empty or absent values stored as empty text.
            dataRow[MDSICheckCfg.Value] = string.IsNullOrEmpty(CertificateTerminal?.Settings) ? string.Empty : CertificateTerminal.Settings;

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfilePrinterReportName))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfilePrinterReportName);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfilePrinterReportName;
                dirSettings.Rows.Add(dataRow);
            }
            // Only the report printer's name is persisted. Its port and settings are rebuilt from
            // that name on load, so changes to them in memory are not saved.
            dataRow[MDSICheckCfg.Value] = string.IsNullOrEmpty(PrinterReport?.DeviceName) ? string.Empty : PrinterReport.DeviceName;

            if (dirSettings.Rows.Contains(MDSICheckCfg.ScoPluginProfileDirectoryPostend))
            {
                dataRow = dirSettings.Rows.Find(MDSICheckCfg.ScoPluginProfileDirectoryPostend);
            }
            else
            {
                dataRow = dirSettings.NewRow();
                dataRow[MDSICheckCfg.Key] = MDSICheckCfg.ScoPluginProfileDirectoryPostend;
                dirSettings.Rows.Add(dataRow);
            }
            // Saved under the MDSICheckCfg.Value column, while LoadSettings reads this key with
            // the MDSCfg.CfgValue column name.
            dataRow[MDSICheckCfg.Value] = string.IsNullOrEmpty(DirectoryPostend) ? string.Empty : DirectoryPostend;
        }
    }
}
