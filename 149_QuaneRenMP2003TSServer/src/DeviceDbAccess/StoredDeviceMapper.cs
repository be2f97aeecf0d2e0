using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.Devices;
using QuaneRen.Globals;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.TSServer.DeviceDbAccess
{
	/// <summary>
	/// Маппер устройств
	/// </summary>
	internal sealed class StoredDeviceMapper
	{
		/// <summary>
		/// Создаёт экземпляр класса <see cref="StoredDeviceMapper"/>
		/// </summary>
		public StoredDeviceMapper()
		{
		}

		/// <summary>
		/// Получить ИД устройства.
		/// </summary>
		public int GetDeviceId(DataRow row)
		{
			if (row == null) {
				throw new ArgumentNullException("row");
			}

			// Convert.ToInt32 throws on DBNull, so a row without a device id stops the whole load.
			return Convert.ToInt32(row[SyncConst.TSDevice.DeviceID]);
		}

		/// <summary>
		/// Получить устройство из строки таблицы.
		/// </summary>
		public StoredDevice GetDeviceFromRow(DataRow row, IEnumerable<StoredParameter> storedParams)
		{
			if (row == null) {
				throw new ArgumentNullException("row");
			}

			if (storedParams == null) {
				throw new ArgumentNullException("storedParams");
			}

			int devId = Convert.ToInt32(row[SyncConst.TSDevice.DeviceID]);
			// ToString on DBNull gives an empty string, so null name, address or description
			// columns load as empty text rather than failing.
			string devName = row[SyncConst.TSDevice.DeviceName].ToString();
			string devTypeStr = row[SyncConst.TSDevice.DeviceType].ToString();
			// The stored type text must name a DeviceType kind, or the row fails with ArgumentException.
			DeviceType devType = GetDeviceTypeByString(devTypeStr);
			// Group mask and port number are read with Convert.ToInt32, so a null in either column
			// throws.
			int GroupMask = Convert.ToInt32(row[SyncConst.TSDevice.GroupMask]);
			string portTypeStr = row[SyncConst.TSDevice.PortType].ToString();

			PortType portType = GetPortTypeByString(portTypeStr);
			int portNumber = Convert.ToInt32(row[SyncConst.TSDevice.PortNumber]);
			string portAddress = row[SyncConst.TSDevice.PortAddress].ToString();
			string description = row[SyncConst.TSDevice.Description].ToString();

			return new StoredDevice(
				devId,
				devName,
				description,
				devType,
				GroupMask,
				portType,
				portNumber,
				portAddress,
				storedParams);
		}
		
		/// <summary>
		/// Получить набор параметров из таблицы.
		/// </summary>
		public StoredParameterCollection GetParameterCollection(int deviceId, DataTable table) 
		{
			// The device id is passed through unchanged; it is not checked against the DeviceID in
			// the rows.
			if (table == null) {
				throw new ArgumentNullException("table");
			}

			IEnumerable<StoredParameter> parms = GetParametersFromTable(table);
			return new StoredParameterCollection(deviceId, parms);
		}

		/// <summary>
		/// Получить коллекцию параметров из таблицы.
		/// </summary>
		public IEnumerable<StoredParameter> GetParametersFromTable(DataTable table)
		{
			if (table == null) {
				throw new ArgumentNullException("table");
			}

			List<StoredParameter> parms = new List<StoredParameter>(table.Rows.Count);
			foreach (DataRow row in table.Rows)
			{
				parms.Add(GerParameterFromRow(row));
			}

			return parms;
		}

		/// <summary>
		/// Any of the enum's names (case-sensitive) of the kinds below, among them the one SaveDevice
		/// writes via PortType.ToString(); a new PortType kind must be added here too or its devices
		/// cannot be loaded.
		/// </summary>
		private PortType GetPortTypeByString(string portTypeString)
		{
			if (portTypeString == null) {
				throw new ArgumentNullException("portTypeString");
			}
			// 168's PortType gives one kind several names, and ToString() picks one of them: the
			// stored name is read as its kind, then compared as that kind's ToString().
			if (Enum.IsDefined(typeof(PortType), portTypeString)) {
				portTypeString = ((PortType)Enum.Parse(typeof(PortType), portTypeString)).ToString();
			}

			if (portTypeString == PortType.Network.ToString())
			{
				return PortType.Network;
			}
			if (portTypeString == PortType.Serial.ToString())
			{
				return PortType.Serial;
			}
			if (portTypeString == PortType.Included.ToString())
			{
				return PortType.Included;
			}
			if (portTypeString == PortType.None.ToString())
			{
				return PortType.None;
			}
			if (portTypeString == PortType.SerialMod.ToString())
			{
				return PortType.SerialMod;
			}
			if (portTypeString == PortType.Printer.ToString())
			{
				return PortType.Printer;
			}
			if (portTypeString == PortType.SerialVP.ToString())
			{
				return PortType.SerialVP;
			}

			// Thrown without a parameter name or value; inside a load it ends up as the inner
			// exception of the loading error.
			throw new ArgumentOutOfRangeException();
		}

		/// <summary>
		/// Reads the stored kind name (case-insensitive) as a DeviceType.
		/// </summary>
		private DeviceType GetDeviceTypeByString(string deviceTypeString)
		{
			if (deviceTypeString == null) {
				throw new ArgumentNullException("deviceTypeString");
			}

			// DEVICETYPE holds the kind name of QuaneRen.Devices.DeviceType (Action, Output, BankTerminal ...),
			// as 148 reads it; an unknown name throws ArgumentException.
			return (DeviceType)Enum.Parse(typeof(DeviceType), deviceTypeString, true);
		}

		private StoredParameter GerParameterFromRow(DataRow row)
		{
			int deviceId = Convert.ToInt32(row[SyncConst.TSDeviceParam.DeviceID]);
			// Keys are integers; a non-numeric or null key column makes the whole device load
			// fail.
			int key = Convert.ToInt32(row[SyncConst.TSDeviceParam.DeviceParamKey]);
			// A NULL value column becomes an empty string, so a stored parameter never carries a
			// null value.
			string value = row[SyncConst.TSDeviceParam.DeviceParamValue] == DBNull.Value ? String.Empty : row[SyncConst.TSDeviceParam.DeviceParamValue].ToString();

			return new StoredParameter(deviceId, key, value);
		}
	}
}
