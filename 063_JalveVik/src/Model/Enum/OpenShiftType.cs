using System;

namespace JalveVik.Model.Enum
{
    /// <summary>
    /// Value 2 is not defined; Dfs is 3.
    /// </summary>
    public enum OpenShiftType
    {
        Default = 0,
        Restaurant = 1,
        Dfs = 3,
        // The driver's (065) names: a plain shift, a shift with currency rates
        Open = Default,
        OpenMultyCurrency = Dfs
    }
}
