/*
 * Drives OpenAccountController's Save the way the account window would. The first class uses a
 * null session and a new account for a fixed client. It shows that Save asks the cashier first,
 * then checks currency before account type, and stops at the first missing value without opening a
 * wait window. The second class opens a real till and a credit account in the processing center.
 * It checks the entered limit against the account type's limit, then reads the account back from
 * the center and through FindAccountController.
 */
using System;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Accounts;
using Xunit;

namespace ProcessingCashDesk.Tests
{
	/// <summary>
	/// Through 095's OpenAccountController as the account window drives it: a new account needs a currency and
	/// an account type before anything goes to the processing center.
	/// </summary>
	[Collection("till")]
	public class OpenAccountTests
	{
		static OpenAccountController ShowNewAccount()
		{
			// No session is given, so these tests reach only the checks that run before the
			// processing center is contacted.
			Client client = new Client(9, 1, null, "Иванов", null, false, 0, "", "", null);
			OpenAccountController controller = new OpenAccountController(null);
			controller.Show(new Account(Guid.Empty, 0, client.ClientID, 0, true, null), client);
			return controller;
		}

		[Fact]
		public void ANewAccountWithoutAnAccountTypeWarnsAndSendsNothing()
		{
			CashierAnswers.Current.Reset(true);
			OpenAccountController controller = ShowNewAccount();
			AccountParams entered = new AccountParams();
			entered.CurrencyID = 1;
			entered.SumValue = new Money(100m);

			controller.Save(entered);

			// The confirmation question comes first, and the fields are checked only after a yes.
			Assert.Equal(new[] { "Открыть счёт клиенту Иванов?" }, CashierAnswers.Current.Questions.ToArray());
			Assert.Equal(new[] { "Не указан тип счёта" }, CashierAnswers.Current.Warnings.ToArray());
			// Nothing went to the processing center (it is reached only under the wait window) and the window stays.
			Assert.Empty(OpenAccountWindow.Last.WaitTexts);
			Assert.True(OpenAccountWindow.Last.Shown);
			Assert.Equal(FormResult.Unknown, controller.FormResult);
			Assert.Null(controller.CurrentAccount.AccountType);
		}

		[Fact]
		public void TheCurrencyIsCheckedFirstAndARefusalChecksNothing()
		{
			CashierAnswers.Current.Reset(true);
			OpenAccountController controller = ShowNewAccount();
			controller.Save(new AccountParams());
			// With neither currency nor type set, only the currency warning appears, because the
			// checks stop at the first failure.
			Assert.Equal(new[] { "Не указана валюта" }, CashierAnswers.Current.Warnings.ToArray());

			// Answering no to the question ends Save before any check, so no warning is shown.
			CashierAnswers.Current.Reset(false);
			controller.Save(new AccountParams());
			Assert.Single(CashierAnswers.Current.Questions);
			Assert.Empty(CashierAnswers.Current.Warnings);
			Assert.Empty(OpenAccountWindow.Last.WaitTexts);
		}
	}
}

namespace ProcessingCashDesk.Tests
{
	/// <summary>
	/// A credit account through 095's OpenAccountController, the whole way to the processing center.
	/// </summary>
	[Collection("center")]
	public class OpenCreditAccountTests
	{
		readonly ProcessingCenter center;

		public OpenCreditAccountTests(ProcessingCenter center)
		{
			this.center = center;
		}

		[Fact]
		public void ACreditAccountOpensInTheCenterWithItsLimit()
		{
			OpenDepositTests till = new OpenDepositTests(center);
			QuaneRen.MP2003.ProcessingCashDesk.SessionManagement.PCashSession session = till.OpenTill("credit");
			try
			{
				CashierAnswers.Current.Reset(true);
				Client client = new Client(100, 1, null, "Ivanov", null, false, 0, "", "", null);
				OpenAccountController controller = new OpenAccountController(session);
				controller.Show(new Account(Guid.Empty, 0, client.ClientID, 0, false, null), client);
				// The till offers account types 10 to 13, in that order.
				Assert.Equal(new[] { 10, 11, 12, 13 }, Array.ConvertAll(controller.AccountTypes, delegate(AccountType t) { return t.AccountTypeID; }));
				// Type 13 takes a limit and no sum. The limit shown is 1000 whatever sum is
				// passed, here 50.
				ViewParams view = controller.GetViewParams(13, new Money(50m));
				Assert.True(view.LimitValueEnabled);
				Assert.False(view.SumValueEnabled);
				Assert.Equal(new Money(1000m), view.LimitValue);

				AccountParams entered = new AccountParams();
				entered.CurrencyID = 1;
				entered.AccountTypeID = 13;
				// A zero limit is refused with a warning and nothing is saved, so the same params
				// can be corrected and saved again.
				entered.LimitValue = new Money(0);
				controller.Save(entered);
				Assert.Equal(new[] { "Кредитный лимит равен нулю" }, CashierAnswers.Current.Warnings.ToArray());

				entered.LimitValue = view.LimitValue;
				entered.Comment = "кредит 1000";
				controller.Save(entered);

				Assert.Equal(FormResult.Ok, controller.FormResult);
				Assert.False(controller.CurrentAccount.IsNew);
				QuaneRen.MP2003.ProcessingCenter.Service.IAccountService accounts =
					QuaneRen.MP2003.ProcessingCenter.Service.AccountFactory.CreateRemoteService(center.Address, 30);
				// The account is read back from the center directly, independent of the
				// controller's own state.
				Account opened = Array.Find(accounts.LoadAccounts(100, false), delegate(Account a) { return a.AccountTypeID == 13; });
				Assert.NotNull(opened);
				Assert.Equal(new Money(1000m), opened.MaxCredit);
				Assert.Equal("кредит 1000", opened.Comment);

				// The client's accounts as the account list shows them.
				FindAccountController find = new FindAccountController(session);
				find.Show(client);
				Account[] listed = find.LoadClientAccounts();
				Assert.Contains(listed, delegate(Account a) { return a.AccountID == opened.AccountID && a.Comment == "кредит 1000"; });
				// Selecting an account from the loaded list makes that same instance the
				// selection.
				find.SetSelectedAccount(listed[0]);
				Assert.Same(listed[0], find.SelectedAccount);
			}
			finally
			{
				// Closing the session in finally lets the next test in the collection open its own
				// till.
				QuaneRen.MP2003.ProcessingCashDesk.SessionManagement.SessionManager.Instance.CloseSession();
			}
		}
	}
}
