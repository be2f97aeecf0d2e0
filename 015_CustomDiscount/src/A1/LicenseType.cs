namespace CustomDiscount.A1
{
    /// <summary>
    /// Тип лицензии
    /// </summary>
    public enum LicenseType
    {
        /// <summary>
        /// Сервис А1
        /// </summary>
        A1Service
    }
}
