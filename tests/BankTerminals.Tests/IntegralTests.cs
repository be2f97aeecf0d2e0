/*
 * Pays, refunds and declines with a pass through the integral_pay_terminal driver, whose account
 * state is a text file at AcsCard.StateFile. The test rewrites that file to set balances or add an
 * offline line, then reads it back after each posting. Reading the pass is simulated by answering
 * the driver's status prompt with VirtualPort.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Integral;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Entities;
using Xunit;

namespace BankTerminals.Tests
{
	/// <summary>
	/// 031 (Integral) pays and refunds a pass through the ESB.AcsCard COM class (stubs/AcsCard, found
	/// by its ProgId beside the driver); a posting that fails waits under Integral/ until the timer sends it again.
	/// </summary>
	public class IntegralTests
	{
		static readonly TransactionInfoParameter[] NoExt = new TransactionInfoParameter[0];
		/// <summary>
		/// The pass value is used as given: it is written into the state file, fed to VirtualPort
		/// and expected back as RCode.
		/// </summary>
		const string Pass = "AQIDBA==";

		static string Accounts()
		{
			return File.ReadAllText(AcsCard.AcsCard.StateFile);
		}

		[Fact]
		public void PassPaymentRefundAndRetriedPosting()
		{
			Till.Ensure();
			string work = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Integral");
			// Deleting the work folder first keeps files from earlier runs from being counted as
			// queued postings.
			if (Directory.Exists(work))
				Directory.Delete(work, true);
			File.WriteAllText(AcsCard.AcsCard.StateFile, "card " + Pass + " 1000 500 7\n");

			IBankTerminal driver = Till.Driver("integral_pay_terminal",
				2, BankTerminalHelper.BankTerminalTransactionModeToString(BankTerminalTransactionMode.BuyProduct),
				3, "В счёт ЗП", 4, "Да");
			List<string> printed = new List<string>();
			driver.PrintMessage += delegate(object sender, MessageEventArgs e) { printed.Add(e.Message); };
			driver.StatusMessage += delegate(object sender, MessageEventArgs e)
			{
				// Only this exact prompt triggers the read; other status messages are ignored.
				if (e.Message == "Считайте пропуск!")
					driver.VirtualPort(Pass);
			};
			driver.Init(1, 5, 933, 1);
			driver.Open(new Port(PortType.LPT, 1));

			PaymentParameters paid = driver.ExecuteTransaction(new Money(25000L), null, TransactionType.ReferencingPaymentCard, NoExt, 250m, 933, 2);
			Assert.Equal(Pass, paid.RCode);
			// The first amount of 1000 less the 250 paid leaves 750; the refund of 100 below
			// brings it to 850.
			Assert.Contains("card " + Pass + " 750 500 7", Accounts());
			Assert.Contains(printed, m => m.Contains("ОПЛАТА ПО ПРОПУСКУ\x1AПропуск: " + Pass));

			driver.ExecuteTransaction(new Money(10000L), paid, TransactionType.ReturnFromClient, NoExt, 100m, 933, 2);
			Assert.Contains("card " + Pass + " 850 500 7", Accounts());

			DeviceException declined = Assert.Throws<DeviceException>(() =>
				driver.ExecuteTransaction(new Money(200000L), null, TransactionType.ReferencingPaymentCard, NoExt, 2000m, 933, 2));
			Assert.Contains("Недостаточно средств", declined.Message);

			// the server is unreachable when posting: the sale stands, the posting waits in a file
			File.AppendAllText(AcsCard.AcsCard.StateFile, "offline\n");
			// While offline this sale of 50 still succeeds, leaving exactly one queued file and
			// the balance still at 850.
			driver.ExecuteTransaction(new Money(5000L), null, TransactionType.ReferencingPaymentCard, NoExt, 50m, 933, 2);
			Assert.Single(Directory.GetFiles(work, "Wages_*.json"));
			Assert.Contains("card " + Pass + " 850 500 7", Accounts());

			File.WriteAllText(AcsCard.AcsCard.StateFile, Accounts().Replace("offline\n", ""));
			driver.Close();
			driver.Init(1, 5, 933, 1);
			// After Close and a fresh Init, this polls up to 100 times at 100 ms, about ten
			// seconds, for the queued file to be sent; 850 less 50 then gives 800.
			for (int i = 0; i < 100 && Directory.GetFiles(work, "Wages_*.json").Length > 0; i++)
				Thread.Sleep(100);
			Assert.Empty(Directory.GetFiles(work, "Wages_*.json"));
			Assert.Contains("card " + Pass + " 800 500 7", Accounts());
			driver.Close();

			// the discount takes the pass's group from the same server
			Client client = new IntegralDiscount().GetClient(Pass, null, 0);
			Assert.Equal(7, client.ClientGroupId);
			Assert.True(client.IsReloadGroup);
		}
	}
}
