/*
 * Builds a SimpleCashier around a new Cashier made from the shared data holder, the password and
 * the sarea id.
 */
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;

namespace SstScoPlugin.ReceiptWrapper
{
    public class SimpleCashierLoader
    {
        public static SimpleCashier Load(string cashierPsw, int sareaId)
        {
            return
                new SimpleCashier(new Cashier(SharedDataHolder.Instance.DataHolder, cashierPsw, sareaId));
        }
    }
}
