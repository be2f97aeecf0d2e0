/*
 * One-dimensional barcode symbologies: Code 128, EAN-13 and Code 39.
 */
namespace MidaRex.Enum
{
    public enum BarCode1dType
    {
        CODE128,
        EAN13,
        CODE39
    }
}
