/*
 * Pairs every DeviceTypeEnum value with a localized display name so a WinForms BindingSource can
 * list the names, and the indexer turns the index chosen in the bound control back into the enum
 * value.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using static QuaneRen.MP2003.MobileDataServer.Devices.IO.Device.DeviceClient;

namespace QuaneRen.MP2003.MobileDataServer.Settings.Connections
{
    public class DeviceTypeHelper
    {
        private List<KeyValuePair<DeviceTypeEnum, string>> deviceNameRecordTypeList;

        public DeviceTypeHelper()
        {
            deviceNameRecordTypeList = new List<KeyValuePair<DeviceTypeEnum, string>>();

            // Every value that Enum.GetValues returns is added, and TypeToString throws
            // NotImplementedException for anything but eSocket and eIrda, so a new enum member
            // without a case makes the constructor fail.
            foreach (DeviceTypeEnum deviceType in Enum.GetValues(typeof(DeviceTypeEnum)))
                deviceNameRecordTypeList.Add(new KeyValuePair<DeviceTypeEnum, string>(deviceType, TypeToString(deviceType)));
        }

        private static string TypeToString(DeviceTypeEnum deviceType)
        {
            switch (deviceType)
            {
                case DeviceTypeEnum.eSocket:
                    return CultureStrings.SocketConnectionName;
                case DeviceTypeEnum.eIrda:
                    return CultureStrings.IrDAConnectionName;
                default:
                    throw new NotImplementedException();
            }
        }

        public void SetBinding(BindingSource source)
        {
            source.DataSource = deviceNameRecordTypeList;
        }

        /// <summary>
        /// Indexes follow the order in which Enum.GetValues returned the members; an index outside
        /// the list makes the List indexer throw.
        /// </summary>
        public DeviceTypeEnum this[int idx]
        {
            get { return deviceNameRecordTypeList[idx].Key; }
        }
    }
}
