using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Npgsql;
using QuaneRen.Devices;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using Xunit;

namespace BankTerminals.Tests
{
	/// <summary>
	/// 029 (Oplati) on the payment service stand-in (stubs/OplatiService), its token and
	/// pending order kept in a PostgreSQL database of the till (qr_bank_oplati).
	/// </summary>
	public class OplatiTests
	{
		const string RegNum = "KASSA-5";
		static readonly TransactionInfoParameter[] NoExt = new TransactionInfoParameter[0];
		const string Server = "Host=127.0.0.1;Port=54329;Username=quaneren;Password=quaneren;Pooling=false;";

		static readonly Lazy<bool> Database = new Lazy<bool>(delegate
		{
			using (NpgsqlConnection conn = new NpgsqlConnection(Server + "Database=postgres"))
			{
				conn.Open();
				using (NpgsqlCommand cmd = new NpgsqlCommand("DROP DATABASE IF EXISTS qr_bank_oplati", conn))
					cmd.ExecuteNonQuery();
				using (NpgsqlCommand cmd = new NpgsqlCommand("CREATE DATABASE qr_bank_oplati", conn))
					cmd.ExecuteNonQuery();
			}
			return true;
		});

		/// <summary>
		/// The driver with the settings given: its token manager, made once per program, keeps its values in the
		/// database the settings name when it is first made (here PostgreSQL; the other drivers' counters read theirs
		/// at each Open).
		/// </summary>
		static IBankTerminal Driver(int port, string paymentMode)
		{
			Till.Ensure();
			bool made = Database.Value;
			string[] keys = { "dbType", "srvLocation", "dbName", "login", "psw" };
			string[] saved = Array.ConvertAll(keys, k => FileSettings.GetString(k));
			FileSettings.SetParameter("dbType", "dbPostgre");
			FileSettings.SetParameter("srvLocation", "127.0.0.1:54329");
			FileSettings.SetParameter("dbName", "qr_bank_oplati");
			FileSettings.SetParameter("login", "quaneren");
			FileSettings.SetParameter("psw", "quaneren");
			try
			{
				return Till.Driver("Oplati", 2, BankTerminalHelper.BankTerminalTransactionModeToString(BankTerminalTransactionMode.CommunicatesWithOpenRegistr),
					3, "127.0.0.1:" + port + "/ms-pay/", 4, RegNum, 5, paymentMode, 7, 1, 13, "Нет", 14, "Нет", 15, "Нет");
			}
			finally
			{
				for (int i = 0; i < keys.Length; i++)
					FileSettings.SetParameter(keys[i], saved[i]);
			}
		}

		static string StoredToken()
		{
			using (NpgsqlConnection conn = new NpgsqlConnection(Server + "Database=qr_bank_oplati"))
			{
				conn.Open();
				using (NpgsqlCommand cmd = new NpgsqlCommand("SELECT VALUE_STR FROM REPORTINFO_STR WHERE REPORTID = 1", conn))
					return (string)cmd.ExecuteScalar();
			}
		}

		/// <summary>Starts the payment on its own thread, as the till waits for it.</summary>
		static Task<PaymentParameters> Pay(IBankTerminal driver, long kopecks)
		{
			return Task.Run(() => driver.ExecuteTransaction(new Money(kopecks), null, TransactionType.Payment, NoExt, kopecks / 100m, 933, 2));
		}

		static string PaymentId(StandInProcess service)
		{
			return service.WaitFor("PAYMENT ").Split(' ')[1];
		}

		[Fact]
		public void APaymentInAnotherCurrencyIsRefusedAndNothingIsSent()
		{
			using (StandInProcess service = new StandInProcess("OplatiService.exe", "0", RegNum))
			{
				IBankTerminal driver = Driver(service.Port(), "QR на телефоне");
				driver.Init(1, 5, 933, 1);
				driver.Open(new Port(PortType.Virtual, 1));
				DeviceException refused = Assert.Throws<DeviceException>(() =>
					driver.ExecuteTransaction(new Money(1000L), null, TransactionType.Payment, NoExt, 10m, 840, 2));
				Assert.Equal("Операция в данной валюте не поддерживается!", refused.Message);
				Thread.Sleep(300);
				Assert.Empty(service.Printed(""));
			}
		}

		[Fact]
		public void PhoneStaticAndDynamicQrPaymentsPendUntilTheServiceEndsThemThenRefundAndReport()
		{
			using (StandInProcess service = new StandInProcess("OplatiService.exe", "0", RegNum))
			{
				int port = service.Port();
				Till.Ensure();
				QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt receipt = Till.OpenReceipt();
				try
				{

					// a QR code from the buyer's phone, read by the till's scanner
					IBankTerminal driver = Driver(port, "QR на телефоне");
					List<MessageEventArgs> status = new List<MessageEventArgs>();
					ManualResetEvent scanAsked = new ManualResetEvent(false);
					driver.StatusMessage += delegate(object sender, MessageEventArgs e)
					{
						lock (status) status.Add(e);
						if (e.Message.StartsWith("Отсканируйте QR-код"))
							scanAsked.Set();
					};
					driver.Init(1, 5, 933, 1);
					driver.Open(new Port(PortType.Virtual, 1));
					Task<PaymentParameters> phone = Pay(driver, 1500);
					Assert.True(scanAsked.WaitOne(10000));
					driver.VirtualPort("PHONE-QR-4711");
					string id = PaymentId(service);
					Thread.Sleep(1500);
					Assert.False(phone.IsCompleted);
					service.Send("confirm " + id);
					PaymentParameters paid = phone.Result;
					Assert.Equal(id, paid.ACode);
					Assert.Equal("PHONE-QR-4711", paid.CardNumber);
					Assert.Matches("^[0-9a-f]{32}$", paid.RCode);
					Assert.False(string.IsNullOrEmpty(StoredToken()));

					// the static code of the till: the buyer types the PIN shown, then declines in the app
					driver = Driver(port, "QR стат. на кассе");
					driver.Init(1, 5, 933, 1);
					Task<PaymentParameters> pin = Pay(driver, 700);
					service.WaitFor("DEMAND 1 ");
					service.Send("ready");
					service.Send("decline " + PaymentId(service));
					AggregateException declined = Assert.Throws<AggregateException>(() => pin.Result);
					Assert.Equal("Покупатель отказался от платежа!", declined.InnerException.Message);

					// the dynamic code shown to the buyer as a picture
					driver = Driver(port, "QR дин. на кассе");
					status.Clear();
					driver.StatusMessage += delegate(object sender, MessageEventArgs e) { lock (status) status.Add(e); };
					driver.Init(1, 5, 933, 1);
					Task<PaymentParameters> dynamicQr = Pay(driver, 2000);
					string qr = service.WaitFor("DEMAND 2 ").Substring("DEMAND 2 ".Length);
					service.Send("ready");
					service.Send("confirm " + PaymentId(service));
					Assert.Equal(qr, dynamicQr.Result.CardNumber);
					lock (status)
						Assert.Contains(status, e => e.Image != null && e.Code == qr);

					// a refund of the phone payment by its ACode
					PaymentParameters refunded = driver.ExecuteTransaction(new Money(1500L), paid, TransactionType.Refund, NoExt, 15m, 933, 2);
					string[] reversal = service.WaitFor("REVERSAL ").Split(' ');
					Assert.Equal(reversal[1], refunded.ACode);
					Assert.Equal(id, reversal[2]);

					// a dropped token: a new one is taken and the check goes on
					service.Send("expire");
					service.WaitFor("OK expire");
					Assert.Equal("0|Связь стабильная.", driver.ExecuteUserCommand(3, null));
					service.WaitFor("TOKEN");

					List<MessageEventArgs> printed = new List<MessageEventArgs>();
					driver.PrintMessage += delegate(object sender, MessageEventArgs e) { printed.Add(e); };
					Assert.Equal("", driver.ExecuteUserCommand(2, null));
					string report = Assert.Single(printed).Message;
					Assert.Matches("ОПЛАТА +35[.,]00", report);
					Assert.Matches("ВОЗВРАТ +15[.,]00", report);
					Assert.Matches("ИТОГО +20[.,]00", report);
				}
				finally
				{
					receipt.CancelReceipt();
				}
			}
		}
	}
}
