/*
 * Reports that message notification is unavailable: the support flag and the use flag always read
 * false, and only an attempt to enable it throws a DeviceException.
 */
namespace QuaneRen.MP2003.TSServer.Service
{
    /// <summary>
    /// Заглушка оповещения о сообщениях устройства.
    /// </summary>
    internal class DeviceMessageNotifyStub : QuaneRen.Devices.IDeviceMessageNotify
    {
        public bool IsMessageNotificationSupported
        {
            get { return false; }
        }

        public bool UseMessageNotification
        {
            get { return false; }
            set 
            {
                if (value)
                {
                    throw new Devices.DeviceException("notificaton not supported");
                }
            }
        }
    }
}
