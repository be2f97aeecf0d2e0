using System;

namespace JalveVik.Model.Enum
{
    /// <summary>
    /// Zero means do not print.
    /// </summary>
    public enum PrintType
    {
        NotPrint = 0,
        Print = 1
    }
}
