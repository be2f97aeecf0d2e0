/*
 * Translates between the Printer and PrinterParameters tables of a SettingsDataSet and device
 * objects, in both directions. Loading turns each Printer row into a StoredDevice and asks the
 * nested StoredParameterMapper for the parameter rows that share its PrinterId. Saving first
 * empties both tables. It then writes one Printer row per device under a freshly generated
 * PrinterId and stores that device's parameters under the same key. Because the keys are
 * regenerated on every save, device objects loaded before a save do not carry the ids that the
 * next load will produce.
 */
using System;
using System.Collections.Generic;
using QuaneRen.PrintService.Globals;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.Devices;
using QuaneRen.MP2003.DeviceSupport.Support;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.PrintServer.PrintersSupport
{
    /// <summary>
    ///		Отображение данных об устройствах.
    /// </summary>
    internal sealed class StoredDeviceMapper
    {
        public StoredDeviceMapper()
        {
            parametersMapper = new StoredParameterMapper();
        }

        /// <summary>
        ///		Загрузка данных об устройсвах из набора данных.
        /// </summary>
        public IEnumerable<StoredDevice> LoadStoredDevices(SettingsDataSet dataSet)
        {
            if (dataSet == null)
                throw new ArgumentNullException("dataSet");

            List<StoredDevice>		storedDevices	= new List<StoredDevice>();

            // A missing Printer table is reported as an ArgumentException.
            if (dataSet.Printer == null)
                throw new ArgumentException();
            foreach (SettingsDataSet.PrinterRow row in dataSet.Printer.Rows)
            {
                // The whole parameters table is passed for every device, and each call scans all
                // of its rows, so the work grows with devices times parameter rows.
                storedDevices.Add(LoadDeviceFromRow(row, dataSet.PrinterParameters));
            }
            return storedDevices;
        }

        /// <summary>
        ///		Сохранение данных об устройстве.
        /// </summary>
        public void SaveDevices(IEnumerable<Device> devices, SettingsDataSet dataSet)
        {
            if (dataSet == null)
                throw new ArgumentNullException("dataSet");
            if (devices == null)
                throw new ArgumentNullException("devices");

            // Both tables are rebuilt from scratch, so any device that is missing from the passed
            // sequence is dropped from the data set.
            dataSet.PrinterParameters.Rows.Clear();
            dataSet.Printer.Rows.Clear();
            // Создать устройства в наборе данных:
            foreach ( Device device in devices)
            {
                AddDevice(device, dataSet);
            }
        }

        #region  private

        /// <summary>
        ///		Добавление устройства из заданных данных.
        /// </summary>
        private void AddDevice(Device device, SettingsDataSet dataSet)
        {
            // Создание строки:
            SettingsDataSet.PrinterRow row = dataSet.Printer.NewPrinterRow();
            // A new Guid is generated on each save and is never taken from the device. This links
            // the printer row to its parameter rows only within this write.
            Guid guid = Guid.NewGuid();
            row.PrinterId = guid;
            row.PrinterName = device.Description;
            // The device's Guid string is kept in the DeviceName column, and LoadDeviceFromRow
            // reads it back from there as deviceGuid.
            row.DeviceName = device.Guid;
            // The port type is stored by its enum name, for example "LPT", which
            // GetPortTypeByString maps back when loading.
            row.PortType = device.PortType.ToString();
            row.PortNumber = device.PortNumber;
            // Добавление строки:
            dataSet.Printer.Rows.Add(row);
            // Добавление параметров:
            this.parametersMapper.AddDeviceParameters(guid, device.Parameters, dataSet.PrinterParameters);
        }

        /// <summary>
        ///		Загрузка одной строки.
        /// </summary>
        private StoredDevice LoadDeviceFromRow(SettingsDataSet.PrinterRow row, SettingsDataSet.PrinterParametersDataTable parametersTable)
        {
            Guid                        guid            = row.PrinterId;
            IEnumerable<StoredParameter>	parameters		= this.parametersMapper.LoadDeviceParameters(guid, parametersTable);
            // The numeric id comes from the hash of the row's PrinterId. It is stable between
            // loads of the same file, but it changes after every SaveDevices call.
            int                         id              = guid.GetHashCode();

            string                      deviceGuid      = row.DeviceName;
            string                      description     = row.PrinterName;
            PortType                    portType        = GetPortTypeByString(row.PortType);
            int                         portNumber      = row.PortNumber;
            // Every loaded device gets this fixed port name, because AddDevice writes no port name
            // into the row.
            string                      portName        = "127.0.0.1";

            // Every row is loaded as a printer, whatever device it describes.
            return new StoredDevice(id, deviceGuid, description, DeviceType.Printer, 0, portType, portNumber, portName, parameters);
        }

        /// <summary>
        /// Compares the text with the name of each known PortType. "COM" yields PortType.COM, for
        /// example, while an unlisted or differently cased name throws ArgumentOutOfRangeException
        /// and aborts the whole LoadStoredDevices call.
        /// </summary>
        private PortType GetPortTypeByString(string portTypeString)
        {
            if (portTypeString == null)
                throw new ArgumentNullException("portTypeString");

            if (portTypeString == PortType.None.ToString())
                return PortType.None;
            if (portTypeString == PortType.USB.ToString())
                return PortType.USB;
            if (portTypeString == PortType.LPT.ToString())
                return PortType.LPT;
            if (portTypeString == PortType.COM.ToString())
                return PortType.COM;
            if (portTypeString == PortType.Serial.ToString())
                return PortType.Serial;
            if (portTypeString == PortType.Remote.ToString())
                return PortType.Remote;
            if (portTypeString == PortType.RawSerial.ToString())
                return PortType.RawSerial;

            throw new ArgumentOutOfRangeException();
        }
        #endregion

        #region private data

        private StoredParameterMapper parametersMapper;
        #endregion
    }
}
