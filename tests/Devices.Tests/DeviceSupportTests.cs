/*
 * Checks that DeviceSynchronizer lists drivers as DriverDevice entries filtered by DeviceType or
 * DeviceGroupType, and that it turns a StoredDevice record into a Device by loading the driver its
 * guid names. TestGateDriver is the registered IGateDevice it finds through DeviceName. It
 * declares one parameter with key 1, which reads back as 3. Stored builds records that differ only
 * in id, guid and the value stored for key 1, and each also carries a key 99 the driver lacks. The
 * test uses these to trace how stored values merge with the driver's own values.
 */
using System.Collections.Generic;
using QuaneRen.Devices;
using QuaneRen.Devices.ActionDevices;
using QuaneRen.Globals;
using QuaneRen.MP2003.DeviceSupport.Entities;
using QuaneRen.MP2003.DeviceSupport.Support;
using Xunit;

namespace Devices.Tests
{
	/// <summary>
	/// A gate driver of the test assembly with one parameter, for 020 to find among the action devices.
	/// </summary>
	public class TestGateDriver : IGateDevice
	{
		/// <summary>
		/// Each new instance gets its own array. The test reads it back as key 1 with IntValue 3.
		/// </summary>
		private Parameter[] parameters = new Parameter[] { new Parameter(1, 3, new int[] { 1, 3, 7 }, "Время открытия") };

		public string DeviceName { get { return "test_gate"; } }
		public string DeviceFriendlyName { get { return "Test gate"; } }
		public Port DefaultPort { get { return new Port(PortType.Serial, 1); } }
		public PortType[] PortTypes { get { return new PortType[] { PortType.Serial }; } }
		public Parameter[] Parameters { get { return parameters; } set { parameters = value; } }
		public void Open(Port port) { }
		public void Close() { }
		public bool IsOpened { get { return false; } }
		public Parameter[] GetParameters(PortType portType) { return parameters; }
		public Parameter[] GetDefaultParameters(PortType portType) { return parameters; }
		public bool IsPortSupported(PortType portType) { return portType == PortType.Serial; }
		public int GateOpenTimeout { get { return 3; } }
		public void SendOpen() { }
		public void SendClose() { }
		public void SendOpenAndClose() { }
		public void SendOpenAndClose(int time) { }
	}

	public class DeviceSupportTests
	{
		/// <summary>
		/// Builds an action-device record on serial port number 2 at /dev/pts/9. Its stored
		/// parameters are key 1 with the given value and key 99, which TestGateDriver does not
		/// declare.
		/// </summary>
		private static StoredDevice Stored(int id, string guid, string value)
		{
			return new StoredDevice(id, guid, "Турникет", DeviceType.Action, (int)DeviceGroupType.ActionDevice,
				PortType.Serial, 2, "/dev/pts/9", new StoredParameter[] { new StoredParameter(id, 1, value), new StoredParameter(id, 99, "5") });
		}

		[Fact]
		public void DriversAreListedByTypeAndGroupAndAStoredRecordBecomesADevice()
		{
			DeviceSynchronizer synchronizer = new DeviceSynchronizer();
			// Built by hand with the expected guid, friendly name and type, so Contains can
			// compare it against the entries the synchronizer lists.
			DriverDevice gate = new DriverDevice("test_gate", "Test gate", DeviceType.Action, new DeviceGroupType[0]);
			Assert.Contains(gate, synchronizer.GetTypedDriverDevices(DeviceType.Action));
			Assert.Contains(gate, synchronizer.GetTypedDriverDevices(DeviceGroupType.ActionDevice));
			// The group filter keeps it out of an unrelated group even though the lookup by type
			// found it.
			Assert.DoesNotContain(gate, synchronizer.GetTypedDriverDevices(DeviceGroupType.ReceiptPrinter));
			// 038's fiscal printer emulator: a printer, in the receipt and ticket printer groups
			List<DriverDevice> printers = new List<DriverDevice>(synchronizer.GetTypedDriverDevices(DeviceGroupType.TicketPrinter));
			// This printer entry is picked out by its Guid together with its DeviceType.
			Assert.Contains(printers, delegate(DriverDevice d) { return d.Guid == "BDA1C227-3FE0-4156-8929-00B5AF8CC025" && d.DeviceType == DeviceType.Printer; });

			// CreateDevice loads the driver named by the record's guid. Port type, number and
			// address come from the record, while DefaultPort and SupportedPorts come from the
			// driver.
			Device device = synchronizer.CreateDevice(Stored(5, "test_gate", "7"));
			Assert.True(device.WasDriverLoaded);
			Assert.Equal("Test gate", device.FriendlyName);
			Assert.Equal(PortType.Serial, device.PortType);
			Assert.Equal(2, device.PortNumber);
			Assert.Equal("/dev/pts/9", device.PortAddress);
			Assert.Equal(new Port(PortType.Serial, 1), device.DefaultPort);
			Assert.Equal(PortType.Serial, Assert.Single(device.SupportedPorts));
			// ParametersByPortTypes maps each supported port type to the keys the driver declares
			// for it, here only key 1.
			Assert.Equal(new int[] { 1 }, device.ParametersByPortTypes[PortType.Serial]);
			// the stored value replaces the driver's; a key the driver lacks is dropped
			Assert.Equal(1, device.Parameters.Count);
			Assert.Equal(7, device.Parameters.FindByKey(1).IntValue);
			// A new driver instance still starts at 3, so writing the stored 7 into the device did
			// not change the value a fresh driver begins with.
			Assert.Equal(3, new TestGateDriver().Parameters[0].IntValue);

			// a value that does not parse keeps the driver's; a record whose driver is gone stays a bare record
			Assert.Equal(3, synchronizer.CreateDevice(Stored(6, "test_gate", "x")).Parameters.FindByKey(1).IntValue);
			Assert.False(synchronizer.CreateDevice(Stored(7, "no_such_driver", "7")).WasDriverLoaded);
		}
	}
}
