/*
 * Runs the MarkoPlus and BPC bank terminal drivers against the TrposHost process and checks each
 * result against the lines the host prints (SALE, CANCEL, AUTOCANCEL, SETTLEMENT). Each test first
 * calls Till.Ensure so the till database and settings exist. It then starts the host on port 0,
 * reads the port it chose from its "PORT n" line, and builds, inits and opens the driver on that
 * port. Counter reads the till's receipt number back, to check how many numbers each operation
 * used. One test puts a relay between driver and host that delivers each reply in two writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals.Units;
using Xunit;

namespace BankTerminals.Tests
{
	/// <summary>
	/// 039 (MarkoPlus) and 002 (BPC) on the processing host stand-in (stubs/TrposHost), the receipt
	/// number kept in the till's REPORTINFO.
	/// </summary>
	public class TrposHostTests
	{
		/// <summary>
		/// An empty array of transaction info parameters, shared by every ExecuteTransaction call
		/// here.
		/// </summary>
		static readonly TransactionInfoParameter[] NoExt = new TransactionInfoParameter[0];

		/// <summary>
		/// Till.Driver sets a string value for any argument that is not an int, so the mode must go
		/// in as text.
		/// </summary>
		static string Mode(BankTerminalTransactionMode mode)
		{
			return BankTerminalHelper.BankTerminalTransactionModeToString(mode);
		}

		/// <summary>
		/// After a sale whose RCode is n, this value is n + 1, as the asserts below expect.
		/// </summary>
		static int Counter()
		{
			return Convert.ToInt32(Till.Scalar("SELECT REPORTNUMBERFIX FROM REPORTINFO WHERE REPORTID = 1002"));
		}

		/// <summary>
		/// Joins every printed message so that Contains can find text in either slip.
		/// </summary>
		static string Joined(List<MessageEventArgs> printed)
		{
			List<string> texts = printed.ConvertAll(e => e.Message);
			return string.Join("\n", texts.ToArray());
		}

		[Fact]
		public void MarkoPlusPaysCancelsByRCodeAndSavesTheSettlementReport()
		{
			Till.Ensure();
			using (StandInProcess host = new StandInProcess("TrposHost.exe", "0"))
			{
				int port = host.Port();
				// Key/value pairs: key 4 gets the mode string, key 2 the int 10000, and key 3
				// "MP-1", which comes back below as the payment's MFO.
				IBankTerminal driver = Till.Driver("MarkoPlus", 4, Mode(BankTerminalTransactionMode.AllTransactionTypes), 2, 10000, 3, "MP-1");
				List<MessageEventArgs> printed = new List<MessageEventArgs>();
				driver.PrintMessage += delegate(object sender, MessageEventArgs e) { printed.Add(e); };
				driver.Init(1, 5, 933, 1);
				driver.Open(new Port(PortType.TCPIPPort, port, "127.0.0.1"));

				PaymentParameters paid = driver.ExecuteTransaction(new Money(1234L), null, TransactionType.Payment, NoExt, 12.34m, 933, 2);
				// The host prints "SALE number amount code". Field 1 must equal RCode, field 2 the
				// amount in minor units (12.34 as 1234), and field 3 ACode.
				string[] sale = host.WaitFor("SALE ").Split(' ');
				Assert.Equal(sale[1], paid.RCode);
				Assert.Equal("1234", sale[2]);
				Assert.Equal(sale[3], paid.ACode);
				Assert.Equal("4111********1111", paid.CardNumber);
				Assert.Equal("MP-1", paid.MFO);
				Assert.Equal(int.Parse(sale[1]) + 1, Counter());
				Assert.Contains("КОПИЯ КАССИРА", Joined(printed));
				Assert.Contains("КОПИЯ КЛИЕНТА", Joined(printed));

				printed.Clear();
				// The paid parameters are handed back so the host cancels that same receipt number
				// and amount.
				PaymentParameters cancelled = driver.ExecuteTransaction(new Money(1234L), paid, TransactionType.PaymentCancel, NoExt, 12.34m, 933, 2);
				Assert.Equal("CANCEL " + paid.RCode + " 1234", host.WaitFor("CANCEL"));
				Assert.Equal(paid.RCode, cancelled.RCode);
				Assert.Contains("ОТМЕНА", Joined(printed));
				// the same sale is not held any more
				Assert.Throws<DeviceException>(() => driver.ExecuteTransaction(new Money(1234L), paid, TransactionType.PaymentCancel, NoExt, 12.34m, 933, 2));

				// the driver's folder is the program's folder name followed by MarkoPlus
				string report = AppDomain.CurrentDomain.BaseDirectory + "MarkoPlus" + Path.DirectorySeparatorChar + "BankReport.cur";
				// Deleting the file first means the read below can only see what this settlement
				// wrote.
				File.Delete(report);
				driver.CloseWorkDay();
				// Waits for the host's line before reading the file, so the driver has finished
				// the exchange.
				host.WaitFor("SETTLEMENT 2");
				string saved = File.ReadAllText(report);
				Assert.Contains("СВЕРКА ИТОГОВ", saved);
				// The cancelled 12.34 sale shows up as one cancellation in the saved report.
				Assert.Contains("ОТМЕНЫ 1 12.34", saved);

				printed.Clear();
				// User command 5 returns an empty string and prints the saved report again as a
				// copy.
				Assert.Equal("", driver.ExecuteUserCommand(5, null));
				Assert.Contains("К О П И Я", Joined(printed));
				Assert.Contains("СВЕРКА ИТОГОВ", Joined(printed));
				driver.Close();
			}
		}

		/// <summary>
		/// Passes each connection on to the host and hands its reply back in two writes, the second a moment later.
		/// </summary>
		static int SplitReplies(int hostPort)
		{
			// Port 0 lets the system choose a free port, which is returned for the driver to open.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			new Thread(delegate()
			{
				try
				{
					// Connections are served one at a time. Each one forwards a single read of up
					// to 4096 bytes, then copies the host's reply until the host closes its side.
					while (true)
						using (TcpClient till = listener.AcceptTcpClient())
						using (TcpClient host = new TcpClient("127.0.0.1", hostPort))
						{
							byte[] request = new byte[4096];
							host.GetStream().Write(request, 0, till.GetStream().Read(request, 0, request.Length));
							MemoryStream reply = new MemoryStream();
							host.GetStream().CopyTo(reply);
							// Sending only 4 bytes and the rest 300 ms later means the driver must
							// keep reading until it has the whole reply.
							till.GetStream().Write(reply.GetBuffer(), 0, 4);
							Thread.Sleep(300);
							till.GetStream().Write(reply.GetBuffer(), 4, (int)reply.Length - 4);
						}
				}
				catch (Exception)
				{
				}
			}) { IsBackground = true }.Start();
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		[Fact]
		public void MarkoPlusReadsAReplyThatArrivesInTwoParts()
		{
			Till.Ensure();
			using (StandInProcess host = new StandInProcess("TrposHost.exe", "0"))
			{
				IBankTerminal driver = Till.Driver("MarkoPlus", 4, Mode(BankTerminalTransactionMode.AllTransactionTypes), 2, 10000, 3, "MP-1");
				driver.Init(1, 5, 933, 1);
				// Only the relay's port reaches the driver, so every exchange passes through the
				// split.
				driver.Open(new Port(PortType.TCPIPPort, SplitReplies(host.Port()), "127.0.0.1"));
				PaymentParameters paid = driver.ExecuteTransaction(new Money(1234L), null, TransactionType.Payment, NoExt, 12.34m, 933, 2);
				Assert.Equal(host.WaitFor("SALE ").Split(' ')[1], paid.RCode);
				driver.Close();
			}
		}

		[Fact]
		public void BpcPrintsTheTwoPartSlipAutoCancelsFirstWhenAskedAndReportsADecline()
		{
			Till.Ensure();
			using (StandInProcess host = new StandInProcess("TrposHost.exe", "0"))
			{
				int port = host.Port();
				IBankTerminal driver = Till.Driver("BPC", 4, Mode(BankTerminalTransactionMode.Integrated), 2, 10000, 3, "BPC-1");
				List<MessageEventArgs> printed = new List<MessageEventArgs>();
				driver.PrintMessage += delegate(object sender, MessageEventArgs e) { printed.Add(e); };
				driver.Init(1, 5, 933, 1);
				driver.Open(new Port(PortType.TCPIPPort, port, "127.0.0.1"));

				PaymentParameters paid = driver.ExecuteTransaction(new Money(500L), null, TransactionType.PayPaymentCard, NoExt, 5m, 933, 2);
				string[] sale = host.WaitFor("SALE ").Split(' ');
				Assert.Equal(sale[1], paid.RCode);
				Assert.Equal(sale[3], paid.ACode);
				// part one is the cashier's copy, part two the client's
				Assert.Equal(2, printed.Count);
				Assert.False(printed[0].IsForClient);
				Assert.Contains("КОПИЯ КАССИРА", printed[0].Message);
				Assert.True(printed[1].IsForClient);
				Assert.Contains("КОПИЯ КЛИЕНТА", printed[1].Message);
				Assert.DoesNotContain("\x1Bi", printed[1].Message);

				// the host wants the last operation auto-cancelled first: the sale goes out under the next number
				host.Send("autocancel");
				// Waiting for the host's acknowledgement makes sure the next sale meets the new
				// behaviour.
				host.WaitFor("OK autocancel");
				// If Counter is 7 here, the host prints "AUTOCANCEL 7", the sale gets RCode 8, and
				// the counter ends at 9.
				int number = Counter();
				PaymentParameters second = driver.ExecuteTransaction(new Money(700L), null, TransactionType.PayPaymentCard, NoExt, 7m, 933, 2);
				Assert.Equal("AUTOCANCEL " + number, host.WaitFor("AUTOCANCEL "));
				Assert.Equal((number + 1).ToString(), second.RCode);
				Assert.Equal(number + 2, Counter());

				host.Send("decline 51");
				host.WaitFor("OK decline");
				// A declined sale must leave the receipt counter where it was.
				number = Counter();
				DeviceException declined = Assert.Throws<DeviceException>(() =>
					driver.ExecuteTransaction(new Money(900L), null, TransactionType.PayPaymentCard, NoExt, 9m, 933, 2));
				Assert.Contains("Отказано", declined.Message);
				Assert.Contains("51", declined.Message);
				Assert.Equal(number, Counter());

				// A copy of the first payment, marked as a cancel payment, makes the host cancel
				// receipt RCode for 500.
				PaymentParameters cancelled = driver.ExecuteTransaction(new Money(500L), new PaymentParameters(paid.Summa, paid.ACode, paid.RCode, paid.CardNumber, paid.MFO, paid.TransactionType) { IsCancelPayment = true },
					TransactionType.CancelPayCard, NoExt, 5m, 933, 2);
				Assert.Equal("CANCEL " + paid.RCode + " 500", host.WaitFor("CANCEL"));
				driver.Close();
			}
		}
	}
}
