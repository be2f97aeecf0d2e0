/*
 * Keeps one shared, in-memory copy of the application's profile: key/value settings in the CFG
 * table of a ProfileDataSet, plus the devices assigned to each subsystem. LoadProfile reads the
 * XML file next to the executable and rebuilds the three subsystems from its SYSTYPE, DEVICE and
 * DEVICEPARAM tables. SaveProfile rebuilds those device tables from the subsystem list and writes
 * the whole dataset back to the same file. The typed properties read and write CFG rows through
 * the Get/Set helpers, so changes only stay in memory until SaveProfile runs. Callers get the
 * single instance from GetUniqueInstance and should call LoadProfile before reading anything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.XPath;
using QuaneRen.Globals;
using QuaneRen.MP2003.DocManager.Enviroment.Properties;
using QuaneRen.Devices;
using QuaneRen.MP2003.Globals;
using System.Data;
using System.Xml.Serialization;
using QuaneRen.MP2003.Documents;

namespace QuaneRen.MP2003.DocManager.Enviroment
{
    /// <summary>
    /// Properties configuration
    /// </summary>
    public class ProfileSettings
    {
        /// <summary>
        /// The private constructor means GetUniqueInstance is the only way to get an instance.
        /// </summary>
        private ProfileSettings()
        {
        }

        #region IMPLEMENT GETUNIQUEINSTANCE
        /// <summary>
        /// Holds the single instance once GetUniqueInstance has created it; it is never reset
        /// afterwards.
        /// </summary>
        private static ProfileSettings settings;
        private static readonly string PRM_DEVICEID = "PRM_DEVICEID";
        private static readonly object guard = new object();

        /// <summary>
        /// The null check runs inside the lock, so two threads calling at the same moment cannot
        /// both create an instance; every call returns the same object.
        /// </summary>
        public static ProfileSettings GetUniqueInstance()
        {
            lock (guard)
            {
                if (settings == null)
                {
                    settings = new ProfileSettings();
                }
            }
            
            return settings;
        }
        #endregion

        #region Attributes

        /// <summary>
        /// LoadProfile replaces this dataset with a new one, so any value set before LoadProfile is
        /// discarded.
        /// </summary>
        private ProfileDataSet profileDataSet = new ProfileDataSet();
        /// <summary>
        /// Filled by LoadProfile with one entry for each SubsystemType, and read back by
        /// SaveProfile; other members lock on this list while they read or change it.
        /// </summary>
        private List<Subsystem> subsystemList = new List<Subsystem>();

        #endregion

        #region конфиг "подсистемы"

        /// <summary>
        /// Builds the array while holding the lock, so the caller gets a snapshot that later
        /// LoadProfile calls cannot change.
        /// </summary>
        public Subsystem[] Subsystems
        {
            get
            {
                lock (subsystemList)
                {
                    return subsystemList.ToArray();
                }
            }
        }

        /// <summary>
        /// Returns the first subsystem whose type matches, or null if the list holds none, for
        /// example before LoadProfile has run.
        /// </summary>
        public Subsystem GetSubsystem(SubsystemType subsystemType)
        {
            foreach (Subsystem subsystem in subsystemList)
            {
                if (subsystem.SubsystemType == subsystemType)
                {
                    return subsystem;
                }
            }

            return null;
        }

        /// <summary>
        /// A subsystem is added at most once, however many of its devices match; the result is
        /// empty if the device belongs to no subsystem.
        /// </summary>
        public Subsystem[] GetDeviceSubsystems(Device device)
        {
            List<Subsystem> result = new List<Subsystem>();
            lock (subsystemList)
            {
                foreach (Subsystem system in subsystemList)
                {
                    foreach (Device d in system.Devices)
                    {
                        if (device == d)
                        {
                            result.Add(system);
                            // Once one device has matched, the rest of this subsystem's devices do
                            // not need checking.
                            break;
                        }
                    }
                }
            }

            return result.ToArray();
        }

        #endregion

        #region Конфиг ОНЛАЙН (Параметры клиента для обработки данных с сервера)

        /// <summary>
        /// Stored as "1" or "0" like the other flags; off when the key is missing.
        /// </summary>
        public bool UseOnlineService
        {
            get
            {
                return GetBoolCfgValue(CfgKey.UseOnlineService, false);
            }
            set
            {
                SetBoolCfgValue(CfgKey.UseOnlineService, value);
            }
        }

        #endregion

        #region конфиг "приема товара"

        /// <summary>
        /// Stored as the enum's integer value written as text, so SystemNum is saved as "2".
        /// </summary>
        public ReceiptNumSearchType ReceiptNumSearchType
        {
            get
            {
                ProfileDataSet.CFGRow row = profileDataSet.CFG.FindByCFGKEY((int)CfgKey.ReceiptNumSearchType);
                // A missing row or a null value gives SystemNum.
                if (row == null || row.IsCFGVALUENull())
                {
                    return ReceiptNumSearchType.SystemNum;
                }

                // Text that does not parse as an integer makes Convert.ToInt32 throw a
                // FormatException.
                return (ReceiptNumSearchType)(Convert.ToInt32(row.CFGVALUE));
            }
            set
            {
                ProfileDataSet.CFGRow row = profileDataSet.CFG.FindByCFGKEY((int)CfgKey.ReceiptNumSearchType);
                if (row == null)
                {
                    row = profileDataSet.CFG.NewCFGRow();
                    row.CFGKEY = (int)CfgKey.ReceiptNumSearchType;
                    profileDataSet.CFG.Rows.Add(row);
                }

                row.CFGVALUE = ((int)value).ToString();
            }
        }

        public bool UseReceiptSAreaSearch
        {
            get
            {
                return GetBoolCfgValue(CfgKey.ReceiptUseSAreaSearch, true);
            }
            set
            {
                SetBoolCfgValue(CfgKey.ReceiptUseSAreaSearch, value);
            }
        }

        public bool UseReceiptDateSearch
        {
            get
            {
                return GetBoolCfgValue(CfgKey.ReceiptUseDateSearch, true);
            }
            set
            {
                SetBoolCfgValue(CfgKey.ReceiptUseDateSearch, value);
            }
        }

        public bool UseReceiptNumSearch
        {
            get
            {
                return GetBoolCfgValue(CfgKey.ReceiptUseNumSearch, true);
            }
            set
            {
                SetBoolCfgValue(CfgKey.ReceiptUseNumSearch, value);
            }
        }
        
        public bool CheckInvoicePack
        {
            get
            {
                return GetBoolCfgValue(CfgKey.CheckInvoicePack, true);
            }
            set
            {
                SetBoolCfgValue(CfgKey.CheckInvoicePack, value);
            }
        }

        /// <summary>
        /// Null is stored as an empty string, which GetIntCfgValue reads back as null, so "no root
        /// group" survives a save and reload.
        /// </summary>
        public int? RootGrpID
        {
            get
            {
                return GetIntCfgValue(CfgKey.RootGrpID, null);
            }
            set
            {
                SetIntCfgValue(CfgKey.RootGrpID, value);
            }
        }

        public int? RootExtGrpID
        {
            get
            {
                return GetIntCfgValue(CfgKey.RootExtGrpID, null);
            }
            set
            {
                SetIntCfgValue(CfgKey.RootExtGrpID, value);
            }
        }

        public string FastReportPath
        {
            get
            {
                return GetStringCfgValue(CfgKey.FastReportPath, "");
            }
            set
            {
                SetStringCfgValue(CfgKey.FastReportPath, value);
            }
        }

        /// <summary>
        /// The default of 0 is never null, so .Value is always safe here.
        /// </summary>
        public int DocFilterPeriod
        {
            get
            {
                return GetIntCfgValue(CfgKey.DocFilterPeriod, 0).Value;
            }
            set
            {
                SetIntCfgValue(CfgKey.DocFilterPeriod, value);
            }
        }

        /// <summary>
        /// A missing key gives the enum member whose value is 0.
        /// </summary>
        public SystemType CompanyTargetSystem
        {
            get
            {
                return (SystemType)GetIntCfgValue(CfgKey.CompanyTargetSystem, 0);
            }
            set
            {
                SetIntCfgValue(CfgKey.CompanyTargetSystem, (int)value);
            }
        }

        public SystemType ArtTargetSystem
        {
            get
            {
                return (SystemType)GetIntCfgValue(CfgKey.ArtTargetSystem, 0);
            }
            set
            {
                SetIntCfgValue(CfgKey.ArtTargetSystem, (int)value);
            }
        }

        /// <summary>
        /// Stored as an integer 1 or 0 instead of through the bool helpers, but the saved text is
        /// the same "1"/"0".
        /// </summary>
        public bool ShowDocItemNum
        {
            get
            {
                if ( GetIntCfgValue(CfgKey.ShowDocItemNum, 0) == 1)
                    return true;
                else
                    return false;
            }
            set
            {
                SetIntCfgValue(CfgKey.ShowDocItemNum, value ? 1 : 0);
            }
        }

        /// <summary>
        /// Holds a host:port string for the receipt service; a loopback address is returned when
        /// the key is missing or null.
        /// </summary>
        public string ReceiptServiceConParam
        {
            get
            {
                ProfileDataSet.CFGRow row = profileDataSet.CFG.FindByCFGKEY((int)CfgKey.ReceiptServiceConParam);
                if (row == null || row.IsCFGVALUENull())
                {
                    return "127.0.0.1:2003";
                }

                return row.CFGVALUE;
            }
            set
            {
                ProfileDataSet.CFGRow row = profileDataSet.CFG.FindByCFGKEY((int)CfgKey.ReceiptServiceConParam);
                if (row == null)
                {
                    row = profileDataSet.CFG.NewCFGRow();
                    row.CFGKEY = (int)CfgKey.ReceiptServiceConParam;
                    profileDataSet.CFG.Rows.Add(row);
                }

                row.CFGVALUE = value;
            }
        }

        #endregion

        #region Задания
        /// <summary>
        /// Maps a task document type to its own Edit*Task flag, so callers can ask about any task
        /// type with one call.
        /// </summary>
        public bool EditTask(DocumentType taskDocumentType)
        {
            switch (taskDocumentType)
            {
                case DocumentType.Invoice:
                    return EditInvoiceTask;
                case DocumentType.Inventory:
                    return EditInventoryTask;
                case DocumentType.Expenditure:
                    return EditExpenditureTask;
                case DocumentType.ExpenditureRefund:
                    return EditExpenditureRefundTask;
                case DocumentType.BillToPay:
                    return EditBillToPayTask;
                case DocumentType.Relocation:
                    return EditRelocationTask;
                default:
                    // Any document type without its own flag ends up here and throws.
                    throw new MPException(string.Format(CultureStrings.UnknownTaskType, taskDocumentType));
            }
        }

        public bool EditInvoiceTask
        {
            get
            {
                return GetBoolCfgValue(CfgKey.EditInvoiceTask, true);
            }
            set
            {
                SetBoolCfgValue(CfgKey.EditInvoiceTask, value);
            }
        }

        public bool EditInventoryTask
        {
            get
            {
                return GetBoolCfgValue(CfgKey.EditInventoryTask, true);
            }
            set
            {
                SetBoolCfgValue(CfgKey.EditInventoryTask, value);
            }
        }

        public bool EditExpenditureTask
        {
            get
            {
                return GetBoolCfgValue(CfgKey.EditExpenditureTask, true);
            }
            set
            {
                SetBoolCfgValue(CfgKey.EditExpenditureTask, value);
            }
        }

        public bool EditExpenditureRefundTask
        {
            get
            {
                return GetBoolCfgValue(CfgKey.EditExpenditureRefundTask, true);
            }
            set
            {
                SetBoolCfgValue(CfgKey.EditExpenditureRefundTask, value);
            }
        }

        public bool EditBillToPayTask
        {
            get
            {
                return GetBoolCfgValue(CfgKey.EditBillToPayTask, true);
            }
            set
            {
                SetBoolCfgValue(CfgKey.EditBillToPayTask, value);
            }
        }

        public bool EditRelocationTask
        {
            get
            {
                return GetBoolCfgValue(CfgKey.EditRelocationTask, true);
            }
            set
            {
                SetBoolCfgValue(CfgKey.EditRelocationTask, value);
            }
        }
        #endregion

        #region Конфиг "Инвентаризация"
        public bool InventoryMarkDifference
        {
            get
            {
                return GetBoolCfgValue(CfgKey.InventoryMarkDifference, false);
            }
            set
            {
                SetBoolCfgValue(CfgKey.InventoryMarkDifference, value);
            }
        }
        #endregion

        /// <summary>
        /// Not stored in CFG, so this flag and the next start as false for each process and
        /// SaveProfile does not keep them.
        /// </summary>
        private bool findDocItemByCode;
        public bool FindDocItemByCode
        {
            get
            {
                return this.findDocItemByCode;
            }
            set
            {
                this.findDocItemByCode = value;
            }
        }
        
        private bool findDocItemNameAsStartsWith;
        public bool FindDocItemNameAsStartsWith
        {
            get
            {
                return this.findDocItemNameAsStartsWith;
            }
            set
            {
                this.findDocItemNameAsStartsWith = value;
            }
        }

        #region ProfileFile namespace

        /// <summary>
        /// These numbers are the CFGKEY values written to the profile file, so renumbering a member
        /// would cut it off from values already saved.
        /// </summary>
        private enum CfgKey
        {
            UseOnlineService = 1,
            ReceiptServiceConParam = 2,
            ReceiptNumSearchType = 3,
            ReceiptUseSAreaSearch = 4,
            ReceiptUseDateSearch = 5,
            ReceiptUseNumSearch = 6,
            CheckInvoicePack = 7,
            RootGrpID = 8,
            RootExtGrpID = 9,
            FastReportPath = 10,
            DocFilterPeriod = 11,
            CompanyTargetSystem = 12,
            ArtTargetSystem = 13,
            ShowDocItemNum = 14,
            EditInvoiceTask = 15,
            EditInventoryTask = 16,
            EditExpenditureTask = 17,
            EditExpenditureRefundTask = 18,
            EditBillToPayTask = 19,
            EditRelocationTask = 20,
            InventoryMarkDifference = 21,
        }

        /// <summary>
        /// Builds the profile path from the executable's folder and the part of the AppDomain's
        /// friendly name before the first dot, adding a separator only when the folder path has
        /// none.
        /// </summary>
        private static string ProfileFileName
        {
            get
            {
                string fileName = System.AppDomain.CurrentDomain.BaseDirectory;
                if (fileName.EndsWith(Path.DirectorySeparatorChar.ToString()) == false)
                    fileName += Path.DirectorySeparatorChar;
                // For example, a friendly name "App.exe" gives "AppProfile.xml".
                fileName += System.AppDomain.CurrentDomain.FriendlyName.Split('.')[0] + "Profile.xml";
                return fileName;
            }
        }

        /// <summary>
        /// Scans every SYSTYPE row and builds the devices of the rows that name this subsystem; a
        /// subsystem with no rows comes back with an empty device list.
        /// </summary>
        Subsystem LoadSubsystem(SubsystemType subsystemType)
        {
            Subsystem result = new Subsystem(subsystemType);

            foreach (ProfileDataSet.SYSTYPERow sysTypeRow in this.profileDataSet.SYSTYPE)
            {
                // Subsystem names are matched ignoring case; a name that is not a SubsystemType
                // member makes Enum.Parse throw.
                SubsystemType sysType = (SubsystemType)Enum.Parse(typeof(SubsystemType), sysTypeRow.SYSTYPEID, true);
                if (sysType == subsystemType)
                {
                    Device device = CreateDeviceFromProfile(sysTypeRow.DEVICEID);
                    if (device != null)
                    {
                        result.Devices.Add(device);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Rebuilds a device from its DEVICE row, starts from the driver's own parameter list and
        /// overrides each parameter that has a DEVICEPARAM row for this device.
        /// </summary>
        Device CreateDeviceFromProfile(int deviceID)
        {
            List<Parameter> oParameters = new List<Parameter>();
            ProfileDataSet.DEVICERow deviceRow = this.profileDataSet.DEVICE.FindByDEVICEID(deviceID);
            if (deviceRow == null)
            {
                // A SYSTYPE row pointing at a device with no DEVICE row is skipped instead of
                // failing the load.
                return null;
            }

            DeviceType type = (DeviceType)Enum.Parse(typeof(DeviceType), deviceRow.DEVICETYPE, true);
            DeviceInfo deviceInfo = DeviceInfo.GetDevice(type, deviceRow.DEVICENAME);
            // Parameters with no saved row keep whatever value the driver already holds, so a new
            // driver parameter still gets a value.
            foreach (Parameter parameter in deviceInfo.DeviceDriver.Parameters)
            {
                ProfileDataSet.DEVICEPARAMRow confRow = this.profileDataSet.DEVICEPARAM.FindByDEVICEIDDEVICEPARAMKEY(deviceID, parameter.Key);
                if (confRow != null)
                {
                    switch (parameter.Type)
                    {
                        case Parameter.ParametrType.Int:
                        case Parameter.ParametrType.ComboBoxInt:
                            {
                                parameter.IntValue = Convert.ToInt32(confRow.DEVICEPARAMVALUE);
                                break;
                            }
                        case Parameter.ParametrType.String:
                        case Parameter.ParametrType.ComboBoxString:
                            {
                                parameter.StringValue = confRow.DEVICEPARAMVALUE;
                                break;
                            }
                        // The exception is thrown only when a saved row exists for a parameter of
                        // an unhandled type.
                        default:
                            {
                                string ss = String.Format(CultureStrings.UnknownParamType, parameter.Key,
                                            parameter.Type);
                                throw new DeviceException(ss);
                            }
                    }
                }

                // Every driver parameter is collected, whether or not a saved value was found.
                oParameters.Add(parameter);
            }

            // Unlike the subsystem and device type, the port type is parsed with case taken into
            // account.
            PortType type1 = (PortType)Enum.Parse(typeof(PortType), deviceRow.PORTTYPE);
            Port port = new Port(type1, deviceRow.PORTNUMBER, deviceRow.PORTADDRESS);

            Device device1 = new Device(deviceRow.DEVICEID, port, deviceInfo);
            // Puts the collected list back on the new device's driver so it carries the values
            // read from the profile.
            device1.DeviceDriver.Parameters = oParameters.ToArray();
            return device1;
        }
        /// <summary>
        /// загрузка конфигурации
        /// </summary>
        public void LoadProfile()
        {
            // A fresh dataset is used so nothing from an earlier load is left behind; when the
            // file does not exist all tables stay empty and every setting property returns its
            // default.
            this.profileDataSet = new ProfileDataSet();
            if (File.Exists(ProfileFileName))
            {
                profileDataSet.ReadXml(ProfileFileName);
            }

            // Rebuilt under the lock so readers never see a half-filled list; the order is
            // Article, Authorization, DataTerminal, and each call creates new Device objects.
            lock (subsystemList)
            {
                subsystemList.Clear();
                subsystemList.Add(LoadSubsystem(SubsystemType.Article));
                subsystemList.Add(LoadSubsystem(SubsystemType.Authorization));
                subsystemList.Add(LoadSubsystem(SubsystemType.DataTerminal));
            }
        }

        /// <summary>
        /// сохранение конфигурации
        /// </summary>
        public void SaveProfile()
        {
            // Only the device tables are cleared; the CFG settings rows are kept and saved as they
            // are.
            profileDataSet.SYSTYPE.Clear();
            profileDataSet.DEVICEPARAM.Clear();
            profileDataSet.DEVICE.Clear();

            lock (subsystemList)
            {
                foreach (Subsystem subsystem in subsystemList)
                {
                    foreach (Device device in subsystem.Devices)
                    {
                        ProfileDataSet.DEVICERow deviceRow = profileDataSet.DEVICE.FindByDEVICEID(device.DeviceID);
                        // A device shared by several subsystems gets one DEVICE row and one set of
                        // parameter rows, written the first time it is seen.
                        if (deviceRow == null)
                        {
                            deviceRow = profileDataSet.DEVICE.NewDEVICERow();
                            deviceRow.DEVICEID = device.DeviceID;
                            deviceRow.DEVICENAME = device.DeviceDriver.DeviceName;
                            deviceRow.DEVICETYPE = device.DeviceType.ToString();
                            deviceRow.PORTTYPE = device.Port.Type.ToString();
                            deviceRow.PORTNUMBER = device.Port.Number;
                            deviceRow.PORTADDRESS = device.Port.IPAddress;

                            profileDataSet.DEVICE.Rows.Add(deviceRow);

                            foreach (Parameter parameter in device.DeviceDriver.Parameters)
                            {
                                ProfileDataSet.DEVICEPARAMRow paramRow = profileDataSet.DEVICEPARAM.NewDEVICEPARAMRow();
                                paramRow.DEVICEID = device.DeviceID;
                                paramRow.DEVICEPARAMKEY = parameter.Key;
                                paramRow.DEVICEPARAMVALUE = parameter.ToString();
                                profileDataSet.DEVICEPARAM.Rows.Add(paramRow);
                            }
                        }

                        // A SYSTYPE row is added for every subsystem/device pair, so a shared
                        // device appears in SYSTYPE once per subsystem, which is what
                        // LoadSubsystem reads back.
                        ProfileDataSet.SYSTYPERow subsysRow = profileDataSet.SYSTYPE.NewSYSTYPERow();
                        subsysRow.DEVICEID = device.DeviceID;
                        subsysRow.SYSTYPEID = subsystem.SubsystemType.ToString();
                        profileDataSet.SYSTYPE.Rows.Add(subsysRow);
                    }
                }
            }
            
            // The schema is written with the data so ReadXml in LoadProfile can restore the typed
            // columns.
            profileDataSet.WriteXml(ProfileFileName, XmlWriteMode.WriteSchema);
        }

        #region dbnull для Int32? при записи в профайл

        /// <summary>
        /// Adds 1 to the counter kept in FileSettings, using 0 when none is stored, saves the
        /// result and returns it: the first call gives 1, and a stored 4 becomes 5.
        /// </summary>
        public static int GetNextDeviceID()
        {
            int result = FileSettings.GetInt(PRM_DEVICEID, 0) + 1;
            FileSettings.SetParameter(PRM_DEVICEID, result.ToString(), false, "");
            return result;
        }

        #region Используемые методы

        private int? GetIntCfgValue(CfgKey cfgKey, int? defaultValue)
        {
            ProfileDataSet.CFGRow row = profileDataSet.CFG.FindByCFGKEY((int)cfgKey);

            // A missing row, a null value and an empty string all give the default, which is how a
            // null written by SetIntCfgValue reads back.
            if (row == null || row.IsCFGVALUENull( ) || row.CFGVALUE == "")
                return defaultValue;
            
            // Non-numeric text makes Convert.ToInt32 throw instead of returning the default.
            return Convert.ToInt32(row.CFGVALUE);
        }

        private void SetIntCfgValue(CfgKey cfgKey, int? value)
        {
            ProfileDataSet.CFGRow row = profileDataSet.CFG.FindByCFGKEY((int)cfgKey);

            if (row == null)
            {
                row = profileDataSet.CFG.NewCFGRow();
                row.CFGKEY = (int)cfgKey;
                profileDataSet.CFG.Rows.Add(row);
            }

            // An empty string stands for null so the getter can tell "no value" apart from 0.
            if (value == null)
                row.CFGVALUE = "";
            else
                row.CFGVALUE = value.ToString();
        }

        private string GetStringCfgValue(CfgKey cfgKey, string defaultValue)
        {
            ProfileDataSet.CFGRow row = profileDataSet.CFG.FindByCFGKEY((int)cfgKey);

            // Only a missing row or a null value give the default here; an empty string is
            // returned as it is.
            if (row == null || row.IsCFGVALUENull( ))
                return defaultValue;

            return row.CFGVALUE;
        }

        private void SetStringCfgValue(CfgKey cfgKey, string value)
        {
            ProfileDataSet.CFGRow row = profileDataSet.CFG.FindByCFGKEY((int)cfgKey);

            if (row == null)
            {
                row = profileDataSet.CFG.NewCFGRow();
                row.CFGKEY = (int)cfgKey;
                profileDataSet.CFG.Rows.Add(row);
            }

            row.CFGVALUE = value;
        }

        private bool GetBoolCfgValue(CfgKey cfgKey, bool defaultValue)
        {
            ProfileDataSet.CFGRow row = profileDataSet.CFG.FindByCFGKEY((int)cfgKey);

            // A missing, null or empty value gives the default for that key; each flag has its own
            // default at the property.
            if (row == null || row.IsCFGVALUENull( ) || row.CFGVALUE == "")
                return defaultValue;

            // Only "1" reads as true; any other integer, such as "0" or "2", reads as false.
            return Convert.ToInt32(row.CFGVALUE) == 1;
        }

        private void SetBoolCfgValue(CfgKey cfgKey, bool value)
        {
            ProfileDataSet.CFGRow row = profileDataSet.CFG.FindByCFGKEY((int)cfgKey);

            if (row == null)
            {
                row = profileDataSet.CFG.NewCFGRow();
                row.CFGKEY = (int)cfgKey;
                profileDataSet.CFG.Rows.Add(row);
            }

            // Flags are stored as "1"/"0" so GetBoolCfgValue and integer readers such as
            // ShowDocItemNum can both parse them.
            row.CFGVALUE = value ? "1" : "0";
        }
        #endregion

        #endregion

        #endregion
    }
}
