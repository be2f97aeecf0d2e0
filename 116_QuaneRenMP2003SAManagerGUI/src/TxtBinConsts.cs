namespace QuaneRen.MP2003.SAManager.GUI
{
    /// <summary>
    /// Вид текста для печати (TXTBINCLS): номера 1-6, как их подписывает список текстов (строки 6557-6562).
    /// </summary>
    public enum TxtBinCls
    {
        Income = 1,
        AccountReceivableReplenishment = 2,
        AccountPayableReplenishment = 3,
        OnlinePrint = 4,
        In = 5,
        Out = 6
    }

    /// <summary>Когда печатается текст автоматической печати (его TXTBINKEY).</summary>
    public enum TxtBinKeyOnlinePrint
    {
        OnWorkDays = 0,
        OnAnyDays = 1
    }

    /// <summary>
    /// Ключи строк UIResurces окна текстов для печати.
    /// </summary>
    public static class UIResource
    {
        public const string TxtBinClsIncomeKey = "TxtBinClsIncomeKey";
        public const string TxtBinClsAccountReceivableReplenishmentKey = "TxtBinClsAccountReceivableReplenishmentKey";
        public const string TxtBinClsAccountPayableReplenishmentKey = "TxtBinClsAccountPayableReplenishmentKey";
        public const string TxtBinClsOnlinePrintKey = "TxtBinClsOnlinePrintKey";
        public const string TxtBinClsInKey = "TxtBinClsInKey";
        public const string TxtBinClsOutKey = "TxtBinClsOutKey";
        public const string TxtBinOnlinePrintOnWorkDays = "TxtBinOnlinePrintOnWorkDays";
        public const string TxtBinOnlinePrintOnAnyDays = "TxtBinOnlinePrintOnAnyDays";
        public const string UpdateTxtBinFormAddingNewTitle = "UpdateTxtBinFormAddingNewTitle";
        public const string UpdateTxtBinFormOnEditingTitle = "UpdateTxtBinFormOnEditingTitle";
        public const string UpdateTxtBinFormRestoringTitle = "UpdateTxtBinFormRestoringTitle";
        public const string UpdateTxtBinFormEmptyNameOfTxtBin = "UpdateTxtBinFormEmptyNameOfTxtBin";
        public const string UpdateTxtBinFormEmptyTxtBinTypeSelection = "UpdateTxtBinFormEmptyTxtBinTypeSelection";
        public const string UpdateTxtBinFormIncorrectValueForTxtBinKey = "UpdateTxtBinFormIncorrectValueForTxtBinKey";
    }
}
