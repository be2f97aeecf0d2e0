namespace QuaneRen.MP2003.DocManager.Enviroment
{
    /// <summary>
    /// Saved in the profile by its number, so these values must stay fixed.
    /// </summary>
    public enum ReceiptNumSearchType
    {
        FiscalNum = 1,
        SystemNum =2,
        // The names the refund lookup (024 FindReceiptForm) uses for the same two numbers.
        Fiscal = FiscalNum,
        Sequenced = SystemNum
    }
}
