/*
 * Edits one client card. InitView fills the fields from the controller's CurrentCard, Save passes
 * the edited texts and the two yes/no values to Controller.Save, and Back cancels. The window text
 * shows the card code, or the new-card caption when the card is marked IsNew.
 */
using System.Windows.Forms;

using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Clients
{
    /// <summary>
    /// Карта клиента: номер, имя владельца, PIN, попадание в отчёт, блокировка; «Сохранить» - CardFormController.Save.
    /// </summary>
    public class CardFormView : ClientEditView<CardFormController, ICardFormPresenter>
    {
        private TextBox codeBox;
        private TextBox nameBox;
        private TextBox pinBox;
        private ComboBox paymentBox;
        private ComboBox lockedBox;

        public CardFormView()
        {
            AddButton(CultureStrings.Save, delegate
            {
                // Values are read at click time. CheckValue gives false when a yes/no box has
                // nothing selected.
                Run(delegate { Controller.Save(codeBox.Text, nameBox.Text, pinBox.Text, CheckValue(paymentBox), CheckValue(lockedBox)); });
            });
        }

        protected override void InitView()
        {
            base.InitView();
            // Ошибка чтения показывается, окно остаётся.
            Run(delegate
            {
                DCard card = Controller.CurrentCard;
                codeBox = AddText(CultureStrings.CardCode, "codeBox", card.CardCode);
                nameBox = AddText(CultureStrings.CardName, "nameBox", card.CardName);
                pinBox = AddText(CultureStrings.PinCode, "pinBox", card.PinCode);
                // Each yes/no box preselects the property whose value matches the card's flag.
                paymentBox = AddCheck(CultureStrings.CardIsPayment, "paymentBox", Controller.GetCheckProperties(), card.IsPayment);
                lockedBox = AddCheck(CultureStrings.Locked, "lockedBox", Controller.GetCheckProperties(), card.Locked);
            });
        }

        protected override void Back()
        {
            Controller.Cancel();
        }

        protected override void RefreshView()
        {
            textLabel.Text = Controller.CurrentCard.IsNew ? CultureStrings.NewCard : Controller.CurrentCard.CardCode;
        }
    }
}
