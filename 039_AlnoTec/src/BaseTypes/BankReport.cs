/*
 * Holds a report to print, together with a print flag and copy count.
 */
namespace AlnoTec.BaseTypes
{
    public class BankReport
    {
        public bool IsPrint
        {
            get; set;
        }
        public int CopyCount { get; set; }
        public ReportPrint Report
        {
            get; set;
        }
    }
}
