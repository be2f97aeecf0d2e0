/*
 * Shows which client is selected and offers four buttons, each handing straight over to
 * ClientController. InitView displays the controller's current client, and later changes arrive
 * through ShowClient from the presenter.
 */
using System;
using System.Windows.Forms;

using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Clients
{
    /// <summary>
    /// Раздел «Клиенты»: выбранный клиент, его поиск, данные, карты и анкеты.
    /// </summary>
    public class ClientView : DialogBoxBaseForm<ClientController, IClientPresenter>
    {
        public ClientView()
            : base()
        {
            AddButton(CultureStrings.ClientForms, delegate { Controller.ShowForms(); });
            AddButton(CultureStrings.ClientCards, delegate { Controller.ShowCards(); });
            AddButton(CultureStrings.EditClient, delegate { Controller.EditClient(); });
            AddButton(CultureStrings.FindClient, delegate { Controller.FindClient(); });
        }

        protected override void InitView()
        {
            base.InitView();
            ShowClient(Controller.CurrentClient);
        }

        public void ShowClient(QuaneRen.MP2003.Entities.Client client)
        {
            // The label is set through DoOperationTheViewThread on both paths, from InitView and
            // from the presenter. A null client shows the not-selected text instead of a name.
            DoOperationTheViewThread(new MethodInvoker(delegate
            {
                textLabel.Text = (client == null) ? CultureStrings.ClientNotSelected : client.ClientName;
            }));
        }
    }
}
