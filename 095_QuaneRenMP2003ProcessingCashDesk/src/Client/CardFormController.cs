/*
 * Drives the card editing dialog for one client's card. Show keeps three things: the original
 * card, a clone that the dialog edits, and the owning client. CurrentCard exposes the clone. Save
 * asks for confirmation and requires a non-blank card code. It then copies the entered values onto
 * the clone and turns it into a new-card or update-card request. A profile parameter decides
 * whether that request goes to the local request table or straight through the back-request
 * gateway. Success and failure are both announced through EventCenter, and a failure is rethrown.
 * Show(card, client) must run before Save, because Save reads all three fields.
 */
using System.Collections;
using QuaneRen.MP2003.CommonUnits;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Gateways;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.CommonUnits.UserInterface;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client
{
    using Entities = QuaneRen.MP2003.Entities;
    /// <summary>
    /// Управляет действиями формы редактирования карты клиента.
    /// </summary>
    public class CardFormController : GuiController<ICardFormPresenter>
    {
        /// <summary>
        /// Request type codes written into BackRequest or LocalRequest: NewCardRequestType when the
        /// card is new, UpdateCardRequestType otherwise.
        /// </summary>
        private const int NewCardRequestType = 11;
        private const int UpdateCardRequestType = 12;
        /// <summary>
        /// Target system code, set only on local requests; BackSave does not set it.
        /// </summary>
        private const int BackofficeTargetSystem = 4;
        /// <summary>
        /// Item type codes that tag each value added to a request. BackSave and LocalSave use the
        /// same codes, so a request carries the same item set whichever path is taken.
        /// </summary>
        private const int CardIdItemType = 1;
        private const int ClientIdItemType = 2;
        private const int CardNameItemType = 3;
        private const int CardCodeItemType = 4;
        private const int CardIsPaymentItemType = 5;
        private const int CardPinCodeItemType = 6;
        private const int CardLockedItemType = 7;

        /// <summary>
        /// The card passed to Show; Save compares the edited clone against it to decide whether to
        /// write a request.
        /// </summary>
        private DCard currentCard;
        /// <summary>
        /// Working copy that Save fills in and saves, so the entered values go onto the clone
        /// rather than onto the card passed to Show.
        /// </summary>
        private DCard clonedCard;
        private Entities.Client currentClient;

        /// <summary>
        /// Инициализирует экземпляр.
        /// </summary>
        /// <param name="session">сессия.</param>
        public CardFormController(CommonUnits.SessionManagement.ISession session)
            : base(session)
        {
        }

        /// <summary>
        /// Возвращает текущюю карту.
        /// </summary>
        public DCard CurrentCard
        {
            // Returns the clone, so after a successful Save callers see the edited values with
            // IsNew already cleared.
            get { return clonedCard; }
        }

        #region IGuiController методы

        /// <summary>
        /// Отображает форму для заданной карты
        /// </summary>
        /// <param name="card">карта для отображения</param>
        /// <param name="client">Клиент у которого карта доступна.</param>
        public void Show(DCard card, Entities.Client client)
        {
            //текущая карта
            clonedCard = card.Clone();

            //карта для редактирования
            currentCard = card;

            //клиент для редактирования
            currentClient = client;

            //отображает форму
            base.Show();
        }

        /// <summary>
        /// Отображает форму.
        /// </summary>
        /// <remarks>Этот метод не используется.</remarks>
        public override void Show()
        {
            // Only Show(DCard, Client) opens the form, because Save needs the card and client it
            // sets; this overload always throws.
            throw new System.Exception("The method is not implemented.");
        }

        #endregion

        #region Public методы

        /// <summary>
        /// Возвращает свойства флагов в соответствии с культурой установленной в профиле кассира.
        /// </summary>
        /// <returns>список свойств флагов.</returns>
        public CheckProperty[] GetCheckProperties()
        {
            return CheckProperty.GetList();
        }

        /// <summary>
        /// Сохраняет изменения и закрывает форму.
        /// </summary>
        /// <param name="cardCode">Номер карты</param>
        /// <param name="cardName">Имя владельца</param>
        /// <param name="pinCode">PIN код</param>
        /// <param name="isPayment">Флаг попадания клиента в отчет</param>
        /// <param name="isLocked">Флаг блокировки</param>
        public void Save(string cardCode, string cardName, string pinCode, bool isPayment, bool isLocked)
        {
            // The question names the client and differs for a new and an existing card. The user
            // is asked before the card code is checked, so a blank code is reported only after
            // confirming.
            string question = string.Empty;
            if (currentCard.IsNew)
            {
                question = string.Format(CultureStrings.IsCardCreate, this.currentClient.ClientName);
            }
            else
            {
                question = string.Format(CultureStrings.IsCardUpdate, this.currentClient.ClientName);
            }

            //Предупреждение
            bool isOk = MessageService.ShowQuestion(question, CultureStrings.QuestionCaption);
            // Declining leaves the form open and saves nothing.
            if (!isOk)
            {
                return;
            }

            // Whitespace-only codes count as missing; for example "  " trims to empty and triggers
            // the warning. Name and PIN are not checked.
            if (cardCode == null || cardCode.Trim() == string.Empty)
            {
                MessageService.ShowWarning(CultureStrings.CardCodeNotSpecified, CultureStrings.WarningCaption);
                return;
            }

            // Values are copied to the clone only after both checks pass, so a rejected Save
            // leaves the clone as it was.
            clonedCard.CardCode = cardCode;
            clonedCard.CardName = cardName;
            clonedCard.PinCode = pinCode;
            clonedCard.IsPayment = isPayment;
            clonedCard.Locked = isLocked;

            // The same event info goes to both the success and the failure event; the failure path
            // adds the exception message to it.
            Hashtable eventInfo = new Hashtable();
            eventInfo.Add(CashDeskEventInfo.Client, currentClient);
            eventInfo.Add(CashDeskEventInfo.Card, clonedCard);

            try
            {
                // A request is written only when the clone and the original compare unequal under
                // DCard's != operator; otherwise the form just closes with Ok.
                if (clonedCard != currentCard)
                {
                    // Profile switch: true queues the request locally through LocalSave, false
                    // sends it with BackSave.
                    if (Profile.Parameters[CashPvg.SaveLocalCardRequest])
                    {
                        LocalSave(clonedCard);
                    }
                    else
                    {
                        BackSave(clonedCard);
                    }

                    EventCenter.SendEvent(CashDeskEvents.SaveClientCardSuccessfully, eventInfo);
                    // IsNew is cleared on the clone only after the request is saved and the
                    // success event sent. CurrentCard then reports a saved card, while a failed
                    // save leaves IsNew as it was.
                    clonedCard.IsNew = false;
                }

                this.FormResult = FormResult.Ok;
                // Uses base.Hide because this class's Hide override always throws.
                base.Hide();
            }
            catch (System.Exception ex)
            {
                // On failure the form stays open: the message is added to the event info, the
                // failure event is sent, and the exception is rethrown to the caller.
                eventInfo.Add(CashDeskEventInfo.Message, ex.Message);
                EventCenter.SendEvent(CashDeskEvents.SaveClientCardFailed, eventInfo);
                throw;
            }
        }

        /// <summary>
        /// Закрывает форму.
        /// </summary>
        public void Cancel()
        {
            //закрывает форму
            this.FormResult = FormResult.Cancel;
            base.Hide();
        }

        /// <summary>
        /// Закрывает форму.
        /// </summary>
        /// <remarks>Этот метод не используется.</remarks>
        public override void Hide()
        {
            // Closing goes through Save and Cancel, which call base.Hide directly; this override
            // always throws.
            throw new System.Exception("The method is not implemented.");
        }

        #endregion

        #region Private - методы

        #region Сохранение новой карты клиента на сервере

        /// <summary>
        /// Сохраняет новую карту клиента на сервер.
        /// </summary>
        /// <param name="card">карта.</param>
        private void BackSave(DCard card)
        {
            // The request is created for the cashier's area and cash desk taken from the profile.
            IBackRequestGateway backRequestGateway = this.Session.GetGateway<IBackRequestGateway>();
            BackRequest backRequest = backRequestGateway.CreateNew(this.Profile.SareaId, this.Profile.CashDeskId);

            // A new card is identified by its owner's ClientID and an existing one by its CardID;
            // the remaining items are the same in both cases. Example: a new card for client 42
            // gets type 11 and items (2, 42), (4, code), (3, name), (6, PIN), (7, locked), (5,
            // payment).
            if (card.IsNew)
            {
                backRequest.RequestType = NewCardRequestType;
                backRequest.AddRequestItem(new RequestItem(ClientIdItemType, card.ClientID));
            }
            else
            {
                backRequest.RequestType = UpdateCardRequestType;
                backRequest.AddRequestItem(new RequestItem(CardIdItemType, card.CardID));
            }
            backRequest.AddRequestItem(new RequestItem(CardCodeItemType, card.CardCode));
            backRequest.AddRequestItem(new RequestItem(CardNameItemType, card.CardName));
            backRequest.AddRequestItem(new RequestItem(CardPinCodeItemType, card.PinCode));
            // Boolean flags are converted with DataMapperHelper.BoolToDbData before being stored
            // as item values.
            backRequest.AddRequestItem(new RequestItem(CardLockedItemType,
                DataMapperHelper.BoolToDbData(card.Locked)));
            backRequest.AddRequestItem(new RequestItem(CardIsPaymentItemType,
                DataMapperHelper.BoolToDbData(card.IsPayment)));

            // Nothing is persisted before this call; an exception here propagates to Save's catch
            // block.
            backRequestGateway.Save(backRequest);
        }

        #endregion

        #region Сохранение файла для последующей передачи на сервер

        /// <summary>
        /// Сохранение карты на клиенте в локальной таблице приложения.
        /// </summary>
        /// <param name="card">Карта.</param>
        private void LocalSave(DCard card)
        {
            ILocalRequestGateway localRequestGateway = this.Session.GetGateway<ILocalRequestGateway>();
            LocalRequest localRequest = localRequestGateway.CreateNew(this.Profile.SareaId, this.Profile.CashDeskId);
            // Unlike BackSave, the local request records which system it is destined for.
            localRequest.TargetSystem = BackofficeTargetSystem;

            if (card.IsNew)
            {
                localRequest.RequestType = NewCardRequestType;
                localRequest.AddRequestItem(new RequestItem(ClientIdItemType, card.ClientID));
            }
            else
            {
                localRequest.RequestType = UpdateCardRequestType;
                localRequest.AddRequestItem(new RequestItem(CardIdItemType, card.CardID));
            }

            localRequest.AddRequestItem(new RequestItem(CardCodeItemType, card.CardCode));
            localRequest.AddRequestItem(new RequestItem(CardNameItemType, card.CardName));
            localRequest.AddRequestItem(new RequestItem(CardPinCodeItemType, card.PinCode));
            localRequest.AddRequestItem(new RequestItem(CardLockedItemType,
                DataMapperHelper.BoolToDbData(card.Locked)));
            localRequest.AddRequestItem(new RequestItem(CardIsPaymentItemType,
                DataMapperHelper.BoolToDbData(card.IsPayment)));

            // Persists the queued request. Its item layout matches BackSave, so both paths
            // describe the card the same way.
            localRequestGateway.Save(localRequest);
        }

        #endregion

        #endregion
    }
}
