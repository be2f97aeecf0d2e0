namespace MidaRex.Enum
{
    /// <summary>
    /// Tax rates, serialized by name.
    /// </summary>
    public enum TaxRateType
    {
        tax0,
        tax10,
        tax20,
        tax25,
        // The driver's (064) names; on the wire each value keeps its first name (ServiceEnumConverter)
        No = tax0,
        VAT_10_P = tax10,
        VAT_20 = tax20,
        VAT_25 = tax25
    }
}
