namespace TitanPlus
{
    /// <summary>
    /// Налоговые группы
    /// </summary>
    public enum TaxType
    {
        /// <summary>
        /// This enum shares its name with TitanPlus.Enums.TaxType but starts at 1 with four groups.
        /// Qualify the name wherever both namespaces are in scope.
        /// </summary>
        А = 1,

        Б = 2,

        В = 3,

        Г = 4
    }
}
