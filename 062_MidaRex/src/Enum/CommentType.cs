/*
 * Kinds of printed comment line: plain text, QR code or barcode.
 */
namespace MidaRex.Enum
{
    public enum CommentType
    {
        TEXT,
        QR,
        BARCODE
    }
}
