/*
 * Holds one message from a device: the code received, the virtual device it came from and the UTC
 * time of the event, all fixed at construction with no null checks.
 */
using System;


namespace QuaneRen.MP2003.TSServer.Service
{
    /// <summary>
    /// Сообщение от устройства.
    /// </summary>
    internal class InputDeviceMessage
    {
        public InputDeviceMessage(string code, VirtualDevice virtualDevice, DateTime utcEventTime)
        {
            this.code = code;
            this.virtualDevice = virtualDevice;
            this.utcEventTime = utcEventTime;
        }

        public string Code
        {
            get { return code; }
        }

        public VirtualDevice VirtualDevice
        {
            get { return virtualDevice; }
        }

        public DateTime UTCEventTime
        {
            get { return utcEventTime; }
        }

        private string code;
        private VirtualDevice virtualDevice;
        private DateTime utcEventTime;
    }
}
