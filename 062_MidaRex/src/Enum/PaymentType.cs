namespace MidaRex.Enum
{
    /// <summary>
    /// Explicit values fix the numeric order if the type is ever serialized as a number.
    /// </summary>
    public enum PaymentType
    {
        cash = 0,
        cashless = 1,
        other = 2,
        // The driver's (064) names; on the wire each value keeps its first name (ServiceEnumConverter)
        Cash = cash,
        Card = cashless,
        Action = other
    }
}
