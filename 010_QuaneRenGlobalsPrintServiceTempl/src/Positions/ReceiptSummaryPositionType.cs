namespace QuaneRen.Globals.PrintService.Templates.Cheque.Positions {
    /// <summary>
    /// Kind of a summary row of the cheque body.
    /// </summary>
    public enum ReceiptSummaryPositionType {
        Sum,
        Discount,
        Total
    }
}
