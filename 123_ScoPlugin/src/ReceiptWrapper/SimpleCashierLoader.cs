/*
 * Builds SimpleCashier wrappers from either a password or a cashier id, plus sareaId. Both paths
 * load the Cashier through the shared DataHolder.
 */
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.Globals.CashDesk;

namespace ScoPlugin.ReceiptWrapper
{
    public class SimpleCashierLoader
    {
        public static SimpleCashier Load(string cashierPsw, int sareaId)
        {
            var sharedDataHolder = SharedDataHolder.Instance;

            // Relies on SharedDataHolder.InitDataHolder having already run; otherwise a null
            // DataHolder is passed to the Cashier constructor.
            return new SimpleCashier(new Cashier(sharedDataHolder.DataHolder, cashierPsw, sareaId));
        }

        public static SimpleCashier Load(int cashierId, int sareaId)
        {
            var sharedDataHolder = SharedDataHolder.Instance;

            return new SimpleCashier(new Cashier(sharedDataHolder.DataHolder, cashierId, sareaId));
        }
    }
}
