/*
 * Two code page codes; the CP_ names reuse values 0 and 1.
 */
using System;

namespace JalveVik.Model.Enum
{
    public enum CodePageType
    {
        Cp866 = 0,
        Cp1251 = 1,
        // The driver's (065) names
        CP_866 = Cp866,
        CP_1251 = Cp1251
    }
}
