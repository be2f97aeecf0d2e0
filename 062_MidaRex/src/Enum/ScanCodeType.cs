namespace MidaRex.Enum
{
    /// <summary>
    /// Scanned code kinds; unknown is last, so it is not the default value.
    /// </summary>
    public enum ScanCodeType
    {
        gtin,
        ukz,
        si,
        unknown,
        // The driver's (064) names; on the wire each value keeps its first name (ServiceEnumConverter)
        Gtin = gtin,
        Ukz = ukz,
        Si = si
    }
}
