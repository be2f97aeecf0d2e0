namespace TitanPOS_V2.Dto.Enum
{
    /// <summary>
    /// This duplicates SkoType in TitanPOS_V2.Model; both declare PROD = 0 and STEND = 1.
    /// </summary>
    public enum SkoType // default = 0
    {
        PROD, // Прод
        STEND // Тест
    }
}
