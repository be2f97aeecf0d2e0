/*
 * Loads and stores devices and their parameter rows through executor objects that share one
 * context manager. Loading reads device rows first, then runs one parameter query per device, and
 * the mapper combines each row with its parameters into a StoredDevice. Saving and adding write
 * the device row, then delete every parameter row for that id and insert the current parameters
 * again, so the stored set matches the device's Parameters. The batch methods open a context and
 * call the single-device methods, which each open a nested context of their own.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.TSServer.DeviceDbAccess
{
	/// <summary>
	/// БД шлюз для устройств
	/// </summary>
	public sealed class StoredDeviceGateway
	{
		/// <summary>
		/// Used only by GetNewDeviceId, to reserve ids for the device table's id column.
		/// </summary>
		private readonly DbPrimaryKeyHolder primaryKeyHolder;
		private readonly IDbContextManager contextManager;
		private readonly StoredDeviceDbExecutor deviceDbExecutor;
		private readonly StoredDeviceMapper deviceMapper;
		private readonly ParameterDbExecutor parameterDbExecutor;

		public StoredDeviceGateway(DbPrimaryKeyHolder primaryKeyHolder, IDbContextManager contextManager)
		{
			if (primaryKeyHolder == null) {
				throw new ArgumentNullException("primaryKeyHolder");
			}

			if (contextManager == null) {
				throw new ArgumentNullException("contextManager");
			}

			this.primaryKeyHolder = primaryKeyHolder;
			this.contextManager = contextManager;
			this.deviceDbExecutor = new StoredDeviceDbExecutor();
			this.deviceMapper = new StoredDeviceMapper();
			this.parameterDbExecutor = new ParameterDbExecutor();
		}

		/// <summary>
		/// Получить новый ИД устройства
		/// </summary>
		public int GetNewDeviceId()
		{
			// The id comes from the key holder rather than from inserting a row, so a reserved id
			// can be set as DbId before AddDevice runs.
			return primaryKeyHolder.ReservePK(SyncConst.TSDevice.TableName, SyncConst.TSDevice.DeviceID);
		}

		/// <summary>
		/// Загрузить из БД устройства.
		/// </summary>
		public IEnumerable<StoredDevice> LoadDevices()
		{
			try 
			{
				DataTable devicesTable = deviceDbExecutor.LoadStoredDevicesTable(contextManager);
				// Each device costs one more query, for its parameters: 10 device rows make 11
				// queries in all.
				List<StoredDevice> deviceList = new List<StoredDevice>(devicesTable.Rows.Count);
				foreach (DataRow row in devicesTable.Rows)
				{
					int deviceId = deviceMapper.GetDeviceId(row);
					DataTable parameterTable = parameterDbExecutor.LoadStoredParameter(deviceId, contextManager);
					IEnumerable<StoredParameter> storedParams = deviceMapper.GetParametersFromTable(parameterTable);
					deviceList.Add(deviceMapper.GetDeviceFromRow(row, storedParams));
				}

				return deviceList;
			} 
			catch (Exception exception) 
			{
				// Any failure, including a mapper error for an unknown type name, is wrapped with
				// the DevicesLoadingError message, logged and rethrown, with the original kept as
				// InnerException.
				Exception err = new Exception(CultureStrings.DevicesLoadingError, exception);
				Log.Write(err, this);
				throw err;
			}
		}
        /// <summary>
        /// Works like LoadDevices, except that the device rows come from LoadNotInUseDevicesTable,
        /// so only the executor's query decides which devices are returned.
        /// </summary>
        public IEnumerable<StoredDevice> LoadNotInUseDevices()
        {
            try
            {
                DataTable devicesTable = deviceDbExecutor.LoadNotInUseDevicesTable(contextManager);
                List<StoredDevice> deviceList = new List<StoredDevice>(devicesTable.Rows.Count);
                foreach (DataRow row in devicesTable.Rows)
                {
                    int deviceId = deviceMapper.GetDeviceId(row);
                    DataTable parameterTable = parameterDbExecutor.LoadStoredParameter(deviceId, contextManager);
                    IEnumerable<StoredParameter> storedParams = deviceMapper.GetParametersFromTable(parameterTable);
                    deviceList.Add(deviceMapper.GetDeviceFromRow(row, storedParams));
                }

                return deviceList;
            }
            catch (Exception exception)
            {
                Exception err = new Exception(CultureStrings.DevicesLoadingError, exception);
                Log.Write(err, this);
                throw err;
            }
        }
		/// <summary>
		/// Загрузить устройство
		/// </summary>
		public StoredDevice LoadDevice(int dbId)
		{
			try 
			{
				DataTable deviceTable = deviceDbExecutor.LoadStoredDevice(dbId, contextManager);
				// A missing id returns null instead of throwing, so callers must check the result.
				if (deviceTable.Rows.Count < 1) {
					return null;
				}

				DataTable parameterTable = parameterDbExecutor.LoadStoredParameter(dbId, contextManager);

				IEnumerable<StoredParameter> storedParams = deviceMapper.GetParametersFromTable(parameterTable);
				// If the query returns more than one row, only the first is mapped.
				return deviceMapper.GetDeviceFromRow(deviceTable.Rows[0], storedParams);
			} 
			catch (Exception exception) 
			{
				Exception err = new Exception(CultureStrings.DevicesLoadingError, exception);
				Log.Write(err, this);
				throw err;
			}
		}

		/// <summary>
		/// Сохранить в БД устройства.
		/// </summary>
		public void SaveDevices(IEnumerable<Device> devices)
		{
			// The outer context spans the whole batch, and each SaveDevice call opens its own
			// context inside it.
			using (contextManager.CreateContext())
			{
				foreach (Device device in devices)
				{
					SaveDevice(device);
				}
			}
		}

		/// <summary>
		/// Сохранить в БД устройство.
		/// </summary>
		public void SaveDevice(Device device)
		{
			if (device == null)
			{
				throw new ArgumentNullException("device");
			}

			using (contextManager.CreateContext())
			{
				// Every Device passed in must really be a StoredDevice, or the cast throws
				// InvalidCastException. The port type is written as its enum name, which
				// GetPortTypeByString in the mapper reads back.
				deviceDbExecutor.SaveDevice(
					((StoredDevice)device).DbId,
					((StoredDevice)device).Description,
					((StoredDevice)device).GroupMask,
					((StoredDevice)device).PortType.ToString(),
					((StoredDevice)device).PortNumber,
					((StoredDevice)device).PortAddress,
					contextManager);

				// Deleting before inserting replaces the whole parameter set: a parameter removed
				// from the device in memory also disappears from the database. Each value is
				// stored as parameter.ToString().
				parameterDbExecutor.DeleteDeviceParameters(((StoredDevice)device).DbId, contextManager);
			    foreach (Parameter parameter in device.Parameters)
			    {
			        parameterDbExecutor.InsertDeviceParameter(((StoredDevice)device).DbId, parameter.Key, parameter.ToString(), contextManager);
			    }
			}
		}

		/// <summary>
		/// Добавление в БД устройсте.
		/// </summary>
		public void AddDevices(IEnumerable<Device> devices)
		{
			if (devices == null)	{
				throw new ArgumentNullException("devices");
			}

			using (contextManager.CreateContext())
			{
				foreach (Device device in devices)
				{
					AddDevice(device);
				}
			}
			
		}

		/// <summary>
		/// Добавление в БД устройства.
		/// </summary>
		public void AddDevice(Device device)
		{
			if (device == null) {
				throw new ArgumentNullException("device");
			}

			using (contextManager.CreateContext())
			{
				// Unlike SaveDevice, this hands the whole device to the executor. The parameter
				// delete still runs first, so no rows left under that id survive alongside the new
				// ones.
				deviceDbExecutor.AddDevice(((StoredDevice)device).DbId, device, contextManager);

				parameterDbExecutor.DeleteDeviceParameters(((StoredDevice)device).DbId, contextManager);
				foreach (Parameter parameter in device.Parameters)
				{
					parameterDbExecutor.InsertDeviceParameter(((StoredDevice)device).DbId, parameter.Key, parameter.ToString(), contextManager);
				}
			}
		}

		/// <summary>
		/// Удалить из БД Устройства
		/// </summary>
		public void DeleteDevices(IEnumerable<Device> devices)
		{
			if (devices == null) {
				throw new ArgumentNullException("devices");
			}

			using (contextManager.CreateContext())
			{
				foreach (Device device in devices)
				{
					DeleteDevice(device);
				}
			}
		}

		/// <summary>
		/// УДалить из БД устройство.
		/// </summary>
		public void DeleteDevice(Device device)
		{
			using (contextManager.CreateContext())
			{
				// Parameter rows are removed before the device row, so none are left behind under
				// the id of a deleted device.
				parameterDbExecutor.DeleteDeviceParameters(((StoredDevice)device).DbId, contextManager);
				deviceDbExecutor.DelteDevice(((StoredDevice)device).DbId, contextManager);
			}
		}
	}
}
