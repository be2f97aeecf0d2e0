/*
 * Contract for managing printers: list the available drivers and the registered printers, add,
 * modify or delete entries, and bracket changes with BeginEdit, EndEdit and CancelEdit.
 */
using System.ComponentModel;
using QuaneRen.Devices.Printers;

namespace QuaneRen.PrintService.Globals
{
    public interface IPrinterParametersManager
	{
        void BeginEdit();
        
        void EndEdit();
        
        void CancelEdit();

        IFiscalPrinter[] GetAvailablePrinters();

		BindingList<PrinterInfo> GetRegisteredPrinters();

        void AddPrinter(PrinterInfo prnInfo);

        void ModifyPrinter(PrinterInfo prnInfo);

        void DeletePrinter(PrinterInfo prnInfo);
	}
}
