/*
 * Payment kinds numbered 1 to 6, so the default value 0 has no member.
 */
namespace NextMGP800TL.Enums
{
    public enum PaymentType
    {
        Cash = 1,
        Card = 2,
        Credit = 3,
        Ext1 = 4,
        Ext2 = 5,
        Ext3 = 6
    }
}
