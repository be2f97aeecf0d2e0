namespace PrinterDbManager.Enums
{
    /// <summary>
    /// The numbers are explicit and are passed to GetReportNumber and SetReportNumber, so changing
    /// one would read or write a different counter. Values 201 to 204 form a separate group for
    /// kitchen orders counted in X-reports.
    /// </summary>
    public enum DbReportType
    {
        /// <summary>
        /// Отчет по товарам
        /// </summary>
        GoodsReport = 1,
        /// <summary>
        /// Отчет по кассирам
        /// </summary>
        CashierReport = 2,
        /// <summary>
        /// Отчет по секциям
        /// </summary>
        SectionReport = 3,
        /// <summary>
        /// Отчет по количеству заказов в X-отчетах РНМ (на кухне)
        /// </summary>
        OrderCount = 201,
        /// <summary>
        /// Отчет по сумме заказов в X-отчетах РНМ (на кухне)
        /// </summary>
        OrderSum = 202,
        /// <summary>
        /// Отчет по количеству коррекций заказов в X-отчетах РНМ (на кухне)
        /// </summary>
        OrderCorrectionCount = 203,
        /// <summary>
        /// Отчет по сумме коррекций заказов в X-отчетах РНМ (на кухне)
        /// </summary>
        OrderCorrectionSum = 204,
        // Имена отчётов в драйверах программной кассы 064 и 065
        SalesGoods = GoodsReport,
        CheckReport = GoodsReport,
        Cashiers = CashierReport,
        SalesDepartment = SectionReport,
        DepartmentReport = SectionReport
    }
}
