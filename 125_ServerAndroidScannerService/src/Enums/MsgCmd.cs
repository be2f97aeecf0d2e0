/*
 * Byte-sized message codes: 0 to 3 for results and errors, then 10 and 11.
 */
namespace ServerAndroidScannerService.Enums
{
    public enum MsgCmd : byte
	{
		ProductDto,
		CardDto,

		ErrorSearch,
		ErrorConnection,

		Certificate = 10,
        ProductQr,
    }
}
