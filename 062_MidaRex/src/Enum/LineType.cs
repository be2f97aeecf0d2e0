namespace MidaRex.Enum
{
    /// <summary>
    /// Kinds of print line.
    /// </summary>
    public enum LineType
    {
        Text,
        TextCenter,
        QrCode,
        Code128,
        EscPos,
        Image,
        // Names the drivers (064) use for the same kinds: a plain or two-column line, a centred line, a Code 128 barcode
        General = Text,
        Formatted = TextCenter,
        Barcode = Code128
    }
}
