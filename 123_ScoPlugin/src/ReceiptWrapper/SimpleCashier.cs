/*
 * Thin read-only wrapper over a domain Cashier that exposes its id, its name and its permission
 * check.
 */
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.Globals.CashDesk;

namespace ScoPlugin.ReceiptWrapper
{
    public class SimpleCashier
    {
        private Cashier _cashier;

        public SimpleCashier(Cashier cashier)
        {
            _cashier = cashier;
        }

        public int CashierId
        {
            get
            {
                return _cashier.CashierId;
            }
        }

        public string Name
        {
            get
            {
                return _cashier.CashierName;
            }
        }

        public bool CheckPermission(CashierPermissions permission)
        {
            // Delegates to the wrapped Cashier's ChekPermission, so the result depends entirely on
            // that domain object.
            return _cashier.ChekPermission(permission);
        }
    }
}
