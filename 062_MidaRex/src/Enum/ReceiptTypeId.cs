/*
 * Receipt kind ids, each name ending in _v2; the cashier withdrawal appears here as
 * cashier_withdraw_v2.
 */
namespace MidaRex.Enum
{
    public enum ReceiptTypeId
    {
        deposit_v2,
        cashier_withdraw_v2,
        client_withdraw_v2,
        money_back_v2,
        rollback_v2,
        sale_v2,
        z_report_v2
    }
}
