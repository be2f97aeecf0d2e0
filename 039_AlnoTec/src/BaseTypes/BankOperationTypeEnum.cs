/*
 * Names the card operation kind a TransactionResult records in its Type property.
 */
namespace AlnoTec.BaseTypes
{
    public enum BankOperationTypeEnum
    {
        Sale,
        Reversal,
        Return
    }
}
