/*
 * Runs the zpos_escat_bel driver over TCP/IP against a CardOperationService process started with a
 * login and password. The main test walks the working day in order: a purchase before OpenWorkDay,
 * opening the day, a purchase, its void, a report after the session has been expired, and
 * CloseWorkDay. The second test gives the driver a password the process does not accept and
 * expects Open to fail.
 */
using System.Collections.Generic;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals.Units;
using Xunit;

namespace BankTerminals.Tests
{
	/// <summary>
	/// 030 (QuataRa) on the card operation service stand-in (stubs/CardOperationService).
	/// </summary>
	public class CardOperationServiceTests
	{
		static readonly TransactionInfoParameter[] NoExt = new TransactionInfoParameter[0];

		[Fact]
		public void OpenDayPayReverseReportAndCloseWithALoginAgainOnAStaleSession()
		{
			Till.Ensure();
			using (StandInProcess service = new StandInProcess("CardOperationService.exe", "0", "kassa5", "secret"))
			{
				int port = service.Port();
				// The login and password given to the driver match those the process was started
				// with; the second test changes only the password.
				IBankTerminal driver = Till.Driver("zpos_escat_bel", 2, BankTerminalHelper.BankTerminalTransactionModeToString(BankTerminalTransactionMode.Payment),
					4, "Да", 6, "kassa5", 7, "secret");
				List<MessageEventArgs> printed = new List<MessageEventArgs>();
				driver.PrintMessage += delegate(object sender, MessageEventArgs e) { printed.Add(e); };
				driver.Init(1, 5, 933, 1);
				driver.Open(new Port(PortType.TCPIP, port, "127.0.0.1"));
				// Open already logs in, so LOGIN must appear in the log before any transaction.
				service.WaitFor("LOGIN ");

				// the day is not open yet: the refused purchase is reversed technically and the cashier asked to repeat
				DeviceException closed = Assert.Throws<DeviceException>(() =>
					driver.ExecuteTransaction(new Money(2550L), null, TransactionType.DebitPayment, NoExt, 25.50m, 933, 2));
				Assert.Contains("Повторите операцию", closed.Message);
				service.WaitFor("TECHREVERSAL ");

				driver.OpenWorkDay();
				service.WaitFor("INIT");

				PaymentParameters paid = driver.ExecuteTransaction(new Money(2550L), null, TransactionType.DebitPayment, NoExt, 25.50m, 933, 2);
				string[] sale = service.WaitFor("MERCHANDISEPURCHASE ").Split(' ');
				// Money 2550 in minor units reaches the service as 25.50; the value is parsed with
				// the invariant culture because the log writes a dot.
				Assert.Equal(25.50m, decimal.Parse(sale[1], System.Globalization.CultureInfo.InvariantCulture));
				Assert.Equal(sale[2], paid.RCode);
				Assert.Equal("CPD0000001", paid.ACode);
				Assert.Equal("4255********1234", paid.CardNumber);
				Assert.Equal("ZPOS", paid.MFO);
				// Each purchase prints two slips: the bank copy first, then the client copy
				// flagged IsForClient.
				Assert.Equal(2, printed.Count);
				Assert.Contains("ДЛЯ БАНКА", printed[0].Message);
				Assert.True(printed[1].IsForClient);
				Assert.Contains("ДЛЯ КЛИЕНТА", printed[1].Message);

				driver.ExecuteTransaction(new Money(2550L), paid, TransactionType.Void, NoExt, 25.50m, 933, 2);
				Assert.EndsWith(" " + paid.RCode, service.WaitFor("CUSTOMERREVERSAL "));

				// a stale session: the driver logs in again and repeats the call
				service.Send("expire");
				service.WaitFor("OK expire");
				printed.Clear();
				// The report must still succeed after expire, with status 0, a fresh LOGIN and
				// then REPORT in the log.
				Assert.StartsWith("0|", (string)driver.ExecuteUserCommand(4, null));
				service.WaitFor("LOGIN ");
				Assert.Equal("REPORT 2", service.WaitFor("REPORT"));
				Assert.Contains("ОПЛАТЫ 25.50", printed[0].Message);

				printed.Clear();
				driver.CloseWorkDay();
				Assert.Equal("CLOSE 2", service.WaitFor("CLOSE"));
				Assert.Contains("ИТОГО 0.00", printed[0].Message);
				driver.Close();
			}
		}

		[Fact]
		public void AWrongPasswordEndsTheOpenInDeviceException()
		{
			Till.Ensure();
			using (StandInProcess service = new StandInProcess("CardOperationService.exe", "0", "kassa5", "secret"))
			{
				int port = service.Port();
				IBankTerminal driver = Till.Driver("zpos_escat_bel", 2, BankTerminalHelper.BankTerminalTransactionModeToString(BankTerminalTransactionMode.Payment),
					4, "Да", 6, "kassa5", 7, "wrong");
				driver.Init(1, 5, 933, 1);
				Assert.Throws<DeviceException>(() => driver.Open(new Port(PortType.TCPIP, port, "127.0.0.1")));
			}
		}
	}
}
