/*
 * Drives the two software-register drivers, looked up by name as the till does, against a
 * TsrvServer started by TsrvClientsTests.StartRegister. It checks the register's printed lines,
 * cash balance, receipt numbers and orders. OpenDriver prepares each driver in the till's order.
 * Sale and Refund build fixed receipts whose sums the assertions trace. CheckReceiptsCashAndShifts
 * runs one sequence for either driver, with the receipt, report and card types that differ passed
 * in. CashProfile is a process-wide singleton whose flag each opening sets anew.
 */
using System.IO;
using System.Linq;
using QuaneRen.Devices;
using QuaneRen.Devices.Printers;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals;
using TsrvRegister;
using Xunit;
using V2 = JalveVik;

namespace FiscalRegisters.Tests
{
	/// <summary>
	/// The software-register drivers 064 ("MidaRex", V1) and 065 ("JalveVik", V2) as the till finds and drives them,
	/// against the TsrvRegister stand-in.
	/// </summary>
	public class SoftwareRegisterDriversTests
	{
		/// <summary>
		/// The driver as the till gets it: found by DeviceInfo, the profile's PKS flag set as 033's InitProfileInfo sets
		/// it (true when the printer's driver is an IPcsFiscalPrinter), serial and PIN, Open on the register's port, Init.
		/// </summary>
		private static IFiscalPrinter OpenDriver(string name, TsrvServer register, PrinterOptions options = PrinterOptions.None)
		{
			// The driver comes from DeviceInfo by its registered name, the same lookup the till
			// makes; the cast throws unless the result is an IFiscalPrinter.
			IFiscalPrinter printer = (IFiscalPrinter)DeviceInfo.GetDriver(DeviceType.Printer, name);
			CashProfile profile = CashProfile.GetUniqueInstance();
			// CashProfile is shared by all tests, so the flag is cleared first and a previous
			// test's true cannot carry over; it is then set only for an IPcsFiscalPrinter driver.
			profile.IsRunLicensePks = false;
			if (printer is IPcsFiscalPrinter)
			{
				profile.IsRunLicensePks = true;
			}
			// Serial and PIN come from the running register, so the driver identifies itself to
			// this register instance.
			printer.Parameters = new[] { new Parameter(1, register.Serial, 1, 14, "serial"), new Parameter(2, register.Pin, 1, 10, "pin") };
			printer.Open(new Port(PortType.Ethernet, register.Port, "127.0.0.1"), null);
			string[] none = new string[0];
			// Init gets empty header and footer arrays and strings; only the options vary, e.g.
			// RESTAURANT_MODE in the order test.
			printer.Init(none, none, none, none, string.Empty, string.Empty, options);
			return printer;
		}

		private static PrinterReceiptItem Item(int id, string name, long price, Quantity count, long cost, TaxGrp tax)
		{
			// Each item's id doubles as article code and number, and the barcode is the id
			// appended to a fixed prefix; both discounts are zero, so Cost alone carries the line
			// sum.
			return new PrinterReceiptItem
			{
				Id = id, ArtCode = id, ArtNum = id, ArtName = name, BarCode = "481000" + id, UnitPrice = new Money(price), Count = count,
				Cost = new Money(cost), Discount = new Money(0L), RecDiscount = new Money(0L), TaxGrp = tax, ItemType = ReceiptItemType.General
			};
		}

		/// <summary>Two items (2 x 1.50 and 0.4 kg x 7.25 = 5.90) paid 2.00 by card (the driver's own card name) and 10.00 cash.</summary>
		private static string Sale(IFiscalPrinter printer, string unc, PaymentType card, out string recNumber)
		{
			printer.BeginReceipt(ReceiptType.Sale, 1, 1, string.Empty, string.Empty, unc);
			printer.PrintReceiptItem(Item(1, "Хлеб", 150, new Quantity(2, Quantity.QuantityTypes.Unit), 300, TaxGrp.Tax10));
			// The 400u quantity is the summary's 0.4 kg: 7.25 × 0.4 = 2.90, the 290 passed as
			// cost.
			printer.PrintReceiptItem(Item(2, "Сыр", 725, new Quantity(400u), 290, TaxGrp.Tax20));
			PrinterPayment payment = new PrinterPayment();
			payment.SetSum(new Money(200L), card);
			payment.SetSum(new Money(1000L), PaymentType.Cash);
			// The total 590 is 300 + 290. The payments are 200 + 1000 = 1200, so 610 comes back as
			// change and the register's cash rises by 1000 − 610 = 390. EndReceipt returns the
			// receipt's uid and hands its number back through recNumber.
			return printer.EndReceipt(new Money(590L), payment, out recNumber);
		}

		private static string Refund(IFiscalPrinter printer, ReceiptType type, out string recNumber)
		{
			// One loaf of 1.50 is returned for cash, so each refund lowers the register's cash by
			// 1.50.
			printer.BeginReceipt(type, 1, 2, string.Empty, string.Empty, "M1");
			printer.PrintReceiptItem(Item(1, "Хлеб", 150, new Quantity(1, Quantity.QuantityTypes.Unit), 150, TaxGrp.Tax10));
			PrinterPayment payment = new PrinterPayment();
			payment.SetSum(new Money(150L), PaymentType.Cash);
			return printer.EndReceipt(new Money(150L), payment, out recNumber);
		}

		/// <summary>Sale with its QR link, refund, annulment, cash in/out, X, Z and the next sale in shift 2.</summary>
		private static void CheckReceiptsCashAndShifts(string driver, bool v1, PaymentType card, ReceiptType annul, ReportType x)
		{
			using (TsrvServer register = TsrvClientsTests.StartRegister(v1))
			{
				IFiscalPrinter printer = OpenDriver(driver, register);
				Assert.True(printer.IsOpened);

				// the till's current receipt asks for its link
				Receipt current = new Receipt(null, Receipt.ReceiptType.Sale, 1) { IsPrintToQrLink = true };
				string recNumber;
				string uid = Sale(printer, "S1", card, out recNumber);
				// Receipt numbers run per register: this sale is 1, the refund 2, the second sale
				// 3 and its annulment 4.
				Assert.Equal("1", recNumber);
				Assert.Contains("QR http://127.0.0.1:" + register.Port + "/check/" + uid, register.Printed);
				// 3.90 is the cash part of the first sale, as traced in Sale.
				Assert.Equal(3.90m, register.Cash("BYN"));
				current.IsPrintToQrLink = false;

				// V1 gets the refund as RollbackReceipt and V2 as Refund; 3.90 − 1.50 leaves 2.40.
				Refund(printer, v1 ? ReceiptType.RollbackReceipt : ReceiptType.Refund, out recNumber);
				Assert.Equal("2", recNumber);
				Assert.Equal(2.40m, register.Cash("BYN"));

				// only the last sale may be annulled
				int sent = register.Requests;
				// Receipt 1 is no longer the last sale because the refund came after it, so the
				// driver throws.
				Assert.Throws<FiscalPrinterException>(() => printer.BeginReceipt(annul, 1, 3, string.Empty, "1", "A0"));
				Assert.Equal(sent + 1, register.Requests);                  // the next number was asked, nothing annulled
				Sale(printer, "S2", card, out recNumber);
				// The annulment names the second sale's number; that sale added 3.90 and the
				// annulment takes it back, leaving 2.40.
				printer.BeginReceipt(annul, 1, 4, string.Empty, recNumber, "A1");
				printer.EndReceipt(new Money(0L), new PrinterPayment(), out recNumber);
				Assert.Equal("4", recNumber);
				Assert.Equal(2.40m, register.Cash("BYN"));

				printer.CashIn(new Money(2000L));
				printer.CashOut(new Money(500L));
				// 2.40 + 20.00 − 5.00 = 17.40.
				Assert.Equal(17.40m, register.Cash("BYN"));

				printer.PrintReport(x);
				Assert.Contains("LINE X-ОТЧЁТ СМЕНА №1", register.Printed);
				// The Z report closes shift 1, so the sale after it falls in shift 2, which the
				// following X report shows.
				printer.PrintReport(ReportType.Z);
				Assert.Contains("LINE Z-ОТЧЁТ СМЕНА №1", register.Printed);

				Sale(printer, "S3", card, out recNumber);
				printer.PrintReport(x);
				Assert.Contains("LINE X-ОТЧЁТ СМЕНА №2", register.Printed);
			}
		}

		[Fact]
		public void V1DriverReceiptsCashAndShifts()
		{
			// the names 065 and the callers use (Annul, X_Z) reach 064 as its own (OpenShiftWithoutFP, TermReport)
			CheckReceiptsCashAndShifts("MidaRex", true, PaymentType.Cashless, ReceiptType.Annul, ReportType.X_Z);
		}

		[Fact]
		public void V2DriverReceiptsCashAndShifts()
		{
			// V2 takes Credit1 as its card payment where V1 takes Cashless; both get the same
			// annulment and report types.
			CheckReceiptsCashAndShifts("JalveVik", false, PaymentType.Credit1, ReceiptType.Annul, ReportType.X_Z);
		}

		private static PrinterOrderInfo Order(string number)
		{
			return new PrinterOrderInfo
			{
				OrderNum = number, TableNum = 3, PlaceNum = 1, Waiter = "Официант",
				Items = new System.Collections.Generic.List<PrinterReceiptItem> { Item(1, "Суп", 450, new Quantity(2, Quantity.QuantityTypes.Unit), 900, TaxGrp.Tax10) }
			};
		}

		[Fact]
		public void V2DriverRestaurantOrdersAndTheOfflineQueue()
		{
			// Orders that fail to reach the register land in this folder beside the test binaries;
			// leftovers from an earlier run are deleted so the file counts below start at zero.
			string queue = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "IKassaRestaurant");
			if (Directory.Exists(queue))
			{
				Directory.Delete(queue, true);
			}
			using (TsrvServer register = TsrvClientsTests.StartRegister(false))
			{
				IFiscalPrinter printer = OpenDriver("JalveVik", register, PrinterOptions.RESTAURANT_MODE);
				printer.OpenWorkDay();
				// A second V2 client talks to the register directly, so the order assertions read
				// the register's state rather than the driver's.
				V2.VelleRelManager client = new V2.VelleRelManager(new V2.VelleRelManagerSettings { Adress = "127.0.0.1", Port = (short)register.Port, Serial = register.Serial, Password = register.Pin });
				client.Init();

				printer.SetOrder(Order("7"));
				printer.BillOrder("7");
				var order = client.Service.GetOrders().Single();
				// Order 7 is 2 × 4.50 = 9.00, and as the first bill it gets number 1.
				Assert.Equal(9.00m, order.Sum);
				Assert.Equal(1u, order.BillNumber);

				register.Offline = true;
				// With the register offline SetOrder throws, yet the order is kept as a single
				// JSON file in the queue.
				Assert.Throws<FiscalPrinterException>(() => printer.SetOrder(Order("8")));
				Assert.Single(Directory.GetFiles(queue, "*.json"));
				Assert.Contains("\"Table\":3,\"Place\":1", File.ReadAllText(Directory.GetFiles(queue, "*.json")[0]));   // the order's own table and place
				register.Offline = false;

				// Back online, the next SetOrder also sends the queued order 8 and empties the
				// queue, so the register then holds 7, 8 and 9.
				printer.SetOrder(Order("9"));
				Assert.Empty(Directory.GetFiles(queue, "*.json"));
				Assert.Equal(new[] { "7", "8", "9" }, client.Service.GetOrders().Select(o => o.OrderId).OrderBy(id => id).ToArray());

				printer.CancelOrder("7");
				Assert.DoesNotContain("7", client.Service.GetOrders().Select(o => o.OrderId));
			}
		}

		[Fact]
		public void V1DriverRefusesAProfileWithoutPksPrinter()
		{
			using (TsrvServer register = TsrvClientsTests.StartRegister(true))
			{
				// The driver is set up by hand here rather than through OpenDriver, so the flag
				// stays false, as for a till whose printer is another model.
				IFiscalPrinter printer = (IFiscalPrinter)DeviceInfo.GetDriver(DeviceType.Printer, "MidaRex");
				// the profile's printer is another (non-PKS) one: 033 leaves the flag false
				CashProfile.GetUniqueInstance().IsRunLicensePks = false;
				printer.Parameters = new[] { new Parameter(1, register.Serial, 1, 14, "serial"), new Parameter(2, register.Pin, 1, 10, "pin") };
				var error = Assert.Throws<FiscalPrinterException>(() => printer.Open(new Port(PortType.Ethernet, register.Port, "127.0.0.1"), null));
				Assert.Contains("Для работы с программной кассой", error.Message);
				// Zero requests: the driver refuses in Open before it sends anything to the
				// register.
				Assert.Equal(0, register.Requests);
			}
		}
	}
}
