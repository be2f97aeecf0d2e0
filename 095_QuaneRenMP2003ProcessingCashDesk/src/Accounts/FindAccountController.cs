/*
 * Lets the cashier pick one of a client's accounts. Show(client) stores the client and clears any
 * earlier selection, LoadClientAccounts fetches that client's accounts from the server, and
 * SetSelectedAccount records the choice and hides the form, after which the owner reads
 * SelectedAccount. The remote service is built on first use and cached.
 */
using System;

using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.ProcessingCenter.Service;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Accounts
{
    public class FindAccountController : GuiController<IFindAccountPresenter>
    {
        #region Fields

        /// <summary>
        /// Null after Show until SetSelectedAccount runs; it stays null if the form is hidden
        /// without a choice.
        /// </summary>
        private Account selectedAccount;
        private QuaneRen.MP2003.Entities.Client client;
        #endregion

        #region Constructors

        public FindAccountController(ISession session) : base(session) { }
        #endregion

        #region public properties
        public Account SelectedAccount
        {
            get
            {
                return selectedAccount;
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Установить sendectedAccount и вызвать Hide
        /// </summary>
        public void SetSelectedAccount(Account account)
        {
            // The selection is stored before Hide, so ControllerHide handlers can already read it.
            selectedAccount = account;
            Hide();
        }

        /// <summary>
        /// Отображает форму FindAccountController и контроллер и получает выборку Accounts с сервера
        /// </summary>
        public void Show(QuaneRen.MP2003.Entities.Client client)
        {
            this.client = client;
            // Clearing the old selection keeps an earlier pick from being reported when this
            // search closes without a choice.
            this.selectedAccount = null;

            base.Show();
        }
        #endregion

        #region GuiController members
        public override void Show()
        {
            throw new Exception("The method is not implemented.");
        }

        /// <summary>
        /// Загружает с сервера счета клиента
        /// </summary>
        /// <returns>аккаунты</returns>
        public Account[] LoadClientAccounts()
        {
            Account[] accounts = null;
            try
            {
                // Uses the client stored by Show, so Show must run first.
                this.Presenter.ShowWait(CultureStrings.ProcessingServerWait, () => accounts = AccountService.LoadAccounts(client.ClientID, false));
            }
            catch (Exception err)
            {
                // Errors are shown and logged, and null is returned in place of the list.
                if (err.InnerException == null)
                {
                    MessageService.ShowAndLogException(err);
                }
                else
                {
                    MessageService.ShowAndLogException(err.InnerException);
                }
            }

            return accounts;
        }
        #endregion

        #region Remote service

        private IAccountService accountService;

        private IAccountService AccountService
        {
            get
            {
                if (accountService == null)
                {
                    // When the ReqTimeOutSecs parameter has no value, the timeout falls back to 5.
                    int timeout = Profile.Parameters.GetIntParameter(CashPvg.ReqTimeOutSecs) ?? 5;
                    accountService = AccountFactory.CreateRemoteService(Profile.Parameters[CashSPvg.ProcServerUrl], timeout);
                }

                return accountService;
            }
        }
        #endregion
    }
}
