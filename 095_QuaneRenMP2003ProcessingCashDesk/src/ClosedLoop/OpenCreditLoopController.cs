namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop
{
    using CommonUnits.SessionManagement;
    using ProcessingCashDesk.Entities.ActionDocument;
    using ProcessingCashDesk.Services.ActionDocumentServiceManagement;
    using QuaneRen.Globals.Units;

    /// <summary>
    /// Открытие кредитных счетов клиента: основной счёт открывается в процессинге с кредитным лимитом
    /// своего типа, денег клиент не вносит.
    /// </summary>
    public class OpenCreditLoopController : OpenLoopController<IOpenCreditLoopPresenter, OpenCreditActionDocument>
    {
        public OpenCreditLoopController(ISession session) : base(session)
        {
        }

        public bool OpenAccounts(string comment)
        {
            return base.OpenAccounts(new Money(0), comment);
        }

        protected override void DeleteActionDocument()
        {
            ActionDocumentService.UniqueInstance.OpenCreditActionDocument.Delete();
        }
    }
}
