/*
 * Drives the internal Epson TM text printer protocol against the EpsonTMPrinter.exe process over a
 * pseudo-terminal, and also tests the fiscal printer emulator found through DeviceInfo.
 * StandInProcess reports what the printer received as text lines, which WaitFor returns, and it
 * takes commands through Send. Each Epson test opens the driver, runs one receipt or one failure,
 * and closes the driver in a finally block.
 */
using System;
using System.Collections.Generic;
using QuaneRen.Devices;
using QuaneRen.Devices.Printers;
using QuaneRen.Devices.Printers.FiscalEmu;
using QuaneRen.Globals.Units;
using Xunit;

namespace Devices.Tests
{
	/// <summary>
	/// 042 Epson TM text printer on its stand-in's pseudo-terminal (PtyFact: with the pty stand-in
	/// preloaded) and the 038 fiscal printer emulator.
	/// </summary>
	public class PrinterDriverTests
	{
		/// <summary>EpsonTMProtocol is internal: the base of the Epson text printer drivers.</summary>
		private static ITextPrinter NewEpsonTM()
		{
			// Passing true makes GetType throw if the type is not found. CreateInstance with true
			// allows the non-public constructor.
			Type type = Type.GetType("QuaneRen.Devices.Printers.TextPrinters.EpsonTMProtocol, QuaneRen.Devices.Printers.TextPrinters", true);
			return (ITextPrinter)Activator.CreateInstance(type, true);
		}

		[PtyFact]
		public void EpsonTMPrintsTheReceiptInCp866AndCuts()
		{
			using (StandInProcess printer = new StandInProcess("EpsonTMPrinter.exe"))
			{
				ITextPrinter driver = NewEpsonTM();
				// PortPath is the pty the printer process serves, and a Port with an address is
				// named by that path.
				driver.Open(new Port(PortType.COM, 0, printer.PortPath()));
				try
				{
					// WaitFor blocks until the process reports a line beginning with the given
					// prefix, then returns the whole line.
					printer.WaitFor("INIT");
					driver.BeginReceipt();
					driver.PrintLine("Хлеб", "1.20");
					driver.PrintLine("Спасибо", TextAlignment.Right);
					driver.EndReceipt();
					// A two-column line pads between text and price to fill the width: 4 letters +
					// 48 spaces + 4 characters = 56.
					Assert.Equal("LINE Хлеб" + new string(' ', 48) + "1.20", printer.WaitFor("LINE Хлеб"));
					// Right alignment fills the same 56 characters: 49 spaces + 7 letters. The
					// prefix of two spaces tells this line apart from the first.
					Assert.Equal("LINE " + new string(' ', 49) + "Спасибо", printer.WaitFor("LINE  "));
					printer.WaitFor("CUT");
				}
				finally
				{
					driver.Close();
				}
			}
		}

		[PtyFact]
		public void EpsonTMReportingPaperEndCancelsTheReceiptWithDeviceException()
		{
			using (StandInProcess printer = new StandInProcess("EpsonTMPrinter.exe"))
			{
				ITextPrinter driver = NewEpsonTM();
				driver.Open(new Port(PortType.COM, 0, printer.PortPath()));
				try
				{
					// The status is set before the receipt starts, and OK confirms the process
					// accepted it. The failure only surfaces at EndReceipt.
					printer.Send("status 2 0x32");
					printer.WaitFor("OK");
					driver.BeginReceipt();
					driver.PrintLine("Хлеб");
					DeviceException error = Assert.Throws<DeviceException>(delegate { driver.EndReceipt(); });
					// The message must match exactly, including its trailing space.
					Assert.Equal("Закончилась бумага. ", error.Message);
				}
				finally
				{
					driver.Close();
				}
			}
		}

		[Fact]
		public void EpsonTMOnAPortThatIsNotThereEndsInDeviceException()
		{
			Assert.Throws<DeviceException>(delegate { NewEpsonTM().Open(new Port(PortType.COM, 0, "/dev/no-such-printer")); });
		}

		[Fact]
		public void FiscalEmulatorIsFoundByNameAndGivesBackTheReceiptBegun()
		{
			// The lookup uses the emulator's own DeviceName, so the name and the lookup cannot
			// drift apart.
			IFiscalPrinter printer = (IFiscalPrinter)DeviceInfo.GetDriver(DeviceType.Printer, new FiscalPrinterEmu().DeviceName);
			Assert.Equal("Эмулятор фискального принтера", printer.DeviceFriendlyName);
			printer.Open(printer.DefaultPort, "");
			// Receipt 41 is begun with UNC-41. EndReceipt returns that string and gives 41 as the
			// receipt number, and NextRecNum then moves on to 42.
			printer.BeginReceipt(ReceiptType.Sale, 1, 41, "", "", "UNC-41");
			string recNumber;
			Assert.Equal("UNC-41", printer.EndReceipt(new Money(0), null, out recNumber));
			Assert.Equal("41", recNumber);
			Assert.Equal("42", printer.NextRecNum);
		}

		[Fact]
		public void FiscalEmulatorNotOpenedEndsInFiscalPrinterException()
		{
			// Calling PrintNullRec before Open throws FiscalPrinterException.
			FiscalPrinterException error = Assert.Throws<FiscalPrinterException>(delegate { new FiscalPrinterEmu().PrintNullRec(); });
			Assert.Equal("Устройство не открыто", error.Message);
		}
	}
}
