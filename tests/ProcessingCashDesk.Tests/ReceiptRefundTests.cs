using System;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CommonUnits.ControllerManagement;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ReceiptManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.RefundManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;
using QuaneRen.MP2003.ProcessingCashDesk.OnlineServices;
using QuaneRen.MP2003.ProcessingCashDesk.SessionManagement;
using Xunit;
using CashProfile = QuaneRen.MP2003.CashDesk.Globals.CashProfile;
using DeviceManager = QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement.DeviceManager;
using IFiscalPrinter = QuaneRen.Devices.Printers.IFiscalPrinter;

namespace ProcessingCashDesk.Tests
{
	/// <summary>
	/// Receipts and refunds of the processing till (095 ReceiptManagement, RefundManagement): a receipt of the till core
	/// (181) runs in ReceiptController, pays by card through PaymentController and prints through 097's print documents
	/// on 038; the refund lookup on the data server fails with the till's message when the server does not answer.
	/// </summary>
	[Collection("center")]
	public class ReceiptRefundTests
	{
		readonly ProcessingCenter center;

		public ReceiptRefundTests(ProcessingCenter center)
		{
			this.center = center;
		}

		[Fact]
		public void ASaleReceiptPaidByCardPrintsOnTheEmulatorAndIsWritten()
		{
			OpenDepositTests till = new OpenDepositTests(center);
			PCashSession session = till.OpenTill("receipt",
				"INSERT INTO UNIT (UNITID, UNITNAME) VALUES (1, 'шт')",
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID, TAXGRPID) VALUES (5, 500, 'Чай', 'Чай', 1, 1)",
				"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID, PACKQUANT, QUANTMASK, PACKSHELFLIFE, PACKDTYPE) VALUES (50, 5, 'шт', 1, 1, 1, 0, 0, 0)",
				"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (50, 1, 12000, 0)",
				"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER) VALUES (2, 4, 1, 'BDA1C227-3FE0-4156-8929-00B5AF8CC025', 0, 1)",
				"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (2, 105, 4)",
				"INSERT INTO CASHIERGRP (CASHIERGRPID, CASHIERGRPNAME, CASHIERGRPDISABLED) VALUES (1, 'Кассиры', 0)",
				"INSERT INTO CASHIER (CASHIERID, CASHIERGRPID, CASHIERNAME, CASHIERKEY, CASHIERDISABLED, CASHIERSAREACONTROL) VALUES (1, 1, 'Петрова', '111', 0, 0)");
			// The till core's database and profile, as MainFormController.InitCashDeskComponents connects them; the
			// cashier who logged in is the profile's cashier (ReceiptController reads it there).
			DataBaseGateway.DataHolder holder = DataBaseGateway.DataHolder.GetUniqueInstance();
			holder.Connect(till.Till.ConParam());
			CashProfile.GetUniqueInstance().LoadSettings(holder.LocalDB);
			CashProfile.GetUniqueInstance().Cashier = new Cashier(holder, 1, 2);
			DeviceManager.GetUniqueInstance().Init(PCashProfile.UniqueInstance);
			IApplicationController before = ControllerEnvironment.ApplicationController;
			ControllerEnvironment.ApplicationController = new TillApplication();
			try
			{
				CashierAnswers.Current.Reset(true);
				ReceiptController controller = new ReceiptController(session);
				Receipt receipt = new Receipt(controller, Receipt.ReceiptType.Sale, 0, true, SystemType.CashDesk);
				Assert.True(receipt.AddReceiptItem("500", new CashProfile.Device(), null, false, false), string.Join("; ", CashierAnswers.Current.Errors));
				Assert.Equal(new Money(12000), receipt.ReceiptSum);

				// The card operation runs on the back office's terminal: the cashier confirms it, PaymentController keeps it.
				PaymentData card = new PaymentData(CashDeskPaymentType.Card, receipt.RestSum);
				card.TransactionTypeForBankTerminal = TransactionType.Complete;
				card.ReceiptType = Receipt.ReceiptType.Sale;
				controller.BankTerminalPayment(card);
				Assert.Contains(new Money(12000).ToString(), Assert.Single(CashierAnswers.Current.Questions));
				Guid operation = new Guid(card.CardPaymentParameters.TransactionInfo);
				Assert.NotEqual(Guid.Empty, operation);

				receipt.CurrentPaymentType = CashDeskPaymentType.Card;
				Assert.True(receipt.Payment(card.Summa, null, card.CardPaymentParameters, null), string.Join("; ", CashierAnswers.Current.Errors));
				Assert.True(receipt.IsClosed);
				Assert.Empty(CashierAnswers.Current.Errors);

				// 038 keeps the fiscal sale under the receipt's number; the register's number came back to the receipt.
				IFiscalPrinter printer = DeviceManager.GetUniqueInstance().PrintManager.PrimaryPrinter;
				string printedNumber;
				printer.FindReceipt(QuaneRen.Devices.Printers.ReceiptType.Sale, null, out printedNumber);
				Assert.Equal(receipt.SystemNumber.ToString(), printedNumber);
				Assert.False(string.IsNullOrEmpty(receipt.FiscalNumber));
				Assert.Equal(12000m, Convert.ToDecimal(till.Till.Column("SELECT SALESSUM FROM SALES WHERE SALESTAG = 0 AND SALESCODE = 500 AND SALESNUM = " + receipt.SystemNumber)[0]));
			}
			finally
			{
				ControllerEnvironment.ApplicationController = before;
				CashProfile.GetUniqueInstance().Cashier = null;
				DeviceManager.GetUniqueInstance().CloseDevices();
				SessionManager.Instance.CloseSession();
			}
		}

		/// <summary>
		/// A refund of this till's own sale (the profile searches the till's SALES): the receipt found, all its lines
		/// taken back, left unpaid and resumed from the refunds section, then paid out in cash, the refund prints on 038
		/// and is written with the refund flag; a deposit's top-up after it and the sale after an earlier top-up (270's
		/// receipt counter) take numbers of their own.
		/// </summary>
		[Fact]
		public void ARefundOfTheTillsSaleIsPaidOutInCashAndPrinted()
		{
			OpenDepositTests till = new OpenDepositTests(center);
			PCashSession session = till.OpenTill("refund_local",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, " + (int)CashPvg.RefundSearchByCashDeskNumberActive + ", 1)",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, 480, 900)",
				// an earlier top-up's number 1, taken from the till's receipt counter
				"INSERT INTO CASHREQ (SAREAID, SYSTEMID, REQKEY, REQVALUE) VALUES (2, 3, 1, 1)",
				"INSERT INTO UNIT (UNITID, UNITNAME) VALUES (1, 'шт')",
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID, TAXGRPID) VALUES (5, 500, 'Чай', 'Чай', 1, 1)",
				"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID, PACKQUANT, QUANTMASK, PACKSHELFLIFE, PACKDTYPE) VALUES (50, 5, 'шт', 1, 1, 1, 0, 0, 0)",
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID, TAXGRPID) VALUES (9, 900, 'Пополнение счёта', 'Пополнение', 1, 1)",
				"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID, PACKQUANT, QUANTMASK, PACKSHELFLIFE, PACKDTYPE) VALUES (90, 9, 'шт', 1, 1, 1, 0, 0, 0)",
				"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (50, 1, 12000, 0)",
				"INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME, PORTTYPE, PORTNUMBER) VALUES (2, 4, 1, 'BDA1C227-3FE0-4156-8929-00B5AF8CC025', 0, 1)",
				"INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (2, 105, 4)",
				"INSERT INTO CASHIERGRP (CASHIERGRPID, CASHIERGRPNAME, CASHIERGRPDISABLED) VALUES (1, 'Кассиры', 0)",
				"INSERT INTO CASHIER (CASHIERID, CASHIERGRPID, CASHIERNAME, CASHIERKEY, CASHIERDISABLED, CASHIERSAREACONTROL) VALUES (1, 1, 'Петрова', '111', 0, 0)");
			DataBaseGateway.DataHolder holder = DataBaseGateway.DataHolder.GetUniqueInstance();
			holder.Connect(till.Till.ConParam());
			CashProfile.GetUniqueInstance().LoadSettings(holder.LocalDB);
			CashProfile.GetUniqueInstance().Cashier = new Cashier(holder, 1, 2);
			DeviceManager.GetUniqueInstance().Init(PCashProfile.UniqueInstance);
			IApplicationController before = ControllerEnvironment.ApplicationController;
			ControllerEnvironment.ApplicationController = new TillApplication();
			try
			{
				CashierAnswers.Current.Reset(true);
				// as in a till that has just started: no receipt numbered by this process yet
				typeof(Receipt).GetField("lastSystemNumber", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0);
				Receipt sale = new Receipt(new ReceiptController(session), Receipt.ReceiptType.Sale, 0, true, SystemType.CashDesk);
				Assert.True(sale.AddReceiptItem("500", new CashProfile.Device(), null, false, false));
				Assert.True(sale.Payment(sale.RestSum, null, null, null));

				RefundBodyWindow.Cashier = delegate(RefundBodyController body)
				{
					body.AddItems();
					body.Accept();
				};
				int payouts = 0;
				RefundPaymentWindow.Cashier = delegate(RefundPaymentController payment)
				{
					Assert.Equal(new Money(12000), payment.RefundSum);
					// The first payout is put off: the refund stays unfinished, and the refunds section resumes it.
					if (payouts++ == 0)
						payment.Cancel();
					else
						payment.PayCash();
				};
				new FindRefundReceiptController(session).FindRefundReceipt();
				// as the refunds section (RefundReceiptController.Show) resumes it, with a body controller of its own
				new RefundBodyController(session).RestoreActionDocument(QuaneRen.MP2003.ProcessingCashDesk.Services.ActionDocumentServiceManagement.ActionDocumentService.UniqueInstance.RefundReceiptActionDocument.CurrentDocument);
				Assert.Equal(2, payouts);

				Assert.Empty(CashierAnswers.Current.Errors);
				string printedNumber;
				DeviceManager.GetUniqueInstance().PrintManager.PrimaryPrinter.FindReceipt(QuaneRen.Devices.Printers.ReceiptType.Refund, null, out printedNumber);
				object refundNumber = till.Till.Column("SELECT SALESNUM FROM SALES WHERE SALESREFUND = 1 AND SALESCODE = 500")[0];
				Assert.Equal(refundNumber.ToString(), printedNumber);
				Assert.Equal(12000m, Convert.ToDecimal(till.Till.Column("SELECT SALESSUM FROM SALES WHERE SALESTAG = 0 AND SALESREFUND = 1")[0]));
				// Paid out: nothing is left in the refund's slot to be offered after a restart.
				Assert.Null(QuaneRen.MP2003.ProcessingCashDesk.Services.ActionDocumentServiceManagement.ActionDocumentService.UniqueInstance.RefundReceiptActionDocument.CurrentDocument);

				new QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop.CommonOpenLoopController(session).PrintChargeAccountDocument(new Money(500m),
					new QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.PaymentInfo(QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.PaymentType.Cash, new Money(500m)), true);
				object topUpNumber = till.Till.Column("SELECT SALESNUM FROM SALES WHERE SALESCODE = 900")[0];
				Assert.NotEqual(refundNumber.ToString(), topUpNumber.ToString());
				Assert.NotEqual(1, sale.SystemNumber);
			}
			finally
			{
				RefundBodyWindow.Cashier = null;
				RefundPaymentWindow.Cashier = null;
				ControllerEnvironment.ApplicationController = before;
				CashProfile.GetUniqueInstance().Cashier = null;
				DeviceManager.GetUniqueInstance().CloseDevices();
				SessionManager.Instance.CloseSession();
			}
		}

		/// <summary>
		/// The refund is looked up on the data server (neither the work day nor this till's own sales are searched):
		/// a server that does not answer is "not running", and the search stops with the till's message.
		/// </summary>
		[Fact]
		public void ARefundLookupWithTheDataServerUnreachableStopsWithTheServiceMessage()
		{
			OpenDepositTests till = new OpenDepositTests(center);
			PCashSession session = till.OpenTill("refund",
				"INSERT INTO CASHPROFILEPVG (CASHPROFILEID, CASHPROFILEPVGKEY, CASHPROFILEPVGVALUE) VALUES (7, " + (int)CashPvg.OnlineCheckTimeout + ", 2)",
				"UPDATE LOCALPROFILE SET DATASERVERPATH = '127.0.0.1:1' WHERE PROFILEID = 2");
			try
			{
				OnlineServiceManager.GetUniqueInstance().Init(PCashProfile.UniqueInstance);
				FindRefundReceiptController find = new FindRefundReceiptController(session);
				find.CashDeskNumber = 3;

				MPControllerException error = Assert.Throws<MPControllerException>(delegate { find.FindRefundReceipt(); });
				Assert.Equal("Служба возвратов недоступна", error.Message);
			}
			finally
			{
				SessionManager.Instance.CloseSession();
			}
		}
	}
}
