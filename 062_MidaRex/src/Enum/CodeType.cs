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
        custom
    }
}
