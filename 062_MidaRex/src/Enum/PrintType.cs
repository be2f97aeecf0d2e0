namespace MidaRex.Enum
{
    /// <summary>
    /// Print mode; 0 means no printing.
    /// </summary>
    public enum PrintType
    {
        NotPrint = 0,
        Print = 1,
        QrPrint = 2
    }
}
