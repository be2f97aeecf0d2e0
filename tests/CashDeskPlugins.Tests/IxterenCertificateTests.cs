using System;
using System.IO;
using System.Linq;
using System.Threading;
using BksCertificateService;
using DorsaLor;
using DorsaLor.Exceptions;
using FirebirdSql.Data.FirebirdClient;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals.OnlineArticleServices;
using QuaneRen.MP2003.Globals.CashDesk;
using Xunit;

namespace CashDeskPlugins.Tests
{
	/// <summary>
	/// 047: the profile names IxterenDiscount; a certificate is sold (validated by the BKS service
	/// stand-in, activated when the receipt closes), another one pays part of the receipt by a hold, and the timer
	/// posts the BKSCERTTRANSACTION rows of the till's Firebird database to the service.
	/// </summary>
	public class IxterenCertificateTests
	{
		const string Bread = "4600000000055";
		const string Gift = "2000000000015";
		const string ApiKey = "key-047";
		const string DbName = "qr_pay_bks";

		static readonly BksCertificateServer Service = new BksCertificateServer(0, ApiKey);

		static readonly Lazy<CashDeskDatabase> Database = new Lazy<CashDeskDatabase>(() => new CashDeskDatabase(DbName, Till.Rows(
			// the sales areas the till gets from its server (BKSCERTTRANSACTION refers to them)
			"INSERT INTO SAREA (SAREAID) VALUES (7)",
			Spvg(CashSPvg.DiscountName, IxterenDiscount.Name),
			Spvg(CashSPvg.ChildDiscountName, "Стандартная скидка"),
			Spvg(CashSPvg.CustomServerIP, "http://127.0.0.1:" + Service.Port),
			Spvg(CashSPvg.DiscountCardSystemUserName, ApiKey),
			Spvg(CashSPvg.AzsModeServer, "1"),
			"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID, OFFERID) VALUES (1, 100, 'Хлеб', 'Хлеб', 1, NULL)",
			"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID) VALUES (10, 1, 'шт.', 1, 1)",
			"INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (1, '" + Bread + "', 10)",
			"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (10, 1, 2000, 0)",
			"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID, OFFERID) VALUES (2, 200, 'Сертификат', 'Сертификат', 1, NULL)",
			"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID) VALUES (20, 2, 'шт.', 1, 1)",
			"INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (2, '" + Gift + "', 20)",
			"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (20, 1, 10000, 0)")));

		static string Spvg(CashSPvg key, string value)
		{
			return "INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, " + (int)key + ", '" + value + "')";
		}

		static object Scalar(string sql)
		{
			FbConnectionStringBuilder b = new FbConnectionStringBuilder();
			b.DataSource = "127.0.0.1";
			b.Port = 30503;
			b.Database = CashDeskDatabase.Folder + DbName + ".fdb";
			b.UserID = "SYSDBA";
			b.Password = "masterkey";
			b.Pooling = false;
			using (FbConnection conn = new FbConnection(b.ConnectionString))
			{
				conn.Open();
				using (FbCommand cmd = new FbCommand(sql, conn))
					return cmd.ExecuteScalar();
			}
		}

		/// <summary>
		/// The program's settings file names the till's database (the storage of BKSCERTTRANSACTION reads it), and the
		/// service locator is made anew as at the program's start: another test's discount scan may have made it on
		/// another profile.
		/// </summary>
		static void StartAsTheProgram()
		{
			FileSettings.Init(Path.Combine(Path.GetTempPath(), "qr_pay_bks_" + Guid.NewGuid().ToString("N") + ".xml"));
			FileSettings.SetParameter("dbTypeCashDesk", "dbFirebird");
			FileSettings.SetParameter("srvLocation", "127.0.0.1");
			FileSettings.SetParameter("dbName", "127.0.0.1/30503:" + CashDeskDatabase.Folder + DbName + ".fdb");
			FileSettings.SetParameter("login", "SYSDBA");
			FileSettings.SetParameter("psw", "masterkey");
			Type locator = typeof(IxterenDiscount).Assembly.GetType("DorsaLor.Services.IxterenCertificateServiceLocator");
			object instance = Activator.CreateInstance(locator);
			locator.GetProperty("Instance").SetValue(null, instance);
			// a till that ran before has its BKSCERTTRANSACTION (the storage makes it on first use; made here before
			// the sync timer starts, whose first run would make it at the same time as the first payment)
			object storage = locator.GetProperty("TransactionStorage").GetValue(instance);
			storage.GetType().GetMethod("GetUnsyncedTransactions").Invoke(storage, null);
		}

		[Fact]
		public void ACertificateIsSoldAnotherPaysByAHoldAndTheTransactionsAreSynced()
		{
			Service.AddCertificate("GC-100", 10000, false);
			Service.AddCertificate("GC-500", 50000, true);
			Till till = Till.Start(Database.Value);
			StartAsTheProgram();
			try
			{
				// the session: the first receipt of the day in cash
				Receipt first = new Receipt(till, Receipt.ReceiptType.Sale, 0);
				Assert.True(first.AddReceiptItem(Bread, null, ArticleInputType.Scanner, false, true));
				Assert.True(first.Payment(new Money(2000), null, null, null));
				Assert.IsType<IxterenDiscount>(till.DiscountLib);

				Receipt receipt = new Receipt(till, Receipt.ReceiptType.Sale, 0);
				Assert.True(receipt.AddReceiptItem(Bread, null, ArticleInputType.Scanner, false, true));
				IOnlineArticleService sale = new OnlineCertificateIxteren();
				OnlineArticleTransactionInfo info = sale.GetTransactionInfo("ActivateOnlineCertificateIxteren");
				info.Parameters[0].Value = "GC-100";
				sale.CheckTransactionInfo(info);
				Assert.Equal(new Money(10000), info.ExtParameters[ExtParameterKey.DefaultValue]);
				Assert.True(receipt.AddReceiptItem(Gift, null, ArticleInputType.Scanner, false, true));
				sale.RunTransaction(info);
				Assert.Equal("Сертификат [GC-100] уже добавлен в чек",
					Assert.Throws<IxterenServiceException>(() => sale.CheckTransactionInfo(info)).Message);

				IBankTerminal driver = (IBankTerminal)DeviceInfo.GetDriver(DeviceType.BankTerminal, "{3F7C9A21-8D4E-4B6A-A2F1-7C0D5E9B14F3}");
				driver.Open(new Port(PortType.Virtual));
				TransactionInfoParameter[] ext = driver.GetExtendedParameters(TransactionType.PaymentEWallet);
				ext[0].Value = "GC-500";
				driver.CheckExtendedParameters(ext, TransactionType.PaymentEWallet);
				PaymentParameters paid = driver.ExecuteTransaction(new Money(6000), null, TransactionType.PaymentEWallet, ext, 60m, 933, 2);
				Assert.Equal(44000, Service.Balance("GC-500"));
				// more than is free: the part approved is released at once, nothing stays held
				DeviceException refused = Assert.Throws<DeviceException>(() =>
					driver.ExecuteTransaction(new Money(50000), null, TransactionType.PaymentEWallet, ext, 500m, 933, 2));
				Assert.StartsWith("Недостаточно средств", refused.Message);
				Assert.Equal(44000, Service.Balance("GC-500"));

				Assert.True(receipt.Payment(paid.Summa, null, paid, null));
				Assert.True(receipt.Payment(new Money(6000), null, null, null));
				Assert.True(receipt.IsClosed);
				Assert.Equal(2, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM BKSCERTTRANSACTION WHERE RECEIPTSYSNUM = " + receipt.SystemNumber
					+ " AND TYPE IN (1, 3)")));

				// the timer (1 s) posts what is not synced yet
				for (int i = 0; i < 100 && Convert.ToInt32(Scalar("SELECT COUNT(*) FROM BKSCERTTRANSACTION WHERE SYNCSTATE = 0")) > 0; i++)
					Thread.Sleep(100);
				Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM BKSCERTTRANSACTION WHERE SYNCSTATE = 0")));
				Assert.Equal(new[] { "activation", "capture", "release" }, Service.Transactions.Values.OrderBy(t => t).ToArray());
				Assert.Equal(10000, Service.Balance("GC-100"));
				Assert.Equal(44000, Service.Balance("GC-500"));
				driver.Close();
			}
			finally
			{
				(till.DiscountLib as IDisposable)?.Dispose();
				till.Stop();
			}
		}
	}
}
