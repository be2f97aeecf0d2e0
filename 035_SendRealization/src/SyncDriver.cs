/*
 * A remote device driver that does no real I/O: it stores two on/off settings and an opened flag.
 * The Parameters getter builds new Parameter objects from the two booleans on each call, and its
 * setter turns chosen labels back into booleans. GetParameters and GetDefaultParameters both
 * return the current settings. Open and Close only set the flag and ignore the port.
 */
using System.Collections.Generic;
using QuaneRen.Devices;
using QuaneRen.Devices.InputDevices.RemoteDevices;
using QuaneRen.Globals;

namespace SendRealization
{
    public class SyncDriver : IRemoteDevice
    {
        public bool _isSend = true;
        public bool _isNewData = true;
        public bool isOpened = false;

        public string DeviceName => "SendRealization";

        public string DeviceFriendlyName => "Синхронизация";

        public Port DefaultPort => new Port(PortType.Usb);

        public PortType[] PortTypes => new PortType[] { PortType.Usb };

        public Parameter[] Parameters
        {
            get
            {
                List<Parameter> parameters = new List<Parameter>();
                // Key 1 carries the send setting: its allowed values are the two labels, and
                // _isSend picks the current one.
                parameters.Add(new Parameter(1, _isSend ? "Отправлять" : "Не отправлять", new string[] { "Отправлять", "Не отправлять" }, "Реализации средствами кассы"));
                parameters.Add(new Parameter(2, _isNewData ? "Получать" : "Не получать", new string[] { "Получать", "Не получать" }, "Новые данные средствами кассы"));
                return parameters.ToArray();
            }
            set
            {
                foreach (Parameter parameter in value)
                {
                    switch (parameter.Key)
                    {
                        case 1:
                            // Any value other than the exact send label, null included, turns
                            // sending off; keys other than 1 and 2 are skipped.
                            _isSend = parameter.StringValue == "Отправлять";
                            break;
                        case 2:
                            _isNewData = parameter.StringValue == "Получать";
                            break;
                    }
                }
            }
        }

        public bool IsOpened => isOpened;

        public void Close()
        {
            isOpened = false;
        }

        public Parameter[] GetDefaultParameters(PortType portType)
        {
            // Returns the current settings rather than fixed ones, so the defaults follow any
            // change made through Parameters.
            return GetParameters(portType);
        }

        public Parameter[] GetParameters(PortType portType)
        {
            return Parameters;
        }

        public bool IsPortSupported(PortType portType)
        {
            // Only PortType.Usb matches.
            foreach (PortType type in PortTypes)
            {
                if (type == portType)
                {
                    return true;
                }
            }
            return false;
        }

        public void Open(Port port)
        {
            isOpened = true;
        }
    }
}
