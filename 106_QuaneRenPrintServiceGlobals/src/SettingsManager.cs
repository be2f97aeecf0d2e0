/*
 * Stores print-service settings in a typed DataSet saved as XML and exposes them through two
 * explicitly implemented interfaces, one for printer registrations and one for application
 * parameters. Load reads the file and accepts it as the baseline. Callers then change rows in
 * memory, and Save accepts those changes and writes them back. A printer row keeps only a device
 * name, a port and parameter text. Reading it back matches the device name against driver types
 * found by scanning a DLL directory, then lays the stored values over that driver's default
 * parameters. The public edit methods snapshot or restore the whole dataset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Data;
using System.IO;
using QuaneRen.Devices.Printers;
using QuaneRen.Globals;
using QuaneRen.Devices;

namespace QuaneRen.PrintService.Globals
{
    /// <summary>
    /// Both interfaces declare BeginEdit, EndEdit and CancelEdit and implement them explicitly. A
    /// call through a SettingsManager reference therefore reaches the public snapshot methods,
    /// while a call through either interface reaches the table-level versions.
    /// </summary>
    public class SettingsManager : IPrinterParametersManager, IApplicationParameters
    {
        #region Fields

        /// <summary>
        /// Holds all settings tables. RestoreDataSet replaces this instance, so anything still
        /// holding the old tables keeps seeing the old data.
        /// </summary>
        private SettingsDataSet settingsDataSet;
        /// <summary>
        /// Path of the XML file that Load reads and Save writes.
        /// </summary>
        private string fileName;
        /// <summary>
        /// DiffGram bytes captured by the public BeginEdit. Null means no snapshot is pending, and
        /// EndEdit, Load, Save and a restore all reset it to null.
        /// </summary>
        private byte[] dataSetSnapshot;

        /// <summary>
        /// Scans the drivers directory for driver types, but not until GetAvailablePrinters is
        /// first called.
        /// </summary>
        private PrinterManager printerManager;

        #endregion

        #region Constructors

        public SettingsManager(string fileName, string driversDirectory)
        {
            settingsDataSet = new SettingsDataSet();
            this.fileName = fileName;
            dataSetSnapshot = null;

            printerManager = new PrinterManager(driversDirectory);
        }

        #endregion

        #region IPrinterParameterManager Members

        void IPrinterParametersManager.BeginEdit()
        {
            // BeginInit and EndInit only bracket initialization of the two tables and record
            // nothing. CancelEdit relies instead on each row's state since the last AcceptChanges.
            settingsDataSet.Printer.BeginInit();
            settingsDataSet.PrinterParameters.BeginInit();
       }

        void IPrinterParametersManager.EndEdit()
        {
            settingsDataSet.Printer.EndInit();
            settingsDataSet.PrinterParameters.EndInit();
        }

        void IPrinterParametersManager.CancelEdit()
        {
            // RejectChanges returns both tables to what Load or Save last accepted: added rows are
            // removed, and deleted or modified rows are restored.
            settingsDataSet.Printer.RejectChanges();
            settingsDataSet.PrinterParameters.RejectChanges();
        }

        IFiscalPrinter[] IPrinterParametersManager.GetAvailablePrinters()
        {
            // Returns new instances of every loaded driver type, whether or not a printer using it
            // is registered.
            return printerManager.GetAvailablePrinters();
        }

        BindingList<PrinterInfo> IPrinterParametersManager.GetRegisteredPrinters()
        {
            BindingList<PrinterInfo> printers = new BindingList<PrinterInfo>();

            // A row whose DeviceName matches no loaded driver gets a null printer from
            // CreatePrinter and is skipped.
            foreach (SettingsDataSet.PrinterRow row in settingsDataSet.Printer.Rows)
            {
                // Fields of a deleted row cannot be read, so rows that DeletePrinter marked but
                // Save has not yet written are skipped.
                if (row.RowState == DataRowState.Deleted)
                    continue;
                IFiscalPrinter printer = CreatePrinter(row.DeviceName);
                if (printer == null)
                    continue;
                Guid id = row.PrinterId;
                string name = row.PrinterName;
                // The fresh instance's parameters act as defaults. They are replaced by a copy
                // that carries the values stored for this printer id.
                printer.Parameters = GetPrintersParameters(id, printer.Parameters);
                // Throws when the stored port type is unknown, which ends the whole listing.
                Port port = GetPort(row);
                PrinterInfo printerInfo = new PrinterInfo(id, name, port, printer);
                printers.Add(printerInfo);
            }

            return printers;
        }

        void IPrinterParametersManager.AddPrinter(PrinterInfo prnInfo)
        {
            // The printer row is added before its parameter rows, and each parameter row carries
            // the same PrinterId.
            SettingsDataSet.PrinterRow printerRow = 
                settingsDataSet.Printer.NewPrinterRow();
            printerRow.PrinterId = prnInfo.Id;
            printerRow.PrinterName = prnInfo.Name;
            printerRow.DeviceName = prnInfo.Printer.DeviceName;
            // Port type is stored as its enum name, for example COM, which GetPort parses back
            // without regard to case.
            printerRow.PortType = prnInfo.Port.Type.ToString();
            printerRow.PortNumber = prnInfo.Port.Number;

            settingsDataSet.Printer.AddPrinterRow(printerRow);

            for (int i = 0; i < prnInfo.Printer.Parameters.Length; i++)
            {
                Parameter par = prnInfo.Printer.Parameters[i];
                SettingsDataSet.PrinterParametersRow parRow =
                    settingsDataSet.PrinterParameters.NewPrinterParametersRow();
                parRow.PrinterId = prnInfo.Id;
                parRow.PrinterParametersKey = par.Key;
                string temp = null;
                // Integer and PasswordInt values are stored as decimal text, so 9600 becomes
                // "9600" for GetPrintersParameters to parse with int.Parse. Other types store
                // StringValue unchanged.
                if (par.Type == Parameter.ParametrType.PasswordInt ||
                    par.Type == Parameter.ParametrType.Integer)
                {
                    temp = par.IntValue.ToString();
                }
                else
                {
                    temp = par.StringValue;
                }
                parRow.PrinterParametersValue = temp;

                settingsDataSet.PrinterParameters.AddPrinterParametersRow(parRow);
            }
        }

        void IPrinterParametersManager.ModifyPrinter(PrinterInfo prnInfo)
        {
            SettingsDataSet.PrinterRow printerRow =
                settingsDataSet.Printer.FindByPrinterId(prnInfo.Id);
            printerRow.PrinterName = prnInfo.Name;
            printerRow.DeviceName = prnInfo.Printer.DeviceName;
            printerRow.PortType = prnInfo.Port.Type.ToString();
            printerRow.PortNumber = prnInfo.Port.Number;

            // Only parameters present in prnInfo are written. Stored rows whose keys prnInfo lacks
            // stay unchanged.
            for (int i = 0; i < prnInfo.Printer.Parameters.Length; i++)
            {
                Parameter par = prnInfo.Printer.Parameters[i];
                SettingsDataSet.PrinterParametersRow parRow =
                    settingsDataSet.PrinterParameters.FindByPrinterIdPrinterParametersKey(
                        prnInfo.Id, par.Key);
                // A parameter with no stored row gets a new one. An existing row only has its
                // value replaced.
                if (parRow == null)
                {
                    parRow = settingsDataSet.PrinterParameters.NewPrinterParametersRow();
                    parRow.PrinterId = prnInfo.Id;
                    parRow.PrinterParametersKey = par.Key;
                    string temp = null;
                    if (par.Type == Parameter.ParametrType.PasswordInt ||
                        par.Type == Parameter.ParametrType.Integer)
                    {
                        int value = par.IntValue;
                        temp = value.ToString();
                    }
                    else
                    {
                        temp = par.StringValue;
                    }
                    parRow.PrinterParametersValue = temp;

                    settingsDataSet.PrinterParameters.AddPrinterParametersRow(parRow);
                }
                else
                {
                    string temp = null;
                    if (par.Type == Parameter.ParametrType.PasswordInt ||
                        par.Type == Parameter.ParametrType.Integer)
                    {
                        temp = par.IntValue.ToString();
                    }
                    else
                    {
                        temp = par.StringValue;
                    }
                    parRow.PrinterParametersValue = temp;
                }
            }
        }

        void IPrinterParametersManager.DeletePrinter(PrinterInfo prnInfo)
        {
            // Looked up before the parameter rows are removed. If the id is missing, the final
            // Delete throws.
            SettingsDataSet.PrinterRow printerRow =
                settingsDataSet.Printer.FindByPrinterId(prnInfo.Id);

            // Removes only the parameter rows whose keys appear in prnInfo's parameters. Rows with
            // other keys for this id stay in the table.
            for (int i = 0; i < prnInfo.Printer.Parameters.Length; i++)
            {
                Parameter par = prnInfo.Printer.Parameters[i];
                SettingsDataSet.PrinterParametersRow parRow =
                    settingsDataSet.PrinterParameters.FindByPrinterIdPrinterParametersKey(
                        prnInfo.Id, par.Key);
                // Delete removes a row added since the last AcceptChanges outright. An accepted
                // row is only marked Deleted until Save.
                if (parRow != null)
                    parRow.Delete();
            }

            printerRow.Delete();
        }

        #endregion

        #region Private printer methods

        /// <summary>
        /// Compares the stored device name case-sensitively with each available driver and returns
        /// another new instance of the matching type, or null when none matches.
        /// </summary>
        private IFiscalPrinter CreatePrinter(string printerName)
        {
            IFiscalPrinter[] printers = printerManager.GetAvailablePrinters();

            foreach (IFiscalPrinter printer in printers)
            {
                if (string.Compare(printer.DeviceName, printerName, false) == 0)
                    return (IFiscalPrinter)Activator.CreateInstance(printer.GetType());
            }

            return null;
        }

        private Parameter[] GetPrintersParameters(Guid id, Parameter[] defaultParameters)
        {
            // A driver with no parameters yields an empty array rather than null.
            if (defaultParameters == null)
                return new Parameter[0];

            // Stored values are written into the array that CloneParameters returns, not into
            // defaultParameters.
            Parameter[] ret = CloneParameters(defaultParameters);
            foreach (Parameter par in ret)
            {
                // Each parameter is read on its own. Any failure, such as a null entry or text
                // that int.Parse rejects, leaves that parameter at its default and moves on to the
                // next.
                try
                {
                    SettingsDataSet.PrinterParametersRow parRow =
                        settingsDataSet.PrinterParameters.FindByPrinterIdPrinterParametersKey(
                        id, par.Key);
                    if (parRow != null)
                    {
                        // String and Password parameters take the stored text, and a null value
                        // becomes empty. Every other type is parsed as an int, where a null value
                        // keeps the default and a stored "9600" sets IntValue to 9600.
                        if ((par.Type == Parameter.ParametrType.String) ||
                            (par.Type == Parameter.ParametrType.Password))
                        {
                            if (parRow.IsPrinterParametersValueNull())
                                par.StringValue = string.Empty;
                            else
                                par.StringValue = parRow.PrinterParametersValue;
                        }
                        else
                        {
                            if (parRow.IsPrinterParametersValueNull() == false)
                                par.IntValue = int.Parse(parRow.PrinterParametersValue);
                        }
                    }
                }
                catch
                {
                }
            }

            return ret;
        }

        private Parameter[] CloneParameters(Parameter[] parameters)
        {
            Parameter[] ret = new Parameter[parameters.Length];
            for (int i = 0; i < ret.Length; i++)
            {
                // Null entries stay null in the copy.
                if (parameters[i] != null)
                    ret[i] = (Parameter)parameters[i].Clone();
            }

            return ret;
        }

        private Port GetPort(SettingsDataSet.PrinterRow printerData)
        {
            // Parsing ignores case, so "com" and "COM" both give PortType.COM. A name that is not
            // a PortType member makes Enum.Parse throw.
            PortType type = (PortType)Enum.Parse(
                typeof(PortType), printerData.PortType, true);
            switch (type)
            {
                // None, COM and IP all build a port from the stored number. Any other PortType
                // value is logged and raised as a SettingsManagerException.
                case PortType.None:
                case PortType.COM:
                    return new Port(type, printerData.PortNumber);
                case PortType.IP:
                    return new Port(type, printerData.PortNumber);
                default:
                    string errMessage =
                        string.Format(CultureStrings.NotSupportedPortType,
                                      type.ToString());
                    Log.Write(errMessage, Log.MessageType.ERROR, this);
                    throw new SettingsManagerException(errMessage);
            }
        }

        #endregion

        #region IApplicationParameters Members

        /// <summary>
        /// Acts only on the ApplicationParameters table, leaving the printer tables alone.
        /// </summary>
        void IApplicationParameters.BeginEdit()
        {
            settingsDataSet.ApplicationParameters.BeginInit();
        }

        void IApplicationParameters.EndEdit()
        {
            settingsDataSet.ApplicationParameters.EndInit();
        }

        void IApplicationParameters.CancelEdit()
        {
            settingsDataSet.ApplicationParameters.RejectChanges();
        }

        int IApplicationParameters.RemoteObjectChannelPort
        {
            get
            {
                string value = GetApplicationParameter(
                    ApplicationParameters.RemoteObjectChannelPort);
                // A missing row yields the built-in default. Stored text that is not an integer
                // makes Convert.ToInt32 throw a FormatException.
                if (value == null)
                    return Consts.DefaultParameters.RemoteObjectChannelPort;

                return Convert.ToInt32(value);
            }
            set
            {
                SetApplicationParameter(
                    ApplicationParameters.RemoteObjectChannelPort,
                    value.ToString());
            }
        }

        TimeSpan IApplicationParameters.TaskExpirationPeriod
        {
            get
            {
                string value = GetApplicationParameter(
                    ApplicationParameters.TaskExpirationPeriod);
                // The period is stored in whole minutes, so "30" gives 00:30:00, and a missing row
                // falls back to the default minute count.
                int minutes = value == null ?
                    Consts.DefaultParameters.TaskExpirationPeriod :
                    Convert.ToInt32(value);
                return TimeSpan.FromMinutes(minutes);
            }
            set
            {
                // Convert.ToInt32 rounds TotalMinutes to the nearest integer, with halves going to
                // even. For example, 1:30:40 is 90.67 minutes and is stored as "91", so the
                // seconds are lost.
                SetApplicationParameter(
                    ApplicationParameters.TaskExpirationPeriod,
                    Convert.ToInt32(value.TotalMinutes).ToString());
            }
        }

        CultureInfo IApplicationParameters.CultureInfo
        {
            get
            {
                // Uses a key from CultureSettingsHelper rather than the ApplicationParameters
                // enum. There is no setter, so this class only reads the value and never writes
                // it.
                string keyValue = CultureSettingsHelper.CultureInfoNameKey;
                SettingsDataSet.ApplicationParametersRow cltRow =
                    this.settingsDataSet.ApplicationParameters.FindByParamKey(
                    keyValue);
                // With no row, the helper's default is returned. A stored name that .NET does not
                // recognise makes the CultureInfo constructor throw.
                if (cltRow == null)
                    return CultureSettingsHelper.DefaultCultureInfo;
                else
                    return new CultureInfo(cltRow.ParamValue);
            }
        }

        #endregion

        #region Private application parameters methods

        /// <summary>
        /// Member names double as stored keys through CreateKeyForApplicationParameter, so renaming
        /// one orphans any values already saved under the old name.
        /// </summary>
        private enum ApplicationParameters
        {
            RemoteObjectChannelPort,
            TaskExpirationPeriod
        }

        private void SetApplicationParameter(ApplicationParameters parameter, string value)
        {
            string paramKey = CreateKeyForApplicationParameter(parameter);

            SettingsDataSet.ApplicationParametersDataTable parametersTable =
                this.settingsDataSet.ApplicationParameters;
            SettingsDataSet.ApplicationParametersRow parametersRow =
                parametersTable.FindByParamKey(paramKey);
            // Creates the row on the first set and otherwise overwrites its value in place. Either
            // way, the change stays pending until Save.
            if (parametersRow == null)
            {
                parametersRow = parametersTable.NewApplicationParametersRow();
                parametersRow.ParamKey = paramKey;
                parametersRow.ParamValue = value;

                parametersTable.AddApplicationParametersRow(parametersRow);
            }
            else
            {
                parametersRow.ParamKey = paramKey;
                parametersRow.ParamValue = value;
            }
        }

        private string GetApplicationParameter(ApplicationParameters parameter)
        {
            string paramKey = CreateKeyForApplicationParameter(parameter);

            SettingsDataSet.ApplicationParametersRow parametersRow =
                settingsDataSet.ApplicationParameters.FindByParamKey(paramKey);
            // Null marks an absent row, which the property getters replace with their defaults.
            if (parametersRow == null)
                return null;
            else
                return parametersRow.ParamValue;
        }

        private string CreateKeyForApplicationParameter(
            ApplicationParameters param)
        {
            // For example, TaskExpirationPeriod becomes the key "TaskExpirationPeriod".
            return param.ToString();
        }

        #endregion

        #region Public methods

        public void BeginEdit()
        {
            // Snapshots every table so that a later CancelEdit can restore them. Calling this
            // again overwrites the earlier snapshot.
            BackupDataSet();
        }

        public void EndEdit()
        {
            // Keeps the current in-memory data and drops the snapshot. Nothing is written until
            // Save.
            dataSetSnapshot = null;
        }

        public void CancelEdit()
        {
            // Without a prior BeginEdit there is no snapshot, so nothing changes.
            RestoreDataSet();
        }

        public void Load()
        {
            // Drops any snapshot, because it describes data that is about to be replaced.
            dataSetSnapshot = null;

            // Clearing first keeps rows from an earlier Load from merging with the file's rows.
            settingsDataSet.Clear();

            // A missing file leaves every table empty, so getters return their defaults and no
            // printers are registered.
            if (File.Exists(fileName) == true)
            {
                settingsDataSet.ReadXml(fileName);
                // Marks the loaded rows as unchanged, which makes them the state that
                // RejectChanges returns to.
                settingsDataSet.AcceptChanges();
            }
        }

        public void Save()
        {
            // Accepting before writing discards rows marked Deleted and makes the saved data the
            // new baseline for RejectChanges.
            settingsDataSet.AcceptChanges();
            settingsDataSet.WriteXml(fileName);
            dataSetSnapshot = null;
        }

        #endregion

        #region Private common methods

        private void BackupDataSet()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // DiffGram keeps each row's state and original values. A restore therefore
                // reproduces pending additions, edits and deletions, not just current values.
                settingsDataSet.WriteXml(stream, XmlWriteMode.DiffGram);
                stream.Position = 0;
                dataSetSnapshot = stream.ToArray();
            }
        }

        private void RestoreDataSet()
        {
            if (dataSetSnapshot != null)
            {
                using (MemoryStream stream = new MemoryStream(dataSetSnapshot))
                {
                    SettingsDataSet restored = new SettingsDataSet();
                    restored.ReadXml(stream, XmlReadMode.DiffGram);
                    // Swaps in the new instance rather than refilling the old one.
                    settingsDataSet = restored;
                }
                dataSetSnapshot = null;
            }
        }

        #endregion

        #region Private manager

        /// <summary>
        /// Loads driver assemblies once per manager and hands out new driver instances on every
        /// request.
        /// </summary>
        class PrinterManager
        {
            private string driversDirectory;
            /// <summary>
            /// Driver types found by the first scan. The list is null until then and never
            /// rescanned, so DLLs added later are not seen.
            /// </summary>
            List<Type> printers;
            
            /// <param name="driversDirectory">
            /// Директория с плагинами.
            /// </param>
            public PrinterManager(string driversDirectory)
            {
                this.driversDirectory = driversDirectory;
                printers = null;
            }

            public IFiscalPrinter[] GetAvailablePrinters()
            {
                if (printers == null)
                {
                    printers = new List<Type>();
                    DirectoryInfo dirInfo = new DirectoryInfo(driversDirectory);
                    FileInfo[] files = dirInfo.GetFiles("*.dll");
                    foreach (FileInfo file in files)
                    {
                        try
                        {
                            // An assembly that fails to load or to list its exported types is
                            // skipped silently.
                            Assembly assembly = Assembly.LoadFile(file.FullName);
                            Type[] types = assembly.GetExportedTypes();
                            foreach (Type type in types)
                            {
                                try
                                {
                                    // Matches by the interface's full name, then creates a
                                    // throwaway instance so that only types with a usable
                                    // parameterless constructor are kept.
                                    if (type.GetInterface(
                                        typeof(IFiscalPrinter).ToString()) != null)
                                    {
                                        Activator.CreateInstance(type);
                                        printers.Add(type);
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                List<IFiscalPrinter> ret = new List<IFiscalPrinter>(printers.Count);
                foreach (Type tp in printers)
                {
                    // Every call returns fresh instances, so callers never share driver objects.
                    ret.Add((IFiscalPrinter)Activator.CreateInstance(tp));
                }

                return ret.ToArray();
            }
        }

        #endregion
    }
}
