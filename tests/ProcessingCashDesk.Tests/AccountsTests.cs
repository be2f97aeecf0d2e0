using System;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Accounts;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client;
using QuaneRen.MP2003.ProcessingCashDesk.SessionManagement;
using Xunit;

namespace ProcessingCashDesk.Tests
{
	/// <summary>
	/// Through 095's AccountsController and FindClientController: a client chosen in the accounts window gets his
	/// account from the processing center, and a client is found by his account's comment.
	/// </summary>
	[Collection("center")]
	public class AccountsTests
	{
		readonly ProcessingCenter center;

		public AccountsTests(ProcessingCenter center)
		{
			this.center = center;
		}

		[Fact]
		public void AClientsAccountIsShownAndTheClientIsFoundByTheAccountsComment()
		{
			// A client of a local group: his accounts are this center's own, which the till's search by comment looks in.
			ProcessingCenter.Execute(
				"INSERT INTO CLNTGRP (CLNTGRPID, CLNTGRPNAME, CLNTGRPTYPE) VALUES (40, 'Local', 4) ON CONFLICT DO NOTHING;" +
				"INSERT INTO CLNT (CLNTID, CLNTGRPID, CLNTNAME, ISLOCKED) VALUES (103, 40, 'Kuznetsov', 0) ON CONFLICT DO NOTHING;");
			OpenDepositTests till = new OpenDepositTests(center);
			PCashSession session = till.OpenTill("3_accounts",
				"INSERT INTO CLNT (CLNTID, CLNTGRPID, CLNTNAME, ISLOCKED) VALUES (103, 40, 'Kuznetsov', 0)",
				"INSERT INTO CLNT (CLNTID, CLNTGRPID, CLNTNAME, ISLOCKED) VALUES (102, 1, 'Sidorov', 0)",
				"INSERT INTO DCARD (DCARDID, DCARDCODE, DCARDNAME, CLNTID, LOCKED, ISPAYMENT) VALUES ('c1', '7001', '7001', 103, 0, 0)",
				"INSERT INTO DCARD (DCARDID, DCARDCODE, DCARDNAME, CLNTID, LOCKED, ISPAYMENT) VALUES ('c2', '7002', '7002', 102, 1, 0)");
			IApplicationController before = ControllerEnvironment.ApplicationController;
			ControllerEnvironment.ApplicationController = new TillApplication();
			try
			{
				CashierAnswers.Current.Reset(true);
				string comment = "pcd3 " + Guid.NewGuid().ToString("N").Substring(0, 8);
				Client client = session.GetGateway<QuaneRen.MP2003.Gateways.IClientGateway>().LoadByID(103);
				Assert.Equal("Kuznetsov", client.ClientName);

				OpenAccountController open = new OpenAccountController(session);
				open.Show(new Account(Guid.Empty, 0, client.ClientID, 0, true, null), client);
				AccountParams entered = new AccountParams();
				entered.CurrencyID = 1;
				entered.AccountTypeID = 13;
				entered.LimitValue = new Money(1000m);
				entered.Comment = comment;
				open.Save(entered);
				Assert.Equal(FormResult.Ok, open.FormResult);

				// The accounts window: the client's card brings him and his account from the center; a locked card
				// leaves no client.
				AccountsController accounts = new AccountsController(session);
				Assert.True(accounts.SearchCard("7001"));
				Assert.Empty(CashierAnswers.Current.Errors);
				Assert.Equal("Kuznetsov", accounts.CurrentClient.ClientName);
				Assert.NotNull(accounts.CurrentAccount);
				Assert.Equal(103, accounts.CurrentAccount.ClientID);
				// Closing an account that the center doesn't know shows the error and drops the client.
				accounts.CloseAccount(new Account(Guid.NewGuid(), 0, 103, 0, true, null));
				Assert.Single(CashierAnswers.Current.Errors);
				Assert.Null(accounts.CurrentClient);
				CashierAnswers.Current.Reset(true);
				Assert.True(accounts.SearchCard("7001"));
				Assert.False(accounts.SearchCard("7002"));
				Assert.Null(accounts.CurrentClient);
				Assert.Null(accounts.CurrentAccount);
				Assert.Single(CashierAnswers.Current.Warnings);
				CashierAnswers.Current.Reset(true);
				FindAccountController find = new FindAccountController(session);
				find.Show(client);
				Assert.Contains(find.LoadClientAccounts(), delegate(Account a) { return a.Comment == comment; });

				// Found by the comment: the center names the client, the till's own client table gives him.
				FindClientController findClient = new FindClientController(session);
				Client[] found = findClient.FindClientByComment(comment);
				Assert.Empty(CashierAnswers.Current.Errors);
				Assert.Equal(new[] { 103 }, Array.ConvertAll(found, delegate(Client c) { return c.ClientID; }));
				Assert.Empty(findClient.FindClientByComment("pcd3 no such comment"));

				// An empty search text warns and asks nothing of the center.
				Assert.Empty(findClient.FindClientByComment(""));
				Assert.Single(CashierAnswers.Current.Warnings);
			}
			finally
			{
				ControllerEnvironment.ApplicationController = before;
				SessionManager.Instance.CloseSession();
			}
		}
	}

	class TillApplication : IApplicationController
	{
		readonly SharedDataService shared = new SharedDataService();
		public void Login() { }
		public void Exit(bool confirm) { }
		public void Restart(bool confirm) { }
		public void Block() { }
		public SharedDataService SharedData { get { return shared; } }
		public QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.IDiscount DiscountLib { get { return null; } }
	}

	public class AccountsWindow : HeadlessPresenter, IAccountsPresenter
	{
		public AccountsWindow(object mainForm, AccountsController controller)
		{
		}
	}

	public class FindClientWindow : HeadlessPresenter, IFindClientPresenter
	{
		public FindClientWindow(object mainForm, FindClientController controller)
		{
		}
	}
}
