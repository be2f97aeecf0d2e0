/*
 * Wraps a Device whose driver implements IGateDevice and forwards gate commands to it. Each
 * command runs under a lock on the driver object, so commands from wrappers sharing that driver
 * run one at a time. The Safe methods turn failures into a false result: device errors and other
 * exceptions are logged under different codes, the wrapper is closed through DeviceWrapper.Close,
 * and nothing is rethrown.
 */
using System;
using QuaneRen.Devices;
using QuaneRen.Devices.ActionDevices;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.TSServer.Service
{
    /// <summary>
    /// Cласса обертка для работы с устройствами, для
    /// которых поддерживается интерфейс <link>IGateDevice</link>
    /// </summary>
    sealed class GateDeviceWrapper : DeviceWrapper
    {
        public GateDeviceWrapper( Device device )
            : base( device )
        {
            if( device == null )
                throw new ArgumentNullException( "device" );
            // Rejects a Device whose driver is not an IGateDevice, so TypedDevice's cast succeeds
            // for the driver checked here.
            if( !( device.Driver is IGateDevice ) )
                throw new ArgumentNullException( "invalid device type" );
        }

        /// <summary>
        /// Возвращает таймаут открытия шлагбаума в миллисекундах
        /// </summary>
        public int GateOpenTimeout
        {
            get
            {
                // Even this read takes the driver lock, so it waits for any command in progress.
                lock( TypedDevice )
                {
                    return TypedDevice.GateOpenTimeout;
                }
            }
        }

        /// <summary>
        /// Метод закрытия шлагбаума.
        /// </summary>
        public void SendClose()
        {
            lock( TypedDevice )
            {
                TypedDevice.SendClose();
            }
        }

        /// <summary>
        /// Метод открытия шлагбаума.
        /// </summary>
        public void SendOpen()
        {
            lock( TypedDevice )
            {
                TypedDevice.SendOpen();
            }
        }

        /// <summary>
        /// Метод открытия шлагбаума на время по умолчанию.
        /// </summary>
        public void SendOpenAndClose()
        {
            lock( TypedDevice )
            {
                TypedDevice.SendOpenAndClose();
            }
        }

        /// <summary>
        /// Метод открытия шлагбаума на заданное количество секунд.
        /// </summary>
        public void SendOpenAndClose( int time )
        {
            lock( TypedDevice )
            {
                TypedDevice.SendOpenAndClose( time );
            }
        }

        public bool SafeSendOpen()
        {
            try
            {
                // The driver lock is taken inside SendOpen, so it is not held while logging and
                // closing.
                SendOpen();
                return true;
            }
            catch( DeviceException error )
            {
                // DeviceException is caught first and logged as an error under the gate-specific
                // code; any other exception falls to the general code below.
                Log.Write( error, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo( LogEventCodes.TSServer.BadGateDeviceDieError ) );
                Close();
                return false;
            }
            catch( Exception error )
            {
                Log.Write( error, MPLogInfoHolder.GetLogInfo( LogEventCodes.TSServer.BadDeviceDieError ) );
                Close();
                return false;
            }
        }

        public bool SafeSendClose()
        {
            try
            {
                SendClose();
                return true;
            }
            catch( DeviceException error )
            {
                Log.Write( error, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo( LogEventCodes.TSServer.BadGateDeviceDieError ) );
                Close();
                return false;
            }
            catch( Exception error )
            {
                Log.Write( error, MPLogInfoHolder.GetLogInfo( LogEventCodes.TSServer.BadDeviceDieError ) );
                Close();
                return false;
            }
        }

        /// <summary>
        /// Casts Device.Driver again on every access.
        /// </summary>
        IGateDevice TypedDevice { get { return Device.Driver as IGateDevice; } }
    }
}
