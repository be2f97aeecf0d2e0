using System;
using QuaneRen.Devices;
using QuaneRen.Devices.Scales.MassaK.MassaKVPM;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.ScaleManager;
using QuaneRen.MP2003.ScaleManager.Domain;
using Xunit;

namespace ScaleManager.Tests
{
	/// <summary>
	/// The scale list as 120's settings check it: a second scale of the same model at the same address is refused.
	/// </summary>
	[Collection("FileSettings")]
	public class ScaleListTests
	{
		[Fact]
		public void ASecondScaleOfTheModelAtTheSameAddressIsRefused()
		{
			IMPDataBase db = ScaleSyncTests.MakeDatabase("qr_sc_list");
			string model = new MassaKVPMScale().DeviceName;
			Scale first = Scale.CreateNew(db, model);
			first.ScaleName = "Весы 1";
			first.Port = new Port(PortType.TcpIpPort, 5001, "127.0.0.1");
			first.Save();

			MPSettings settings = new MPSettings();
			settings.LoadSettings();
			Scale second = Scale.CreateNew(db, model);
			second.ScaleName = "Весы 2";
			second.Port = new Port(PortType.TcpIpPort, 5001, "127.0.0.1");
			Assert.False(settings.CheckIPAddress(second));
			// the scale itself, saved again, is no clash; another address is free
			Assert.True(settings.CheckIPAddress(first));
			second.Port = new Port(PortType.TcpIpPort, 5001, "127.0.0.2");
			Assert.True(settings.CheckIPAddress(second));
		}
	}
}
