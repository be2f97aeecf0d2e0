using System;
using System.IO;
using System.Linq;
using QuaneRen.MP2003.TSServer.Service;
using Xunit;

namespace TSServer.Tests
{
	/// <summary>
	/// On the real processing center: GatePassTests' gate, its payment device 053's driver
	/// (Deposit mode, the center's account service on 127.0.0.1) charging card 0001's deposit account at a running
	/// CenterService; 057 shows what the account holds.
	/// </summary>
	public class CenterGateTests : IDisposable
	{
		private const string Driver = "65D65AA2-00BA-4a26-BAE9-AF684DDDED6D";
		// 053 keeps a payment to cancel beside the program, by its device (TSDEVICE 4).
		private static readonly string KeptCancel = AppDomain.CurrentDomain.BaseDirectory + "MpCpTerminalCancel_4.xml";
		private readonly GatePassTests ts = new GatePassTests();
		private CenterService center;

		private void Start(decimal sum)
		{
			File.Delete(KeptCancel);
			center = new CenterService(sum);
			ts.Execute(string.Format("UPDATE TSDEVICE SET DEVICENAME = '{0}', PORTTYPE = 'None' WHERE DEVICEID = 4;" +
				"INSERT INTO TSDEVICEPARAM (DEVICEID, DEVICEPARAMKEY, DEVICEPARAMVALUE) VALUES " +
				"(4, 4, '127.0.0.1'), (4, 5, '{1}'), (4, 7, '10'), (4, 8, '1'), (4, 10, 'Deposit');", Driver, center.AccountPort));
		}

		/// <summary>250.00 is charged from the card's account, the gate opens and closes, the receipt is saved.</summary>
		[Fact]
		public void ACardReadChargesTheAccountAtTheCenter()
		{
			Start(50000);
			ts.RunGate(() =>
			{
				TestReader.Last.Read("0001");
				Assert.True(TsService.WaitFor(() => ts.gate.Events.Contains("close"), 20), string.Join("\n", GatePassTests.Calls()));
				Assert.Equal(new[] { "open", "close" }, ts.gate.Events);
				Assert.Equal(25000m, center.Sum());
				Assert.Contains("TestDisplay show Go|Bye", GatePassTests.Calls());
				Assert.True(TsService.WaitFor(() => ts.Scalar("SELECT COUNT(*) FROM SALES WHERE PACKID = 1 AND SALESSUM = 25000") == 1, 20));
			});
		}

		/// <summary>The account holds too little: the center refuses, the refusal is shown, the gate stays shut.</summary>
		[Fact]
		public void NotEnoughMoneyAtTheCenterShowsTheRefusal()
		{
			Start(10000);
			ts.RunGate(() =>
			{
				TestReader.Last.Read("0001");
				Assert.True(TsService.WaitFor(() => GatePassTests.Calls().Any(c => c.StartsWith("TestDisplay show")
					&& c.Contains(CultureStrings.AccountNotEnoughMoney)), 20), string.Join("\n", GatePassTests.Calls()));
				Assert.Empty(ts.gate.Events);
				Assert.Equal(10000m, center.Sum());
				Assert.Equal(1L, center.Scalar("SELECT COUNT(*) FROM ACCOUNTDOC"));
				Assert.Equal(0L, ts.Scalar("SELECT COUNT(*) FROM SALES"));
			});
		}

		/// <summary>The gate fails to open: the charge is refunded at the center, nothing is kept.</summary>
		[Fact]
		public void AFailedGateGivesTheChargeBack()
		{
			Start(50000);
			ts.RunGate(() =>
			{
				ts.gate.FailNext();
				TestReader.Last.Read("0001");
				Assert.True(TsService.WaitFor(() => GatePassTests.Calls().Contains("TestDisplay show " + CultureStrings.OutOfService), 20),
					string.Join("\n", GatePassTests.Calls()));
				// charged, then given back: the posting, the payment and its refund
				Assert.True(TsService.WaitFor(() => center.Scalar("SELECT COUNT(*) FROM ACCOUNTDOC") == 3 && center.Sum() == 50000m, 20));
				Assert.Equal(0L, ts.Scalar("SELECT COUNT(*) FROM TSTRANSLOG"));
				Assert.Empty(ts.gate.Events);
				Assert.Equal(0L, ts.Scalar("SELECT COUNT(*) FROM SALES"));
			});
		}

		public void Dispose()
		{
			ts.Dispose();
			if (center != null)
				center.Dispose();
			File.Delete(KeptCancel);
		}
	}
}
