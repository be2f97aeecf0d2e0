namespace ServerMsePlugin.Messages.Mse.Response
{
    /// <summary>
    /// Основной код состояния ответа
    /// </summary>
    public enum StatusCode
    {
        /// <summary>
        /// This indicates that the payload is initial
        /// </summary>
        None = 0,

        /// <summary>
        /// Result of item lookup request: pending
        /// </summary>
        Unknown = 1,

        /// <summary>
        /// Result of item lookup request: added
        /// </summary>
        Continue = 100,

        /// <summary>
        /// Result of item lookup request: substituted
        /// </summary>
        Switching = 2,

        /// <summary>
        /// In HostAddSaleItemResponse: ItemStatus error
        /// </summary>
        ErrorBarcodeNotFound = 3,

        /// <summary>
        /// In HostAddSaleItemResponse: ItemStatus error
        /// </summary>
        ErrorDatabaseConnection = 4,

        /// <summary>
        /// In HostAddSaleItemResponse: ItemStatus error
        /// </summary>
        ErrorInvalidProperties = 5,

        /// <summary>
        /// In HostAddSaleItemResponse: ItemStatus error
        /// </summary>
        ErrorOther = 6,

        /// <summary>
        /// In HostAddSaleItemResponse: ItemStatus warning
        /// </summary>
        WarningBarcodeNotFound = 7,

        /// <summary>
        /// In HostAddSaleItemResponse: ItemStatus warning
        /// </summary>
        WarningDatabaseConnection = 8,

        /// <summary>
        /// In HostAddSaleItemResponse: ItemStatus warning
        /// </summary>
        WarningInvalidProperties = 9,

        /// <summary>
        /// In HostAddSaleItemResponse: ItemStatus warning
        /// </summary>
        WarningOther = 10,

        /// <summary>
        /// Sale line was removed successfully
        /// </summary>
        RemovalSuccess = 11,

        /// <summary>
        /// Request data is invalid
        /// </summary>
        InvalidData = 12,

        /// <summary>
        /// Requested count is invalid
        /// </summary>
        InvalidCount = 13
    }
}
