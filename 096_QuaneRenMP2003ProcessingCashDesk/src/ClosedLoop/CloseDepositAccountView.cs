/*
 * A dialog that shows what the client is owed and owes, the change and the pawning state. It has
 * buttons that close the accounts or mark the pawning, and it refreshes the pawning button from
 * the controller.
 */
using System;

using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIControlls;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ClosedLoop
{
    /// <summary>
    /// Закрытие депозита: что клиенту положено, что он должен и сдача; залог отмечается невозвращённым
    /// кнопкой «Залог», «Закрыть счёт» закрывает счета и печатает документы, «Назад» - отказ.
    /// </summary>
    public class CloseDepositAccountView : ClosedLoopDialogView<CloseDepositAccountController, ICloseDepositAccountPresenter>
    {
        /// <summary>
        /// The pawning button is kept in a field so RefreshView can enable or disable it.
        /// </summary>
        private readonly FlatButton btnPawning;

        public CloseDepositAccountView()
        {
            AddButton(CultureStrings.ClosedLoopCloseAccount, delegate { Run(delegate { Controller.CloseAccounts(); }); });
            btnPawning = AddButton(CultureStrings.ClosedLoopPawning, delegate { Run(delegate { Controller.SetPawningReturned(); }); });
        }

        protected override void Back()
        {
            Controller.Cancel();
        }

        protected override void RefreshView()
        {
            // The arguments are, in order: debit, a line break, credit, change sum, and Yes or No
            // for the pawning state.
            textLabel.Text = string.Format(CultureStrings.ClosedLoopCloseDeposit, Controller.ClientDebit, Environment.NewLine,
                Controller.ClientCredit, Controller.ChangeSum,
                Controller.PawningReturned ? CultureStrings.Yes : CultureStrings.No);
            // The pawning button is enabled only when the controller reports that a pawning
            // exists, and this is checked again on every refresh.
            btnPawning.Enabled = Controller.IsPawningExist;
        }
    }
}
