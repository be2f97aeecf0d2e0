namespace MidaRex.Enum
{
    /// <summary>
    /// Comment text alignment.
    /// </summary>
    public enum AlignCommentType
    {
        LEFT,
        RIGHT,
        CENTER
    }
}
