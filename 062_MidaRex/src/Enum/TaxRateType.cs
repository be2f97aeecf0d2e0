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
        tax25
    }
}
