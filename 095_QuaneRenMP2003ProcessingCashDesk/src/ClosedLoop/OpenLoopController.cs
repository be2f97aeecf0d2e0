namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop
{
    using System;

    using CommonUnits.SessionManagement;
    using ProcessingCashDesk.Entities.ActionDocument;
    using QuaneRen.Globals.Units;
    using Client = QuaneRen.MP2003.Entities.Client;

    /// <summary>
    /// Окно открытия счетов клиента из замкнутого контура: введённые суммы и комментарий собираются в
    /// документ действия, который CommonOpenLoopController выполняет по шагам (основной, бонусный,
    /// залоговый счёт), сохраняя каждый шаг в ячейке кассы. После перезапуска прерванный документ
    /// продолжается через RestoreActionDocument.
    /// </summary>
    public abstract class OpenLoopController<TPresenter, TDocument> : GuiController<TPresenter>
        where TPresenter : IGuiPresenter
        where TDocument : OpenClosedLoopActionDocument, new()
    {
        private TDocument actionDocument;
        private CommonOpenLoopController commonOpenLoopController;

        protected OpenLoopController(ISession session) : base(session)
        {
        }

        /// <summary>
        /// Клиент, которому открываются счета.
        /// </summary>
        public Client Client
        {
            get { return actionDocument == null ? null : actionDocument.Client; }
        }

        public bool IsGettingPawningAccessible
        {
            get { return CommonOpenLoopController.IsGettingPawningAccessible; }
        }

        /// <summary>
        /// Сумма залога (цена товара залога); ноль, если залог не берётся.
        /// </summary>
        public Money PawningSum
        {
            get { return CommonOpenLoopController.PawningSum; }
        }

        public void Show(Client client)
        {
            if (client == null)
            {
                throw new ArgumentNullException("client");
            }
            actionDocument = new TDocument();
            actionDocument.Client = client;
            Show();
        }

        /// <summary>
        /// Продолжает прерванное открытие: счета, уже открытые до перезапуска, второй раз не открываются.
        /// </summary>
        public void RestoreActionDocument(TDocument document)
        {
            actionDocument = document;
            Run();
        }

        public void Cancel()
        {
            FormResult = FormResult.Cancel;
            Hide();
        }

        protected TDocument ActionDocument
        {
            get { return actionDocument; }
        }

        internal CommonOpenLoopController CommonOpenLoopController
        {
            get
            {
                if (commonOpenLoopController == null)
                {
                    commonOpenLoopController = new CommonOpenLoopController(Session);
                }
                return commonOpenLoopController;
            }
        }

        /// <summary>
        /// Спрашивает кассира и открывает счета; окно закрывается с Ok только после открытия всех счетов.
        /// </summary>
        protected bool OpenAccounts(Money summa, string comment)
        {
            if (summa < new Money(0))
            {
                MessageService.ShowWarning(CultureStrings.IncorrectOperationSum, CultureStrings.WarningCaption);
                return false;
            }
            if (!MessageService.ShowQuestion(string.Format(CultureStrings.IsAccountOpen, Client.ClientName), CultureStrings.QuestionCaption))
            {
                return false;
            }
            actionDocument.Summa = summa;
            actionDocument.Comment = comment ?? string.Empty;
            actionDocument.PawningSum = PawningSum;
            try
            {
                BeforeOpen();
                Run();
            }
            catch (Exception err)
            {
                // Окно остаётся: повторное открытие продолжит документ с первого невыполненного шага.
                MessageService.ShowAndLogException(err);
                return false;
            }
            FormResult = FormResult.Ok;
            Hide();
            return true;
        }

        /// <summary>
        /// Что делается до открытия счетов (для депозита - чек на внесённые деньги).
        /// </summary>
        protected virtual void BeforeOpen()
        {
        }

        /// <summary>
        /// Ячейка кассы, в которой хранится документ.
        /// </summary>
        protected abstract void DeleteActionDocument();

        private void Run()
        {
            CommonOpenLoopController.OpenAccounts(actionDocument);
            // Все счета открыты: продолжать нечего.
            DeleteActionDocument();
        }
    }
}
