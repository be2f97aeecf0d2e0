/*
 * Checks how Port formats its name and compares itself, and how DevicePortPanel returns the port
 * it was given and rejects port types it was not told to support.
 */
using QuaneRen.Devices;
using QuaneRen.Devices.Forms;
using Xunit;

namespace Devices.Tests
{
	public class PortTests
	{
		[Fact]
		public void SerialPortNameIsTheDevicePathWhenOneIsGiven()
		{
			// Without an address, a serial port is named COM plus its number. With an address, the
			// address alone is the name. A TCP port is written as address:number.
			Assert.Equal("COM2", new Port(PortType.Serial, 2).ToString());
			Assert.Equal("/dev/pts/3", new Port(PortType.ComPort, 0, "/dev/pts/3").ToString());
			Assert.Equal("127.0.0.1:5001", new Port(PortType.TcpIpPort, 5001, "127.0.0.1").ToString());
			// TCP_IP and Ethernet compare equal when number and address match, so == treats the
			// two types as one kind.
			Assert.True(new Port(PortType.TCP_IP, 5001, "127.0.0.1") == new Port(PortType.Ethernet, 5001, "127.0.0.1"));
			Assert.True(new Port(PortType.COM, 1) != new Port(PortType.COM, 2));
		}

		/// <summary>Needs an X display (xvfb-run -a).</summary>
		[Fact]
		public void PortPanelGivesBackAVirtualPortAndRefusesAnUnsupportedType()
		{
			using (DevicePortPanel panel = new DevicePortPanel())
			{
				panel.SupportedPortTypes = new PortType[] { PortType.Virtual, PortType.Ethernet };
				// These are the virtual port numbers the panel offers. The port set next uses 7,
				// which is one of them.
				panel.VirtualPortDevices = new int[] { 3, 7 };

				panel.DevicePort = new Port(PortType.Virtual, 7);
				Port port = panel.DevicePort;
				Assert.Equal(PortType.Virtual, port.Type);
				Assert.Equal(7, port.Number);

				panel.DevicePort = new Port(PortType.Ethernet, 5001, "10.0.0.5");
				Assert.Equal(new Port(PortType.Ethernet, 5001, "10.0.0.5"), panel.DevicePort);

				// COM is not in SupportedPortTypes, so the setter throws DeviceException.
				Assert.Throws<DeviceException>(delegate { panel.DevicePort = new Port(PortType.COM, 1); });
			}
		}
	}
}
