namespace MidaRex.Enum
{
    /// <summary>
    /// Item code kinds; the member names are serialized as-is and must match the service spelling.
    /// </summary>
    public enum CodeType
    {
        code,
        gtin,
        service,
        /// <summary>
        /// Предоплата
        /// </summary>
        prepayment,
        /// <summary>
        /// Сканирование кода маркировки
        /// </summary>
        scan,
        eanUpc8,
        eanUpc13,
        custom,
        // The driver's (064) names; on the wire each value keeps its first name (ServiceEnumConverter): an article number, an EAN, a marked item's
        // scanned codes (DMKPP), and the excise (UZ) and special (SI) marks, which it sends as custom codes
        Artikul = code,
        Ean = eanUpc13,
        Dmkpp = scan,
        Uz = custom,
        Si = custom
    }
}
