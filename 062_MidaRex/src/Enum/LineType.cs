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
        Image
    }
}
