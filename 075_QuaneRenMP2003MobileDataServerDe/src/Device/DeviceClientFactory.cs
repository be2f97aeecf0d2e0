/*
 * Builds the concrete DeviceClient for a parameter object by switching on its DeviceType: eSocket
 * yields a SocketClient and eIrda an IrDAClient.
 */
using QuaneRen.MP2003.MobileDataServer.Devices.IO.SocketDevice;
using QuaneRen.MP2003.MobileDataServer.Devices.IO.IrDADevice;

namespace QuaneRen.MP2003.MobileDataServer.Devices.IO.Device
{
	public class DeviceClientFactory
	{
        public static DeviceClient Instance(DeviceClient.ParamsBase paramBase)
        {
            switch (paramBase.DeviceType)
            {
                case DeviceClient.DeviceTypeEnum.eSocket:
                    {
                        // paramBase must really be a SocketClient.Params; a mismatched object
                        // throws InvalidCastException.
                        return new SocketClient((SocketClient.Params)paramBase);
                    }

                case DeviceClient.DeviceTypeEnum.eIrda:
                    {
                        return new IrDAClient((IrDAClient.Params)paramBase);
                    }

                // Unknown enum values throw DeviceException, as in GetDeviceTypeName.
                default:
                    {
                        throw new DeviceException(CultureStrings.UnknownDeviceType);
                    }
            }

        } 
	}
}
