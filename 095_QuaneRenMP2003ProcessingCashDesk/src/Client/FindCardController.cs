using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Gateways;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client
{
    using Entities = QuaneRen.MP2003.Entities;
    /// <summary>
    /// Управляет действиями формы выбора карты клиента.
    /// </summary>
    public class FindCardController : GuiController<IFindCardPresenter>
    {
        #region Fields

        /// <summary>
        /// Клиент для которого формируется список карт.
        /// </summary>
        private Entities.Client currentClient = null;

        /// <summary>
        /// Карта выбранная в форме.
        /// </summary>
        private DCard selectedCard = null;

        #endregion

        #region Конструкторы

        /// <summary>
        /// Инициализация экземпляра.
        /// </summary>
        /// <param name="session">Сессия.</param>
        public FindCardController(CommonUnits.SessionManagement.ISession session)
            : base(session)
        {

        }

        #endregion

        #region Properties

        /// <summary>
        /// Выбранная карта.
        /// </summary>
        public DCard SelectedCard
        {
            get { return this.selectedCard; }
        }

        #endregion

        #region Методы IGuiController

        /// <summary>
        /// Установка выбранной оператором карты.
        /// </summary>
        /// <param name="card">Карта.</param>
        public void SetSelectedCard(DCard card)
        {
            this.selectedCard = card;
            // A selection closes the form; Cancel leaves SelectedCard null because Show clears it.
            this.Hide();
        }

        /// <summary>
        /// Отмена формирования выбранной карты.
        /// </summary>
        public void Cancel()
        {
            this.Hide();
        }

        /// <summary>
        /// Отображает форму для выбора карт клиента.
        /// </summary>
        /// <param name="client">Клиент для которого осуществляется выбор карт.</param>
        public void Show(Entities.Client client)
        {
            if (client == null)
            {
                throw new System.ArgumentNullException("Client");
            }

            // Clearing the selection here keeps a card from a previous client from being returned
            // after a cancel.
            this.currentClient = client;
            //обнуляем выбранную карту.
            this.selectedCard = null;

            base.Show();
        }

        /// <summary>
        /// Отображает форму.
        /// </summary>
        /// <remarks>Метод не используется.</remarks>
        public override void Show()
        {
            throw new System.Exception("The method is not implemented.");
        }

        #endregion

        #region Public методы

        /// <summary>
        /// Загрузка списока карт доступных клиенту.
        /// </summary>
        /// <returns>Список карт.</returns>
        public DCard[] LoadClientCards()
        {
            IDCardGateway dCardGateway = this.Session.GetGateway<IDCardGateway>();
            // Requires Show to have run; currentClient is null until then.
            return dCardGateway.LoadByClientID(this.currentClient.ClientID);
        }

        #endregion
    }
}
