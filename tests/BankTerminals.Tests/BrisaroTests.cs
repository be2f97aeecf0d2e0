/*
 * Drives the BRISARO driver over TCP on localhost against a PosUdpTerminal process, following the
 * process's log with WaitFor to check what the driver sent. Each test starts the process, reads
 * the port it reports, and builds the driver through Till. It subscribes to PrintMessage before
 * Init and Open, and always closes the driver in finally. Send puts the process into a refusing or
 * busy mode, and the test waits for the OK echo before going on.
 */
using System.Collections.Generic;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals.Units;
using Xunit;

namespace BankTerminals.Tests
{
	/// <summary>
	/// 058 (BRISARO) on the UDP terminal stand-in (stubs/PosUdpTerminal), its slips coming through
	/// the driver's virtual printer.
	/// </summary>
	public class BrisaroTests
	{
		/// <summary>
		/// Empty extra-parameter array passed to every transaction, so none of them carries
		/// extended info.
		/// </summary>
		static readonly TransactionInfoParameter[] NoExt = new TransactionInfoParameter[0];

		[Fact]
		public void SaleCancelRefundAndDayCloseOnTheMasterTill()
		{
			Till.Ensure();
			// The same free port goes both to the process and into the driver settings; slips only
			// arrive if both sides agree on it.
			int printerPort = Till.FreePort();
			using (StandInProcess terminal = new StandInProcess("PosUdpTerminal.exe", "0", printerPort.ToString()))
			{
				int port = terminal.Port();
				IBankTerminal driver = Till.Driver("BRISARO", 6, BankTerminalHelper.BankTerminalTransactionModeToString(BankTerminalTransactionMode.All),
					5, "BRISARO-1", 8, printerPort, 9, 10, 3, 1000, 13, 300, 10, "Да");
				List<MessageEventArgs> printed = new List<MessageEventArgs>();
				// The handler locks the list, and every read below takes the same lock, since
				// print events can be raised while the test thread is reading.
				driver.PrintMessage += delegate(object sender, MessageEventArgs e) { lock (printed) printed.Add(e); };
				driver.Init(1, 5, 933, 1);
				driver.Open(new Port(PortType.TCP, port, "127.0.0.1"));
				try
				{
					PaymentParameters paid = driver.ExecuteTransaction(new Money(2500L), null, TransactionType.Payment, NoExt, 25m, 933, 2);
					// The log line is split on spaces: sale[1] is later compared with ACode and
					// sale[3] with RCode, and waiting for DONE with the same code makes sure the
					// sale has finished before the asserts.
					string[] sale = terminal.WaitFor("SALE ").Split(' ');
					terminal.WaitFor("DONE " + sale[1]);
					Assert.Equal(sale[1], paid.ACode);
					Assert.Equal(sale[3], paid.RCode);
					// Trimmed before comparing, so padding around the masked number does not fail
					// the check.
					Assert.Equal("5100********0007", paid.CardNumber.Trim());
					Assert.Equal("BRISARO-1", paid.MFO);
					lock (printed)
					{
						MessageEventArgs client = printed.Find(e => e.IsForClient);
						Assert.NotNull(client);
						Assert.Contains("КОПИЯ КЛИЕНТА", client.Message);
						Assert.Contains("КОПИЯ КАССИРА", printed.Find(e => !e.IsForClient).Message);
						printed.Clear();
					}

					// With the mark set and the original payment passed in, Cancel is logged as
					// CANCEL with the sale's code and the amount in minor units, 2500 for 25.00.
					paid.IsCancelPayment = true;
					PaymentParameters cancelled = driver.ExecuteTransaction(new Money(2500L), paid, TransactionType.Cancel, NoExt, 25m, 933, 2);
					Assert.Equal("CANCEL " + sale[1] + " 2500", terminal.WaitFor("CANCEL"));
					Assert.Equal(paid.ACode, cancelled.ACode);
					lock (printed)
						Assert.Contains(printed, e => e.Message.Contains("ОТМЕНА"));

					// without the cancel mark the same operation is a refund by a new card presentation
					PaymentParameters refunded = driver.ExecuteTransaction(new Money(1000L), null, TransactionType.Cancel, NoExt, 10m, 933, 2);
					string[] refund = terminal.WaitFor("REFUND ").Split(' ');
					Assert.Equal(refund[1], refunded.ACode);
					Assert.Equal("1000", refund[2]);

					// Waiting for the OK echo keeps the next payment from reaching the process
					// before the refusal mode is set.
					terminal.Send("deny");
					terminal.WaitFor("OK deny");
					DeviceException denied = Assert.Throws<DeviceException>(() =>
						driver.ExecuteTransaction(new Money(300L), null, TransactionType.Payment, NoExt, 3m, 933, 2));
					Assert.Contains("Отказано", denied.Message);

					// User command 4 answers with a status and a message joined by a pipe, status
					// 0 here.
					Assert.Equal("0|Смена по банку закрыта успешно.", driver.ExecuteUserCommand(4, null));
					// the sale and the refund (the cancelled sale stays in the batch, the denied one never entered it)
					Assert.Equal("CLOSEDAY 2", terminal.WaitFor("CLOSEDAY"));
				}
				finally
				{
					driver.Close();
				}
			}
		}

		[Fact]
		public void ADeclinedDayCloseKeepsTheOperationsOfTheDay()
		{
			Till.Ensure();
			int printerPort = Till.FreePort();
			using (StandInProcess terminal = new StandInProcess("PosUdpTerminal.exe", "0", printerPort.ToString()))
			{
				int port = terminal.Port();
				IBankTerminal driver = Till.Driver("BRISARO", 6, BankTerminalHelper.BankTerminalTransactionModeToString(BankTerminalTransactionMode.All),
					5, "BRISARO-1", 8, printerPort, 9, 10, 3, 1000, 13, 300, 10, "Да");
				List<MessageEventArgs> printed = new List<MessageEventArgs>();
				driver.PrintMessage += delegate(object sender, MessageEventArgs e) { lock (printed) printed.Add(e); };
				driver.Init(1, 5, 933, 1);
				driver.Open(new Port(PortType.TCP, port, "127.0.0.1"));
				try
				{
					PaymentParameters paid = driver.ExecuteTransaction(new Money(2500L), null, TransactionType.Payment, NoExt, 25m, 933, 2);
					terminal.WaitFor("SALE ");

					// the terminal is busy and does not close the day
					terminal.Send("busy");
					terminal.WaitFor("OK busy");
					// A refused day close comes back as status 2 in the result string instead of
					// throwing.
					Assert.StartsWith("2|Смена не закрыта", (string)driver.ExecuteUserCommand(4, null));
					// the day is still open: its register still lists the sale
					lock (printed)
						printed.Clear();
					// The list is cleared just before command 2, so only its output is searched
					// for the sale's RRN.
					driver.ExecuteUserCommand(2, null);
					lock (printed)
						Assert.Contains(printed, e => e.Message.Contains("RRN:" + paid.RCode));

					// A second close succeeds, so the busy refusal applied to one request only.
					Assert.Equal("0|Смена по банку закрыта успешно.", driver.ExecuteUserCommand(4, null));
				}
				finally
				{
					driver.Close();
				}
			}
		}
	}
}
