/*
 * Whether a TLV data object is primitive, constructed or unknown.
 */
namespace AlnoTec.TLVDecoding
{
    public enum TlvDataObjectType
    {
        Unknown,
        PrimitiveDataObject,
        ContructedDataObject
    }
}
