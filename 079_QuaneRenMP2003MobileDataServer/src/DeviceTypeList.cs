/*
 * Builds a list that pairs each DeviceTypeEnum value with its localized display name, for binding
 * to a Windows Forms BindingSource. The list follows the order of Enum.GetValues, sorted by
 * underlying value, so the indexer maps a row position back to its enum value. Names are fetched
 * once at construction, so a later Culture change does not reach them.
 */
namespace QuaneRen.MP2003.MobileDataServer {
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using static QuaneRen.MP2003.MobileDataServer.Devices.IO.Device.DeviceClient;

    internal class DeviceTypeList {
        private List<KeyValuePair<DeviceTypeEnum, string>> deviceNameRecordTypeList;

        internal DeviceTypeList() {
            deviceNameRecordTypeList = new List<KeyValuePair<DeviceTypeEnum, string>>();

            foreach (DeviceTypeEnum deviceType in Enum.GetValues(typeof(DeviceTypeEnum))) {
                deviceNameRecordTypeList.Add(new KeyValuePair<DeviceTypeEnum, string>(deviceType, TypeToString(deviceType)));
            }
        }

        private static string TypeToString(DeviceTypeEnum deviceType) {
            switch (deviceType) {
                case DeviceTypeEnum.eSocket:
                    return CultureStrings.SocketDeviceName;
                case DeviceTypeEnum.eIrda:
                    return CultureStrings.IrDADeviceName;
                default:
                    // An enum value with no case here makes the constructor throw.
                    throw new NotImplementedException();
            }
        }

        internal void SetBinding(BindingSource source) {
            source.DataSource = deviceNameRecordTypeList;
        }

        internal DeviceTypeEnum this[int idx] {
            get { return deviceNameRecordTypeList[idx].Key; }
        }
    }
}
