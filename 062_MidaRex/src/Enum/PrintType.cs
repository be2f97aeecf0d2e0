namespace MidaRex.Enum
{
    /// <summary>
    /// Print mode; 0 means no printing.
    /// </summary>
    public enum PrintType
    {
        NotPrint = 0,
        Print = 1,
        QrPrint = 2,
        // Names the driver (064) uses: read without printing, print, print and return the receipt link
        Preview = NotPrint,
        AllowPrint = Print,
        PrintAndReturnLink = QrPrint
    }
}
