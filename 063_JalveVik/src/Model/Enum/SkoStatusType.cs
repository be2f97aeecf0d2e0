using System;

namespace JalveVik.Model.Enum
{
    /// <summary>
    /// Zero is Unknown.
    /// </summary>
    public enum SkoStatusType
    {
        Unknown = 0,
        Blocked = 1,
        Active = 2,
        // The driver's (065) name for a token that works
        Connect = Active
    }
}
