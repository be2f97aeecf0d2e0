/*
 * Names the roles a device driver can fill; each non-zero value is a distinct bit.
 */
namespace QuaneRen.MP2003.DeviceSupport.Entities
{
    public enum DeviceGroupType
    {
        None = 0, 
        InputDevice = 1, 
        OutputDevice = 2, 
        ActionDevice = 4,
        PaymentDevice = 8,
        ReceiptPrinter = 16, 
        TicketPrinter = 32
    }
}
