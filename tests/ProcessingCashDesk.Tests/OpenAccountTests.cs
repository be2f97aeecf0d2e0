using System;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Accounts;
using Xunit;

namespace ProcessingCashDesk.Tests
{
	/// <summary>
	/// Job 6 through 095's OpenAccountController as the account window drives it: a new account needs a currency and
	/// an account type before anything goes to the processing center.
	/// </summary>
	[Collection("till")]
	public class OpenAccountTests
	{
		static OpenAccountController ShowNewAccount()
		{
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
			Assert.Equal(new[] { "Не указана валюта" }, CashierAnswers.Current.Warnings.ToArray());

			CashierAnswers.Current.Reset(false);
			controller.Save(new AccountParams());
			Assert.Single(CashierAnswers.Current.Questions);
			Assert.Empty(CashierAnswers.Current.Warnings);
			Assert.Empty(OpenAccountWindow.Last.WaitTexts);
		}
	}
}
