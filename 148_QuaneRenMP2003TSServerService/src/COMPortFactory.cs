/*
 * Creates COM port objects that run over one shared U3 channel: each Create call returns a new
 * U3ComPort already registered with the channel given to the constructor.
 */
using System.IO.Ports;

using QuaneRen.Globals;
using QuaneRen.Devices.U3;
using QuaneRen.Devices.IO;
using QuaneRen.Devices.IO.COMPort;

namespace QuaneRen.MP2003.TSServer.Service
{
    internal class COMPortFactory : ICOMPortFactory
    {
        private IU3Channel u3Channel;

        public COMPortFactory(IU3Channel u3Channel)
        {
            this.u3Channel = u3Channel;
        }

        public IComPort Create()
        {
            U3ComPort u3Port = new U3ComPort();
            u3Port.RegisterU3(u3Channel);

            return u3Port;
        }
    }
}
