/*
 * Carries a decimal Sum with an integer Count and IsIn value.
 */
namespace AlveTix.ReportInfo
{
    public partial class CashIo
    {
        public CashIo()
        {
        }

        public decimal Sum { get; set; }

        public int IsIn { get; set; }

        public int Count { get; set; }
    }
}
