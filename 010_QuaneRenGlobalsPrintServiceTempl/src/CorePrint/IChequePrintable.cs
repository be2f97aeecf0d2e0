namespace QuaneRen.Globals.TemplatePrintInfo.CorePrint {
    /// <summary>
    /// An item of a cheque template that prints values of the receipt: before printing the
    /// template hands it the receipt's values.
    /// </summary>
    public interface IChequePrintable {
        void SetExpressionDataSource(ExpressionDataSource ds);
    }
}
