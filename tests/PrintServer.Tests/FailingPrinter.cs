using System;
using System.Collections.Generic;
using System.IO;
using QuaneRen.Devices;
using QuaneRen.Devices.Printers;
using QuaneRen.Devices.Printers.FiscalEmu;
using QuaneRen.Globals.TemplatePrintInfo;

namespace PrintServer.Tests
{
	/// <summary>
	/// Test printer driver: the 038 emulator that is switched off while the file FailingPrinter.off
	/// lies in the program folder (Open fails with a DeviceException) and that appends the rows it
	/// prints to FailingPrinter.printed. The print service finds it in its folder like any driver DLL.
	/// </summary>
	public class FailingPrinter : FiscalPrinterEmu, IFiscalPrinter, IDevice
	{
		public const string OffFile = "FailingPrinter.off";
		public const string PrintedFile = "FailingPrinter.printed";

		public new string DeviceName
		{
			get { return "PrintServer.Tests.FailingPrinter"; }
		}

		public new void Open(Port port)
		{
			if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, OffFile)))
				throw new DeviceException("The printer is switched off.");
			base.Open(port);
		}

		public new void PrintTemplate(ITemplatePrintInfo template)
		{
			base.PrintTemplate(template);
			File.AppendAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, PrintedFile),
				TemplateTests.PrintedLines(template));
		}
	}
}
