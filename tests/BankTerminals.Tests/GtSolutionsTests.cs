using System;
using System.Collections.Generic;
using System.IO;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals.Units;
using Xunit;

namespace BankTerminals.Tests
{
	/// <summary>
	/// 049 (GT) on the bank's native library stand-in (stubs/EBridgeLauncher, loaded through the
	/// kernel32 shim that GarvaNix.dll.config maps).
	/// </summary>
	public class GtSolutionsTests
	{
		static readonly TransactionInfoParameter[] NoExt = new TransactionInfoParameter[0];

		[Fact]
		public void PayReverseReportAndDeclineThroughTheNativeLibrary()
		{
			Till.Ensure();
			string folder = AppDomain.CurrentDomain.BaseDirectory;
			// Deleting both files first keeps a batch left by an earlier run from meeting the
			// reversal check, and keeps an old command from declining the first payment.
			File.Delete(Path.Combine(folder, "EBridgeLauncher.batch"));
			File.Delete(Path.Combine(folder, "EBridgeLauncher.cmd"));
			IBankTerminal driver = Till.Driver("GTSolutions", 4, BankTerminalHelper.BankTerminalTransactionModeToString(BankTerminalTransactionMode.Services),
				2, "GT-1", 16, Path.Combine(folder, "libEBridgeLauncher.so"), 32, "Да");
			List<MessageEventArgs> printed = new List<MessageEventArgs>();
			List<string> status = new List<string>();
			driver.PrintMessage += delegate(object sender, MessageEventArgs e) { printed.Add(e); };
			driver.StatusMessage += delegate(object sender, MessageEventArgs e) { status.Add(e.Message); };
			driver.Init(1, 5, 933, 1);
			driver.Open(new Port(PortType.Virtual));

			PaymentParameters paid = driver.ExecuteTransaction(new Money(1250L), null, TransactionType.Credit, NoExt, 12.5m, 933, 2);
			Assert.Equal("1", paid.ACode);
			Assert.Equal("4300********5500", paid.CardNumber);
			Assert.Contains(printed, e => e.Message.Contains("СУММА 1250.00 933"));
			// the library's callback reaches the status line
			Assert.Contains("Операция выполняется", status);

			// With the flag set, the next call reverses this payment, and the batch then holds a
			// line with its ACode 1 and amount.
			paid.IsCancelPayment = true;
			driver.ExecuteTransaction(new Money(1250L), paid, TransactionType.CurrencyCreditSell, NoExt, 12.5m, 933, 2);
			Assert.Contains("V 1 1250.00", File.ReadAllText(Path.Combine(folder, "EBridgeLauncher.batch")));

			File.WriteAllText(Path.Combine(folder, "EBridgeLauncher.cmd"), "decline 51\n");
			DeviceException declined = Assert.Throws<DeviceException>(() =>
				driver.ExecuteTransaction(new Money(300L), null, TransactionType.Credit, NoExt, 3m, 933, 2));
			Assert.Contains("Отказано", declined.Message);

			printed.Clear();
			// User command 1 answers with an empty string and prints a report whose cancels line
			// counts the one reversal made above.
			Assert.Equal("", driver.ExecuteUserCommand(1, null));
			Assert.Contains(printed, e => e.Message.Contains("ОТМЕНЫ 1 1250.00"));
			// a refund to the card comes back as a return, not as a sale
			Assert.Equal(GarvaNix.BaseTypes.BankOperationTypeEnum.Return,
				new GarvaNix.GtBank(Path.Combine(folder, "libEBridgeLauncher.so"), delegate(string s) { }, true).Return(300m, "933").Type);
			driver.Close();
		}
	}
}
