using System.Runtime.InteropServices;

namespace FenvaVio.Arguments
{
    /// <summary>
    /// Данные последнего чека: номер Z-отчёта, номер чека, сумма и суммы по налогам
    /// </summary>
    [ComVisible(true)]
    public class CheckData
    {
        public int Zno { get; set; }
        public int ReceiptNo { get; set; }
        public double ReceiptSum { get; set; }
        public double Tax1Sum { get; set; }
        public double Tax2Sum { get; set; }
        public double Tax3Sum { get; set; }
        public double Tax4Sum { get; set; }
        public double Tax5Sum { get; set; }
        public double TaxFreeSum { get; set; }
    }
}
