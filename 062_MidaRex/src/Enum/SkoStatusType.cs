namespace MidaRex.Enum
{
    /// <summary>
    /// Token status; unknown is 0, so it is the default.
    /// </summary>
    public enum SkoStatusType
    {
        unknown = 0,
        blocked = 1,
        active = 2,
        // The driver's (064) name for a token that works
        SkoConnected = active
    }
}
