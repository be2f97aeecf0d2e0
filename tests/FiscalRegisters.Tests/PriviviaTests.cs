/*
 * Drives the Privivia01Manager over a serial connection to a simulated device that exposes a
 * pseudo-terminal and records the lines it prints. Each test follows the same order: create the
 * device, call Connect at 115200 on its port name, open the work day where needed, run receipts
 * and reports, and call Disconnect in finally. That finally releases the port even when an
 * assertion fails, before disposing the device closes the terminal. PtyFactAttribute lets the
 * tests run only when the preload library is mapped into the test process.
 */
using System.IO;
using FenvaVio;
using FenvaVio.Arguments;
using FenvaVio.Enums;
using FenvaVio.PrinterException;
using PriviviaPrinter;
using Xunit;

namespace FiscalRegisters.Tests
{
	/// <summary>
	/// A test that opens a pseudo-terminal as a serial port: Mono's SerialPort needs the pty modem-line stand-in
	/// preloaded (stubs/PtyShim/build.sh, then LD_PRELOAD=.../libptyshim.so for the test run), otherwise it is skipped.
	/// </summary>
	public sealed class PtyFactAttribute : FactAttribute
	{
		/// <summary>
		/// xUnit constructs the attribute while it discovers tests, so the check runs then; a
		/// non-empty Skip makes xUnit report the test as skipped instead of running it.
		/// </summary>
		public PtyFactAttribute()
		{
			// Every library loaded into the process, including one injected through LD_PRELOAD,
			// appears as a path in /proc/self/maps. Where that file does not exist, the empty text
			// fails the check and the tests are skipped.
			string maps = File.Exists("/proc/self/maps") ? File.ReadAllText("/proc/self/maps") : "";
			if (!maps.Contains("libptyshim"))
				Skip = "needs stubs/PtyShim/bin/libptyshim.so preloaded (LD_PRELOAD) for the test run";
		}
	}

	/// <summary>The Privivia-01 manager (112) on the printer stand-in.</summary>
	public class PriviviaTests
	{
		[PtyFact]
		public void ReceiptOfTwoItemsGetsItsNumberAndUidThenXAndZ()
		{
			using (PriviviaDevice device = new PriviviaDevice())
			{
				Privivia01Manager manager = new Privivia01Manager();
				manager.Connect(device.PortName, 115200);
				try
				{
					Assert.Equal(48, manager.MaxWidthPrintingLine);
					manager.OpenWorkDay();
					// The work-day bit is masked out of the status, so other bits set at the same
					// time do not affect the assertion.
					Assert.NotEqual(StatusSkno.Empty, manager.Status.StatusSkno & StatusSkno.IsOpenWorkDay);

					manager.BeginReceipt(ReceiptType.Registration, 0, "U1");
					manager.ReceiptItem("Хлеб", 2, 1.5, TaxType.Tax1, BarCodeType.Barcode, "4810001000012");
					manager.ReceiptItem("Сыр", 0.4, 7.25, TaxType.Tax2, BarCodeType.Barcode, "4810002000019");
					manager.AddPayment(new Payment { Coment = "Наличные", Sum = 10, TypePayment = PaymentType.PayCash });
					string uid;
					// The items come to 2 x 1.5 = 3.0 plus 0.4 x 7.25 = 2.9, which is 5.9. Paying
					// 10 leaves 4.1 change, so the drawer holds 5.9, as the counters below
					// confirm.
					int number = manager.EndReceipt(out uid);

					Assert.Equal(1, number);
					Assert.False(string.IsNullOrEmpty(uid));
					Assert.Contains("LINE Уникальный ИД " + uid, device.Printed);
					CheckData data = manager.ReadDataReceipt();
					Assert.Equal(5.9, data.ReceiptSum, 2);
					// Only the bread line was given TaxType.Tax1, so Tax1Sum equals its 3.0.
					Assert.Equal(3.0, data.Tax1Sum, 2);
					Assert.Equal(4.1, manager.ReadFiscalDeviceCounters(FiscalDeviceCounters.LastChange), 2);
					Assert.Equal(5.9, manager.ReadFiscalDeviceCounters(FiscalDeviceCounters.CashInDrawer), 2);

					manager.XReportPrint(CheckOptions.NotOpenCashDrawer);
					Assert.Contains("LINE ПРОДАЖИ 5.90 ЧЕКОВ 1", device.Printed);
					manager.ZReportPrint(CheckOptions.NotOpenCashDrawer);
					// The Z report sets the Z number read back to 1 and clears the work-day bit,
					// so another receipt would need OpenWorkDay first.
					Assert.Equal(1, manager.ReadDataReceipt().Zno);
					Assert.Equal(StatusSkno.Empty, manager.Status.StatusSkno & StatusSkno.IsOpenWorkDay);
				}
				finally
				{
					manager.Disconnect();
				}
			}
		}

		[PtyFact]
		public void DeviceErrorsComeWithTheirResourceText()
		{
			using (PriviviaDevice device = new PriviviaDevice())
			{
				Privivia01Manager manager = new Privivia01Manager();
				manager.Connect(device.PortName, 115200);
				try
				{
					// a receipt before the work day is opened
					PriviviaPrinterException closed = Assert.Throws<PriviviaPrinterException>(() => manager.BeginReceipt(ReceiptType.Registration));
					// Error 8 is expected with its resource text as Message, not with a generic
					// text.
					Assert.Equal(8, closed.PrinterError);
					Assert.Equal("Смена не открыта", closed.Message);

					manager.OpenWorkDay();
					// FailNext arms the device so that only its next command answers with the
					// given error and sub-code; the command after it behaves normally again.
					device.FailNext(25, 0);
					PriviviaPrinterException paper = Assert.Throws<PriviviaPrinterException>(() => manager.XReportPrint(CheckOptions.NotOpenCashDrawer));
					Assert.Equal("Нет бумаги", paper.Message);

					// an SKNO error carries the SKNO's own text; "not answering" (1) is raised as such
					device.FailNext(32, 1);
					PriviviaPrinterDoesNotRespond skno = Assert.Throws<PriviviaPrinterDoesNotRespond>(() => manager.XReportPrint(CheckOptions.NotOpenCashDrawer));
					Assert.Equal("Ошибка СКНО СКНО не отвечает", skno.Message);

					// too little paid keeps the receipt open; cancelling it gives its sum
					manager.BeginReceipt(ReceiptType.Registration);
					manager.ReceiptItem("Хлеб", 1, 1.5, TaxType.Tax1, BarCodeType.Barcode, "4810001000012");
					manager.AddPayment(new Payment { Coment = "Наличные", Sum = 1, TypePayment = PaymentType.PayCash });
					string uid;
					// EndReceipt refuses here, after the item and the payment were both accepted.
					Assert.Equal("Сумма оплаты меньше суммы чека", Assert.Throws<PriviviaPrinterException>(() => manager.EndReceipt(out uid)).Message);
					Assert.Equal(1.5, manager.CancelReceipt(), 2);
					// No receipt was completed in this test, so the number stays 0.
					Assert.Equal(0, manager.ReceiptNumber);
				}
				finally
				{
					manager.Disconnect();
				}
			}
		}

		[PtyFact]
		public void FindReceiptReadsTheJournalForTheReceiptsUnc()
		{
			using (PriviviaDevice device = new PriviviaDevice())
			{
				Privivia01Manager manager = new Privivia01Manager();
				manager.Connect(device.PortName, 115200);
				try
				{
					manager.OpenWorkDay();
					manager.BeginReceipt(ReceiptType.Registration, 0, "U77");
					manager.ReceiptItem("Хлеб", 1, 1.5, TaxType.Tax1, BarCodeType.Barcode, "4810001000012");
					manager.AddPayment(new Payment { Coment = "Наличные", Sum = 2, TypePayment = PaymentType.PayCash });
					string uid;
					int number = manager.EndReceipt(out uid);

					string found;
					// FindReceipt matches on both the receipt type and the UNC given to
					// BeginReceipt. It returns the receipt number and the uid, or -1 when either
					// differs, as the two checks below show.
					Assert.Equal(number, manager.FindReceipt(ReceiptType.Registration, "U77", out found));
					Assert.Equal(uid, found.Trim());   // the journal's lines end in CR LF; on Linux the split leaves the CR
					Assert.Equal(-1, manager.FindReceipt(ReceiptType.Refund, "U77", out found));
					Assert.Equal(-1, manager.FindReceipt(ReceiptType.Registration, "U78", out found));
				}
				finally
				{
					manager.Disconnect();
				}
			}
		}
	}
}
