/*
 * Lists a client's cards and hands the chosen one back to FindCardController. The list is rebuilt
 * from LoadClientCards on every InitView. The Choose button and a double-click both go through
 * Choose.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Clients
{
    /// <summary>
    /// Карты клиента: «Выбрать» отдаёт карту контроллеру.
    /// </summary>
    public class FindCardView : DialogBoxBaseForm<FindCardController, IFindCardPresenter>
    {
        private ListBox cards;

        public FindCardView()
            : base()
        {
            AddButton(CultureStrings.Choose, delegate { Choose(); });
            // The caption label is hidden so the card list, docked as Fill, covers the dialog.
            textLabel.Visible = false;
            cards = new ListBox();
            cards.Name = "cards";
            cards.Dock = DockStyle.Fill;
            cards.Font = new Font("Arial", 12F);
            cards.DisplayMember = "CardCode";
            cards.DoubleClick += delegate { Choose(); };
            Controls.Add(cards);
            cards.BringToFront();
        }

        protected override void InitView()
        {
            base.InitView();
            cards.Items.Clear();
            foreach (DCard card in Controller.LoadClientCards())
            {
                cards.Items.Add(card);
            }
            // Preselecting the first card lets Choose work at once without a click. An empty list
            // leaves nothing selected.
            if (cards.Items.Count > 0)
            {
                cards.SelectedIndex = 0;
            }
        }

        private void Choose()
        {
            DCard card = cards.SelectedItem as DCard;
            // With nothing selected, Choose does nothing and the dialog stays as it is.
            if (card != null)
            {
                Controller.SetSelectedCard(card);
            }
        }
    }
}
