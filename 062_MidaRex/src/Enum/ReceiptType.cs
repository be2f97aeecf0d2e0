/*
 * Receipt kinds, which StringEnumConverter writes using their exact lowercase names.
 */
namespace MidaRex.Enum
{
    public enum ReceiptType
    {
        deposit,
        withdraw,
        client_withdraw,
        money_back,
        rollback,
        sale,
        z_report
    }
}
