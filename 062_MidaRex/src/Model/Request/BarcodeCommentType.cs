/*
 * Enumerates four barcode symbologies; Code128, value zero, is the default.
 */
namespace MidaRex.Model.Request
{
	public enum BarcodeCommentType
	{
		Code128,
		Ean13,
		Code39,
		Qr		
	}
}
