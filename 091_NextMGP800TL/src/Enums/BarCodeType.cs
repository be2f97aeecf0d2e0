/*
 * Barcode choices numbered from zero, so default(BarCodeType) is NoBarcode.
 */
namespace NextMGP800TL.Enums
{
    public enum BarCodeType
    {
        NoBarcode = 0,
        Barcode = 1,
        Service = 2
    }
}
