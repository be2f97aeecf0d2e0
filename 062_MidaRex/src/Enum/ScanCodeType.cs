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
        unknown
    }
}
