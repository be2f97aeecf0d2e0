/*
 * Pairs a cashier's integer identifier with a name string.
 */
namespace EvnoDor.ReportInfo

{
    public class Cashier
    {
        #region Свойства

        public int CashierId { get; set; }

        public string CashierName { get; set; }

        #endregion Свойства

    }
}
