/*
 * Wraps a Device whose driver implements IOutputDevice and passes display calls to it under a lock
 * on the driver object, so calls from different threads run one at a time per driver. The plain
 * methods let driver exceptions through. The Safe variants check the connection first and return
 * true only when the call went through; exceptions from the call become a log entry, a Close of
 * the device and a false result. DeviceManager uses the Safe variants to put an out-of-service
 * text on displays before reloads and deletes.
 */
using System;
using QuaneRen.Globals;
using QuaneRen.Devices;
using QuaneRen.Devices.OutputDevices;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.TSServer.Service
{
	/// <summary>
	/// Wrapper для выходного device.
	/// </summary>
	internal sealed class OutputDeviceWrapper : DeviceWrapper
	{
		#region Конструкторы

		/// <summary>
		/// base(device) runs before these checks. TypedDevice uses an as-cast, which gives null for
		/// any other driver type, so devices whose driver is not an IOutputDevice are rejected
		/// here.
		/// </summary>
		public OutputDeviceWrapper(Device device) : base(device)
		{
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            if (!(device.Driver is IOutputDevice))
            {
                throw new ArgumentNullException("invalid device type");
            }
		}

		#endregion

		#region IOutputDevice Members

		/// <summary>
		/// Очистка экрана табло
		/// </summary>
		public void Clear()
		{
            // The lock object is the driver itself, fetched anew through TypedDevice on each call;
            // any other code locking the same driver shares this lock.
            lock (TypedDevice)
            {
                TypedDevice.Clear();
            }
		}

		/// <summary>
		/// Кол-во строк
		/// </summary>
        public int RowCount
		{
			get
			{
                // Even size reads take the lock, so they do not interleave with a write in
                // progress on the same driver.
                lock (TypedDevice)
                {
                    return TypedDevice.RowCount;
                }
			}
		}

		/// <summary>
		/// Кол-во символов в строке
		/// </summary>
        public int RowLength
		{
			get
			{
                lock (TypedDevice)
                {
                    return TypedDevice.RowLength;
                }
			}
		}

		/// <summary>
		/// Вывод сообщения по умолчанию 
		/// </summary>
		/// <param name="messages">Все строки сообщения</param>
		public void SetDefaultMessage(string[] messages)
		{
            // Takes all lines at once; the overloads below set one row or a single text, and the
            // row range is left to the driver.
            lock (TypedDevice)
            {
                TypedDevice.SetDefaultMessage(messages);
            }
		}

		/// <summary>
		/// Вывод сообщения по умолчанию в строку
		/// </summary>
		/// <param name="message">Вывод сообщения</param>
		/// <param name="row">строка вывода сообщения</param>
		public void SetDefaultMessage(string message, int row)
		{
            lock (TypedDevice)
            {
                TypedDevice.SetDefaultMessage(message, row);
            }
		}

        public void SetDefaultMessage(string message)
		{
            lock (TypedDevice)
            {
                TypedDevice.SetDefaultMessage(message);
            }
		}

		/// <summary>
		/// Вывод текста сообщения
		/// </summary>
		/// <param name="messages">Сообщения</param>
		public void ShowMessage(string[] messages)
		{
            // Mirrors the three SetDefaultMessage shapes, each holding the lock only for the one
            // driver call.
            lock (TypedDevice)
            {
                TypedDevice.ShowMessage(messages);	
            }
		}

		/// <summary>
		/// Вывод текста сообщения
		/// </summary>
		/// <param name="message">Сообщения</param>
		/// <param name="row">Строка вывода сообщения</param>
		public void ShowMessage(string message, int row)
		{
            lock (TypedDevice)
            {
                TypedDevice.ShowMessage(message, row);
            }
		}

        public void ShowMessage(string message)
		{
            lock (TypedDevice)
            {
                TypedDevice.ShowMessage(message);
            }
		}

        //  вывод сообщения по умолчанию без открытия/закрытия request
        public bool SafeSetDefaultMessage(string[] messages)
        {
            try
            {
                // A disconnected device is not touched and the result is false, the same as a
                // failure, so callers cannot tell the two apart from the return value.
                if (!IsConnected)
                {
                    return false;
                }
                SetDefaultMessage(messages);
                return true;
            }
            catch(DeviceException ex)
            {
                // Device errors are logged as warnings under the device event code, and any other
                // exception under the server event code; both paths then close the device through
                // the base Close.
                Log.Write(ex, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.MPTSDevApparatException));
                Close();
                return false;
            }			
            catch(Exception ex)
            {
                Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.TSApparatException));
                Close();
                return false;
            }
        }

        //  вывод сообщения по умолчанию без открытия/закрытия request
        public bool SafeSetDefaultMessage(string message, int row)
        {
            // Same pattern as the array overload, for one row; the row value is passed to the
            // driver unchecked.
            try
            {
                if (!IsConnected)
                {
                    return false;
                }
                SetDefaultMessage(message, row);
                return true;
            }
            catch(DeviceException ex)
            {
                Log.Write(ex, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.MPTSDevApparatException));
                Close();
                return false;
            }			
            catch(Exception ex)
            {
                Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.TSApparatException));
                Close();
                return false;
            }
        }

        //  вывод сообщения по умолчанию без открытия/закрытия request
        public bool SafeSetDefaultMessage(string message)
        {
            // Same pattern for a single text with no row.
            try
            {
                if (!IsConnected)
                {
                    return false;
                }
                SetDefaultMessage( message);
                return true;
            }
            catch(DeviceException ex)
            {
                Log.Write(ex, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.MPTSDevApparatException));
                Close();
                return false;
            }			
            catch(Exception ex)
            {
                Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.TSApparatException));
                Close();
                return false;
            }
        }

        //  вывод сообщения без открытия/закрытия request
        public bool SafeShowMessage(string[] messages)
        {
            // Same check, call, log and close pattern as SafeSetDefaultMessage, wrapped around
            // ShowMessage with all lines.
            try
            {
                if (!IsConnected)
                {
                    return false;
                }
                ShowMessage(messages);
                return true;
            }
            catch(DeviceException ex)
            {
                Log.Write(ex, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.MPTSDevApparatException));
                Close();
                return false;
            }			
            catch(Exception ex)
            {
                Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.TSApparatException));
                Close();
                return false;
            }
        }

        //  вывод сообщения без открытия/закрытия request
        public bool SafeShowMessage(string message, int row)
        {
            // One-row variant; false on disconnect or on any failure.
            try
            {
                if (!IsConnected)
                {
                    return false;
                }
                ShowMessage(message, row);
                return true;
            }
            catch(DeviceException ex)
            {
                Log.Write(ex, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.MPTSDevApparatException));
                Close();
                return false;
            }			
            catch(Exception ex)
            {
                Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.TSApparatException));
                Close();
                return false;
            }
        }

        //  вывод сообщения без открытия/закрытия request
        public bool SafeShowMessage(string message)
        {
            // Single-text variant, the form DeviceManager calls with OutOfService.
            try
            {
                if (!IsConnected)
                {
                    return false;
                }
                ShowMessage(message);
                return true;
            }
            catch(DeviceException ex)
            {
                Log.Write(ex, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.MPTSDevApparatException));
                Close();
                return false;
            }			
            catch(Exception ex)
            {
                Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.TSServer.TSApparatException));
                Close();
                return false;
            }
        }

		#endregion

		#region Свойства

		/// <summary>
		/// Re-reads Device.Driver on each access instead of caching it.
		/// </summary>
		private IOutputDevice TypedDevice
		{
			get{ return Device.Driver as IOutputDevice; }
		}

		#endregion
	}
}
