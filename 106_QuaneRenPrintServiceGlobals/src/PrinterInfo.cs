using System;
using QuaneRen.Devices;
using QuaneRen.Devices.Printers;

namespace QuaneRen.PrintService.Globals
{
	/// <summary>
	/// A printer registered in the print service: its id and name, the port it is opened on and
	/// the driver instance that prints on it.
	/// </summary>
	public class PrinterInfo
	{
		private Guid id;
		private string name;
		private Port port;
		private IFiscalPrinter printer;

		public PrinterInfo(Guid id, string name, Port port, IFiscalPrinter printer)
		{
			this.id = id;
			this.name = name;
			this.port = port;
			this.printer = printer;
		}

		public Guid Id
		{
			get { return this.id; }
		}

		/// <summary>
		/// The name print jobs are addressed to.
		/// </summary>
		public string Name
		{
			get { return this.name; }
		}

		public Port Port
		{
			get { return this.port; }
		}

		public IFiscalPrinter Printer
		{
			get { return this.printer; }
		}

		/// <summary>
		/// The driver's name for the user.
		/// </summary>
		public string PrinterFriendlyName
		{
			get { return this.printer.DeviceFriendlyName; }
		}
	}
}
