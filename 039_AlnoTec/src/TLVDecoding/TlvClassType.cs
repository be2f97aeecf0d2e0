/*
 * Class of a TLV tag, with Unknown for an unrecognised class.
 */
namespace AlnoTec.TLVDecoding
{
    public enum TlvClassType
    {
        Unknown,
        UniversalClass,
        ApplicationClass,
        ContextSpecificClass,
        PrivateClass
    }
    
}
