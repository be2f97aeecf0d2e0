using System;
using QuaneRen.Globals.PrintService.Templates.Cheque;

namespace QuaneRen.Globals.PrintService
{
	/// <summary>
	/// A print job: the document, the name of the printer in the print service, and the address
	/// and port of the print service it is sent to.
	/// </summary>
	[Serializable]
	public class PrintServiceTemplate
	{
		private ChequeTemplatePrinter template;
		private string printerName;
		private string serviceAddress;
		private int servicePort;

		public PrintServiceTemplate(ChequeTemplatePrinter template, string printerName, string serviceAddress, int servicePort)
		{
			this.template = template;
			this.printerName = printerName;
			this.serviceAddress = serviceAddress;
			this.servicePort = servicePort;
		}

		public ChequeTemplatePrinter Template
		{
			get { return this.template; }
		}

		public string PrinterName
		{
			get { return this.printerName; }
		}

		public string ServiceAddress
		{
			get { return this.serviceAddress; }
		}

		public int ServicePort
		{
			get { return this.servicePort; }
		}
	}
}
