/*
 * Tax classes 0 to 3, where the default value 0 is TaxFree.
 */
namespace NextMGP800TL.Enums
{
    public enum TaxType
    {
        TaxFree = 0,

        TaxA = 1,
        TaxB = 2,
        TaxC = 3
    }
}
