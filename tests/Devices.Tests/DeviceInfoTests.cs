/*
 * Checks the driver registry in DeviceInfo and the bank terminal transaction mode helpers.
 * TestScaleDriver is a public IScaleInput in the test assembly, so the registry can find it when
 * the first test asks by DeviceType and DeviceName. All of its members do nothing, and one
 * parameters array backs both GetParameters and GetDefaultParameters. The second test takes one
 * mode to its parameter string and back again.
 */
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Devices.Scales;
using QuaneRen.Globals;
using Xunit;

namespace Devices.Tests
{
	/// <summary>
	/// A scale driver of the test assembly, for the registry to find.
	/// </summary>
	public class TestScaleDriver : IScaleInput
	{
		/// <summary>
		/// The array is empty, so the driver declares no parameters. The Parameters setter replaces
		/// the same array that both Get...Parameters methods return.
		/// </summary>
		private Parameter[] parameters = new Parameter[0];

		/// <summary>
		/// This is the key the registry lookups below use.
		/// </summary>
		public string DeviceName { get { return "test_scale"; } }
		public string DeviceFriendlyName { get { return "Test scale"; } }
		public Port DefaultPort { get { return new Port(PortType.Serial, 1); } }
		public PortType[] PortTypes { get { return new PortType[] { PortType.Serial }; } }
		public Parameter[] Parameters { get { return parameters; } set { parameters = value; } }
		public void Open(Port port) { }
		public void Close() { }
		public bool IsOpened { get { return false; } }
		public Parameter[] GetParameters(PortType portType) { return parameters; }
		public Parameter[] GetDefaultParameters(PortType portType) { return parameters; }
		public bool IsPortSupported(PortType portType) { return portType == PortType.Serial; }
		public event WeightInputedEventHandler WeightInputed;
	}

	public class DeviceInfoTests
	{
		[Fact]
		public void RegistryFindsADriverByKindAndNameAsANewInstance()
		{
			DeviceInfo info = DeviceInfo.GetDevice(DeviceType.Scale, "test_scale");
			Assert.NotNull(info);
			Assert.IsType<TestScaleDriver>(info.DeviceDriver);
			// GetDriver creates a new instance on each call, so a second lookup never returns the
			// object already held by info.
			Assert.NotSame(info.DeviceDriver, DeviceInfo.GetDriver(DeviceType.Scale, "test_scale"));

			Assert.Null(DeviceInfo.GetDriver(DeviceType.Scale, "no_such_driver"));
			// A match needs both parts: the same DeviceName under another DeviceType gives null.
			Assert.Null(DeviceInfo.GetDriver(DeviceType.BankTerminal, "test_scale"));
			// When no driver has the type, the result is an empty collection rather than null,
			// because Assert.Empty fails on null.
			Assert.Empty(DeviceInfo.GetDevices(DeviceType.Box));
		}

		[Fact]
		public void TransactionModeGoesToItsParameterStringAndBack()
		{
			string value = BankTerminalTransactionMode.Bonus.BankTerminalTransactionModeToString();
			// The Bonus string is among the CP descriptions, while the Zarplata string below is
			// not, so that list covers only some modes.
			Assert.Contains(value, BankTerminalHelper.GetBankTerminalTransactionModeCpDescriptions());
			Assert.Equal(BankTerminalTransactionMode.Bonus, value.StringToBankTerminalTransactionMode());
			Assert.DoesNotContain(BankTerminalTransactionMode.Zarplata.BankTerminalTransactionModeToString(), BankTerminalHelper.GetBankTerminalTransactionModeCpDescriptions());
		}
	}
}
