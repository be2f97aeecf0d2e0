/*
 * Four barcode codes; EAN13 shares value 1 with Ean13.
 */
using System;

namespace JalveVik.Model.Enum
{
    public enum BarcodeCommentType
    {
        Code128 = 0,
        Ean13 = 1,
        Code39 = 2,
        Qr = 3,
        // The driver's (065) name
        EAN13 = Ean13
    }
}
