/*
 * Abstract base for a connected device client. Concrete socket or IrDA clients implement Connect,
 * GetStream, Close, GetState and DeviceType, while this class keeps the connection flag and the
 * list of device types with their localized names. ParamsBase carries the device type that the
 * factory switches on.
 */
using System;
using System.Collections;

namespace QuaneRen.MP2003.MobileDataServer.Devices.IO.Device 
{

    public abstract class DeviceClient
    {
        /// <summary>
        /// Base for creation parameters; the type stored here must match the derived Params class
        /// for the factory cast to succeed.
        /// </summary>
        public class ParamsBase
        {
            private DeviceTypeEnum deviceType;

            public ParamsBase(DeviceTypeEnum deviceType)
            {
                this.deviceType = deviceType;
            }

            public DeviceTypeEnum DeviceType
            {
                get
                {
                    return this.deviceType;
                }
            }
        }

        public enum DeviceTypeEnum
        {
            eSocket = 0,
            eIrda = 1
        }

        #region Device names
        /// <summary>
        /// Names the DictionaryEntry property that holds the enum value in GetDeviceTypeList items.
        /// </summary>
        public static string DeviceTypeKeyMember
        {
            get
            {
                return "Key";
            }
        }

        public static string DeviceTypeValMember
        {
            get
            {
                return "Value";
            }
        }

        /// <summary>
        /// Builds one entry per enum member, in enum order: Key is the DeviceTypeEnum value and
        /// Value the name from GetDeviceTypeName.
        /// </summary>
        public static ArrayList GetDeviceTypeList()
        {
            ArrayList list = new ArrayList();

            list.Add(new DictionaryEntry(DeviceTypeEnum.eSocket, GetDeviceTypeName(DeviceTypeEnum.eSocket)));
            list.Add(new DictionaryEntry(DeviceTypeEnum.eIrda, GetDeviceTypeName(DeviceTypeEnum.eIrda)));

            return list;
        }


        /// <summary>
        /// Any value outside the two members, such as (DeviceTypeEnum)5, falls to default and
        /// throws DeviceException.
        /// </summary>
        public static string GetDeviceTypeName(DeviceTypeEnum deviceType)
        {

            switch (deviceType)
            {
                case DeviceTypeEnum.eSocket:
                    {
                        return CultureStrings.NetPortName;
                    }

                case DeviceTypeEnum.eIrda:
                    {
                        return CultureStrings.IrDAPortName;
                    }

                default:
                    {
                        throw new DeviceException(CultureStrings.UnknownDeviceType);
                    }
            }
        }
        #endregion Device names

        protected DeviceClient() { }

        /*Flag Attribute*/
        private bool isConnected = false;

        /// <summary>
        /// Protected and virtual so derived clients can set it as they connect and close;
        /// CheckConnected reads it.
        /// </summary>
        protected virtual bool IsConnected
        {
            get
            {
                return isConnected;
            }

            set
            {
                isConnected = value;
            }
        }


        public abstract void Connect();


        public abstract DeviceStream GetStream();


        public abstract void Close();

        /// <summary>
        /// Guard for derived clients before I/O: throws DeviceException unless IsConnected is true.
        /// </summary>
        protected virtual void CheckConnected()
        {
            if (!IsConnected) throw new DeviceException(CultureStrings.ClientIsNotConnected);
        }

        public abstract string GetState();


        public abstract DeviceTypeEnum DeviceType
        {
            get;
        }
    }
}
