/*
 * Drives the till's refund search against a live data server fixture. It writes one receipt with
 * two goods lines into the server's SALES table. It then opens a till whose local profile points
 * at the server and enables barcode and number search, and searches three times. Static window
 * hooks stand in for the cashier: they pick the first offered caption, check the offered lines and
 * count each search that reaches the refund body. Global state changed for the test is put back in
 * the finally block.
 */
using System;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CommonUnits.ControllerManagement;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.RefundManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;
using QuaneRen.MP2003.ProcessingCashDesk.OnlineServices;
using QuaneRen.MP2003.ProcessingCashDesk.SessionManagement;
using Xunit;
using CashProfile = QuaneRen.MP2003.CashDesk.Globals.CashProfile;

namespace ProcessingCashDesk.Tests
{
	/// <summary>
	/// The refund of another till's receipt that reached the data server (230's RefundService at the local profile's
	/// DATASERVERPATH): found by its barcode and by cash desk and system number, its lines offered; an unknown number is
	/// «not found».
	/// </summary>
	[Collection("center")]
	public class DataServerRefundTests : IClassFixture<DataServerProcess>
	{
		readonly ProcessingCenter center;
		readonly DataServerProcess dataServer;

		/// <summary>
		/// xUnit supplies center from the "center" collection and creates one DataServerProcess for
		/// the whole class, so both tests of a class share one server.
		/// </summary>
		public DataServerRefundTests(ProcessingCenter center, DataServerProcess dataServer)
		{
			this.center = center;
			this.dataServer = dataServer;
		}

		[Fact]
		public void ATillReceiptOnTheDataServerIsFoundByBarcodeAndByNumberWithItsLines()
		{
			// till 9's receipt 5 of two articles, as its sync sends it (181's rows, money in kopecks)
			string tail = ", '20260105101500', '901', 5)";
			// SALESTAG 0 rows are the goods (1 × 25000 and 2 × 4000 = 8000), the tag 1 row is the
			// payment and the tag 2 row the total, 33000 = 25000 + 8000.
			dataServer.Execute(
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, TAXGRPID) VALUES (4401, 4401, 'Чайник', 1), (4402, 4402, 'Чашки', 1);" +
				"INSERT INTO SALES (SAREAID, SYSTEMID, SESSID, SALESNUM, SALESTAG, SALESPOS, SALESCODE, PACKID, SALESCOUNT, SALESPRICE, " +
				"SALESSUM, SALESDISC, SALESCANC, SALESREFUND, CASHIERID, SALESBARC, PACKCOUNT, SALESTYPE, SALESTIME, FRECNUM, SRECNUM) VALUES " +
				"(2, 9, 1, 1, 0, 1, 4401, 4401, 1, 25000, 25000, 0, 0, 0, 1, '4810000000011', 1, 1" + tail + "," +
				"(2, 9, 1, 1, 0, 2, 4402, 4402, 2, 4000, 8000, 0, 0, 0, 1, '4810000000028', 1, 1" + tail + "," +
				"(2, 9, 1, 1, 1, 1, 0, 0, 0, 0, 33000, 0, 0, 0, 1, '', 1, 1" + tail + "," +
				"(2, 9, 1, 1, 2, 0, 0, 0, 0, 0, 33000, 0, 0, 0, 1, '', 1, 0" + tail);
			OpenDepositTests till = new OpenDepositTests(center);
			// OpenTill runs these statements on the till's own database: the timeout, three search
			// switches, DATASERVERPATH set to the fixture's address, and cashier 1 that the
			// Cashier object below loads.
			PCashSession session = till.OpenTill("refund_server",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, " + (int)CashPvg.OnlineCheckTimeout + ", 20)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, " + (int)CashPvg.RefundSearchByBarcodeActive + ", 1)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, " + (int)CashPvg.RefundSearchBySnumberActive + ", 1)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, " + (int)CashPvg.RefundSearchBySareaNumberActive + ", 1)",
				"UPDATE LOCALPROFILE SET DATASERVERPATH = '" + dataServer.Address + "' WHERE PROFILEID = 2",
				"INSERT INTO CASHIERGRP (CASHIERGRPID, CASHIERGRPNAME, CASHIERGRPDISABLED) VALUES (1, 'Кассиры', 0)",
				"INSERT INTO CASHIER (CASHIERID, CASHIERGRPID, CASHIERNAME, CASHIERKEY, CASHIERDISABLED, CASHIERSAREACONTROL) VALUES (1, 1, 'Петрова', '111', 0, 0)");
			// the till core's database and profile, as in ReceiptRefundTests
			DataBaseGateway.DataHolder holder = DataBaseGateway.DataHolder.GetUniqueInstance();
			holder.Connect(till.Till.ConParam());
			CashProfile.GetUniqueInstance().LoadSettings(holder.LocalDB);
			CashProfile.GetUniqueInstance().Cashier = new Cashier(holder, 1, 2);
			// ApplicationController is global, so the previous one is kept and restored in
			// finally.
			IApplicationController before = ControllerEnvironment.ApplicationController;
			ControllerEnvironment.ApplicationController = new TillApplication();
			try
			{
				OnlineServiceManager.GetUniqueInstance().Init(PCashProfile.UniqueInstance);
				// Clears gathered infos, errors and warnings so the assertions see only this
				// test's messages.
				CashierAnswers.Current.Reset(true);
				int offered = 0;
				// each goods row is a caption (first commit): the cashier takes the first, whose line is offered
				ChooseRefundWindow.Cashier = delegate(ChooseRefundController choose)
				{
					Assert.Equal(2, choose.Captions.Length);
					choose.Choose(choose.Captions[0]);
				};
				RefundBodyWindow.Cashier = delegate(RefundBodyController body)
				{
					// Only the first article is expected, so choosing a caption offers that one
					// goods line rather than the whole receipt.
					Receipt.OfflineReceiptItem[] items = body.RefundReceipt.RefundReceiptItems;
					Assert.Equal(new string[] { "Чайник" }, Array.ConvertAll(items, delegate(Receipt.OfflineReceiptItem i) { return i.ArticleName; }));
					offered++;
					body.Exit();
				};

				FindRefundReceiptController byBarcode = new FindRefundReceiptController(session);
				// Built from the same numbers as the inserted receipt rows, so it names receipt 5
				// of till 9.
				byBarcode.Barcode = CashDeskHelper.CreateReceiptBarcode(2, 9, 1, 5);
				byBarcode.FindRefundReceipt();
				FindRefundReceiptController byNumber = new FindRefundReceiptController(session);
				byNumber.SAreaNumber = 2;
				byNumber.CashDeskNumber = 9;
				byNumber.SystemNumber = 5;
				byNumber.FindRefundReceipt();
				// Both searches must reach the refund body; on failure the message lists every
				// info, error and warning gathered, which shows where a search stopped.
				Assert.True(offered == 2, string.Join(" | ", CashierAnswers.Current.Infos.ToArray()) + " / " +
					string.Join(" | ", CashierAnswers.Current.Errors.ToArray()) + " / " + string.Join(" | ", CashierAnswers.Current.Warnings.ToArray()));
				// A found receipt leaves no info message, so the one info expected below can only
				// come from the failed search.
				Assert.Empty(CashierAnswers.Current.Infos);

				FindRefundReceiptController unknown = new FindRefundReceiptController(session);
				unknown.SAreaNumber = 2;
				unknown.CashDeskNumber = 9;
				unknown.SystemNumber = 6;
				// System number 6 has no rows: the hooks are never called, the counter stays at 2,
				// and exactly one info, the not-found notice, is recorded.
				unknown.FindRefundReceipt();
				Assert.Equal(2, offered);
				Assert.Single(CashierAnswers.Current.Infos);
			}
			finally
			{
				// The hooks are static and would fire in other tests, so they are cleared even
				// when an assertion fails.
				ChooseRefundWindow.Cashier = null;
				RefundBodyWindow.Cashier = null;
				ControllerEnvironment.ApplicationController = before;
				CashProfile.GetUniqueInstance().Cashier = null;
				SessionManager.Instance.CloseSession();
			}
		}
	}
}
