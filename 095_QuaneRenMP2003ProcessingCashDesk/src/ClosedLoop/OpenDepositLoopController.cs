namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop
{
    using CommonUnits.SessionManagement;
    using ProcessingCashDesk.Entities.ActionDocument;
    using ProcessingCashDesk.Entities.DocumentPrint;
    using ProcessingCashDesk.Services.ActionDocumentServiceManagement;
    using QuaneRen.Globals.Units;

    /// <summary>
    /// Открытие депозитных счетов клиента: клиент вносит деньги наличными, печатается чек пополнения,
    /// затем счета открываются в процессинге с внесённой суммой на основном счёте.
    /// </summary>
    public class OpenDepositLoopController : OpenLoopController<IOpenDepositLoopPresenter, OpenDepositActionDocument>
    {
        // Документ, за который чек уже напечатан: повтор после ошибки открытия денег второй раз не берёт.
        private OpenDepositActionDocument paidDocument;

        public OpenDepositLoopController(ISession session) : base(session)
        {
        }

        /// <summary>
        /// Открывает счета с первым взносом summa (плюс залог, если он берётся).
        /// </summary>
        public bool OpenAccounts(Money summa, string comment)
        {
            return base.OpenAccounts(summa, comment);
        }

        protected override void BeforeOpen()
        {
            // Деньги приняты до открытия счетов: чек печатается и пишется в продажи первым, а документ
            // открытия сохраняется в ячейке с первым открытым счётом.
            if (paidDocument == ActionDocument)
            {
                return;
            }
            Money paid = ActionDocument.Summa + ActionDocument.PawningSum;
            if (paid > new Money(0))
            {
                CommonOpenLoopController.PrintChargeAccountDocument(paid, new PaymentInfo(PaymentType.Cash, paid), true);
            }
            paidDocument = ActionDocument;
        }

        protected override void DeleteActionDocument()
        {
            ActionDocumentService.UniqueInstance.OpenDepositActionDocument.Delete();
        }
    }
}
