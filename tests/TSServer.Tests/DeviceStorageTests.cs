using System.Collections.Generic;
using System.Linq;
using QuaneRen.Devices;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.TSServer.DeviceSupport;
using Xunit;

namespace TSServer.Tests
{
	/// <summary>
	/// The server's device storage, filled as 151's DeviceController fills it, takes a virtual device
	/// whose reader's driver isn't loaded in the server (a stored device only), and offers the reader no more.
	/// </summary>
	public class DeviceStorageTests
	{
		[Fact]
		public void AVirtualDeviceOnADeviceWithoutItsDriverIsStored()
		{
			Port port = new Port(PortType.ETHERNET, 7001, "127.0.0.1");
			Device reader = new Device(new StoredDevice(2001, "X2Reader", "X2Reader", DeviceType.ProximityReader, 0,
				port.Type, port.Number, port.IPAddress, new List<StoredParameter>()));
			DeviceStorage storage = new DeviceStorage();
			storage.Initialize(new[] { reader }, new[] { new ServedDevice((StoredDevice)reader, null) },
				new VirtualDevice[0], new DriverDevice[0]);

			VirtualDevice gate = new VirtualDevice();
			gate.Name = "Gate 1";
			gate.InputDevice = reader;
			storage.AddVirtualDevice(gate);

			Assert.DoesNotContain(storage.GetNotInUseDevices(DeviceGroupType.InputDevice), d => d.DbId == 2001);
		}

		/// <summary>
		/// Deleting a virtual device by a copy of it whose slots are not filled in frees the devices it stored.
		/// </summary>
		[Fact]
		public void DeletingAVirtualDeviceByAnOlderCopyFreesItsStoredDevices()
		{
			Port port = new Port(PortType.ETHERNET, 7001, "127.0.0.1");
			Device reader = new Device(new StoredDevice(2001, "X2Reader", "X2Reader", DeviceType.ProximityReader, 0,
				port.Type, port.Number, port.IPAddress, new List<StoredParameter>()));
			DeviceStorage storage = new DeviceStorage();
			storage.Initialize(new[] { reader }, new[] { new ServedDevice((StoredDevice)reader, null) },
				new VirtualDevice[0], new DriverDevice[0]);
			VirtualDevice gate = new VirtualDevice();
			gate.InputDevice = reader;
			storage.AddVirtualDevice(gate);

			storage.DeleteVirtualDevice(new VirtualDevice());

			Assert.False(storage.ServedDevices.Single(d => d.DbId == 2001).IsDeviceInUse);
		}
	}
}
