namespace MidaRex.Enum
{
    /// <summary>
    /// Comment text alignment.
    /// </summary>
    public enum AlignCommentType
    {
        LEFT,
        RIGHT,
        CENTER,
        // The driver's (064) name; on the wire each value keeps its first name (ServiceEnumConverter)
        Center = CENTER
    }
}
