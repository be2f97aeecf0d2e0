using System;

namespace JalveVik.Model.Enum
{
    /// <summary>
    /// Sent as ModeDfsDto.Kind, so these numbers must stay fixed.
    /// </summary>
    public enum DfsKindType
    {
        Diplomat = 0,
        Airport = 1,
        Railway = 2,
        Crossing = 3,
        // The driver's (065) names: diplomatic (complex) shop, airport, railway, land crossing
        DutyFree = Diplomat,
        Complex = Diplomat,
        Avia = Airport,
        Railways = Railway,
        Overland = Crossing
    }
}
