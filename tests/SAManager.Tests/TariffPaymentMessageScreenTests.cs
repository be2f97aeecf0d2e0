/*
 * Tests the gate classes behind the tariff, payment, loyalty, sale offer and message screens. Each
 * gate adds, modifies, deletes and lists objects directly against the database, and the tests read
 * the resulting UPDATENUM, DELFLAG and item rows with SQL. Two tests look past the SA side. One
 * runs the till's message query with Npgsql. The other builds a second database from the data
 * server scripts, points FileSettings at it and runs the data pump until its first cycle ends. The
 * last test opens each screen on an STA thread, waits for its grid to fill and drives its add
 * dialog with a timer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using QuaneRen.MP2003.DataControls.SqlServer.DiscountHandling;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.LoyaltyClubManagement;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.MessageSubsystemManagement.Presenters;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.MessageSubsystemManagement.Views;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.PaymentSchemeManagement.Presenters;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.PaymentSchemeManagement.Views;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.SaleOfferManagement;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.TarifSchemeManagement.Presenters;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.TarifSchemeManagement.Views;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.TarifTimeManagement;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Presenters;
using Npgsql;
using DiscInfo = QuaneRen.MP2003.DataControls.SqlServer.DiscountHandling.DiscInfo;
using Xunit;

namespace SAManager.Tests
{
	/// <summary>
	/// The tariff time and scheme, payment scheme, loyalty club, sale offer, message set and subscription
	/// screens: their gates (what the presenters call) write the rows and read them back; the screens open with their
	/// rows and their dialogs refuse an empty name; a message set with a receipt-sum condition is what the till's
	/// message loader reads (the query of the till scripts' MSGSUB comment).
	/// </summary>
	[Collection("SAManager")]
	public class TariffPaymentMessageScreenTests
	{
		private readonly SAManagerFixture fixture;

		public TariffPaymentMessageScreenTests(SAManagerFixture fixture)
		{
			this.fixture = fixture;
		}

		/// <summary>
		/// Scalar results come back as long or int depending on the column, and Convert.ToInt64
		/// makes either comparable with long literals.
		/// </summary>
		private long Count(string sql)
		{
			return Convert.ToInt64(fixture.Scalar(sql));
		}

		[Fact]
		public void TariffTimesAndSchemesAreAddedModifiedDeletedAndReadBack()
		{
			// Gates write at once: each Add, Modify and Delete is checked in SQL without any Save.
			TarifTimeGate timeGate = new TarifTimeGate();
			TarifTime day = new TarifTime();
			day.Name = "День";
			day.Begin = "09:00";
			day.End = "18:00";
			TarifTime night = new TarifTime();
			night.Name = "Ночь";
			night.Begin = "18:00";
			night.End = "23:59";
			timeGate.Add(day);
			timeGate.Add(night);
			// The copy constructor gives an edited copy with the same Id, so Modify updates day's
			// row while day itself keeps 09:00.
			TarifTime changed = new TarifTime(day);
			changed.Begin = "08:30";
			timeGate.Modify(changed);
			Assert.Equal("08:30", fixture.Scalar("SELECT TRFTIMEBEGIN FROM TRFTIME WHERE TRFTIMEID = " + day.Id));

			TarifSchemeGate schemeGate = new TarifSchemeGate();
			TarifScheme weekdays = new TarifScheme();
			weekdays.Name = "Будни";
			weekdays.Period = 15;
			// Each item pairs a day number with a time id: weekdays uses days 1 and 2, weekend
			// uses day 6 and later day 7.
			weekdays.Items.Add(new TarifSchemeItem(1, day.Id));
			weekdays.Items.Add(new TarifSchemeItem(2, day.Id));
			TarifScheme weekend = new TarifScheme();
			weekend.Name = "Выходные";
			weekend.Period = 30;
			weekend.Items.Add(new TarifSchemeItem(6, night.Id));
			schemeGate.Add(weekdays);
			schemeGate.Add(weekend);
			// Weekdays gets one item row per day, so two rows.
			Assert.Equal(2L, Count("SELECT COUNT(*) FROM TRFSCHEMEITEM WHERE TRFSCHEMEID = " + weekdays.Id));
			// The rows saved carry an update number, as the other list screens' rows do.
			Assert.Equal(1L, Count("SELECT UPDATENUM FROM TRFSCHEME WHERE TRFSCHEMEID = " + weekdays.Id));
			// No item row is left with UPDATENUM 0, so the items carry the number as well.
			Assert.Equal(0L, Count("SELECT COUNT(*) FROM TRFSCHEMEITEM WHERE UPDATENUM = 0 AND TRFSCHEMEID = " + weekdays.Id));

			// A second scheme of the same name is refused; a time in use stays.
			TarifScheme same = new TarifScheme(weekend);
			// The copy renamed to "Будни" fails both IsNameUnique and Modify while weekdays still
			// holds that name.
			same.Name = "Будни";
			Assert.False(schemeGate.IsNameUnique(same));
			Assert.Throws<ServerPolicyException>(() => schemeGate.Modify(same));
			// night is used by weekend, so its delete is refused.
			Assert.Throws<ServerPolicyException>(() => timeGate.Delete(night));

			TarifScheme modified = new TarifScheme(weekend);
			modified.Items.Add(new TarifSchemeItem(7, night.Id));
			// Each write raises UPDATENUM by one. Modify takes weekend from 1 to 2, its items
			// carry 2, and the delete also brings weekdays to 2.
			schemeGate.Modify(modified);
			schemeGate.Delete(weekdays);
			Assert.Equal(2L, Count("SELECT UPDATENUM FROM TRFSCHEME WHERE TRFSCHEMEID = " + weekend.Id));
			Assert.Equal(2L, Count("SELECT COUNT(*) FROM TRFSCHEMEITEM WHERE UPDATENUM = 2 AND TRFSCHEMEID = " + weekend.Id));
			Assert.Equal(2L, Count("SELECT UPDATENUM FROM TRFSCHEME WHERE TRFSCHEMEID = " + weekdays.Id));

			// Reopened: the lists as the screens load them.
			TarifScheme read = schemeGate.GetTarifSchemeObjects(false).Find(s => s.Id == weekend.Id);
			// Items on days 6 and 7 read back as "Сб, Вс".
			Assert.Equal("Сб, Вс", read.DaysDescription);
			Assert.DoesNotContain(schemeGate.GetTarifSchemeObjects(false), s => s.Id == weekdays.Id);
			// Deleted schemes appear only when GetTarifSchemeObjects gets true.
			Assert.Contains(schemeGate.GetTarifSchemeObjects(true), s => s.Id == weekdays.Id);
			// After weekdays was deleted, nothing uses day, so its delete goes through and leaves
			// DELFLAG 1.
			timeGate.Delete(day);
			Assert.Contains(timeGate.GetTarifTimeObjects(false), t => t.Id == night.Id && t.End == "23:59");
			Assert.Equal(1L, Count("SELECT DELFLAG FROM TRFTIME WHERE TRFTIMEID = " + day.Id));
		}

		[Fact]
		public void PaymentSchemesAndLoyaltyClubsAreAddedModifiedDeletedAndReadBack()
		{
			Currency rouble = new Currency();
			rouble.Id = 643;
			rouble.Name = "Рубль";
			rouble.Rate = 1m;
			// The currency is added only when the list does not already contain it, since the
			// database is shared across tests.
			if (!new CurrencyGate().GetCurrencyObjects(false).Contains(rouble))
				new CurrencyGate().Add(rouble);
			AccountType current = new AccountType();
			current.Name = "Текущий";
			AccountType bonus = new AccountType();
			bonus.Name = "Бонусы";
			// bonus is marked with KindBonus; current keeps the default kind.
			bonus.KindValue = AccountType.KindBonus;
			new AccountTypeGate().Add(current);
			new AccountTypeGate().Add(bonus);

			PaymentSchemeGate schemeGate = new PaymentSchemeGate();
			// Item order follows the argument order: in first, bonus is item 1 and current is item
			// 2.
			PaymentScheme first = Scheme("Сначала бонусы", rouble, bonus, current);
			PaymentScheme second = Scheme("Только текущий", rouble, current);
			schemeGate.Add(first);
			schemeGate.Add(second);
			// The processing server's query of the scheme's items (107 AccountQueryBuilder) in charge-off order.
			Assert.Equal((long)bonus.Id, Count("SELECT ACCOUNTTYPEID FROM PAYMENTSCHEME WHERE PAYMENTSCHEMEID = " + first.Id + " AND ITEMORDER = 1"));
			PaymentScheme renamed = new PaymentScheme(second);
			renamed.Name = "Текущий счёт";
			schemeGate.Modify(renamed);
			schemeGate.Delete(first);
			PaymentScheme read = schemeGate.GetPaymentSchemeObjects(false).Find(s => s.Id == second.Id);
			Assert.Equal("Текущий счёт", read.Name);
			// ItemsDescription joins the order, account type and currency of each item, here "1.
			// Текущий (Рубль)".
			Assert.Equal("1. Текущий (Рубль)", read.ItemsDescription);
			// The deleted scheme keeps its two items when listed with deleted rows.
			Assert.Equal(2, schemeGate.GetPaymentSchemeObjects(true).Find(s => s.Id == first.Id).Items.Count);

			LoyaltyClubGate clubGate = new LoyaltyClubGate();
			LoyaltyClub gold = Club("Золотой", rouble, current, bonus);
			LoyaltyClub silver = Club("Серебряный", rouble, current, bonus);
			clubGate.Add(gold);
			clubGate.Add(silver);
			// pin is a copy of gold with AskPinCode on, and the column then reads 1.
			LoyaltyClub pin = new LoyaltyClub(gold);
			pin.AskPinCode = true;
			clubGate.Modify(pin);
			clubGate.Delete(silver);
			Assert.Equal(1L, Count("SELECT ASKPINCODE FROM LOYALTYCLUB WHERE LOYALTYCLUBID = " + gold.Id));
			LoyaltyClub readClub = clubGate.GetLoyaltyClubObjects(false).Find(c => c.Id == gold.Id);
			// BonusAccountTypeName is filled on read from the linked account type.
			Assert.Equal("Бонусы", readClub.BonusAccountTypeName);
			Assert.DoesNotContain(clubGate.GetLoyaltyClubObjects(false), c => c.Id == silver.Id);
		}

		private static PaymentScheme Scheme(string name, Currency currency, params AccountType[] accountTypes)
		{
			PaymentScheme scheme = new PaymentScheme();
			scheme.Name = name;
			for (int i = 0; i < accountTypes.Length; i++)
			{
				PaymentSchemeItem item = new PaymentSchemeItem();
				item.Order = i + 1;
				item.AccountType = accountTypes[i];
				item.Currency = currency;
				scheme.Items.Add(item);
			}
			return scheme;
		}

		private static LoyaltyClub Club(string name, Currency currency, AccountType accum, AccountType bonus)
		{
			LoyaltyClub club = new LoyaltyClub();
			club.Name = name;
			club.Currency = currency;
			club.AccumAccountType = accum;
			club.BonusAccountType = bonus;
			return club;
		}

		[Fact]
		public void SaleOffersAreAddedModifiedDeletedAndReadBack()
		{
			SaleOfferGate gate = new SaleOfferGate();
			SaleOffer first = Offer("Распродажа", 1000);
			SaleOffer second = Offer("Уценка", 500);
			gate.Add(first);
			gate.Add(second);
			// The 1000 passed to Offer reads back as "10%" in SALEOFFERVAL.
			Assert.Equal("10%", fixture.Scalar("SELECT SALEOFFERVAL FROM SALEOFFER WHERE SALEOFFERID = " + first.Id));
			SaleOffer renamed = new SaleOffer(second);
			renamed.Name = "Уценка товара";
			gate.Modify(renamed);
			gate.Delete(first);
			Assert.Contains(gate.GetSaleOfferObjects(false), o => o.Id == second.Id && o.Name == "Уценка товара");
			Assert.Contains(gate.GetSaleOfferObjects(true), o => o.Id == first.Id);
		}

		private static SaleOffer Offer(string name, int percent)
		{
			SaleOffer offer = new SaleOffer();
			offer.Name = name;
			// Adds one empty percent discount to the offer's discount list and then sets its
			// value; the uint cast expects a non-negative percent.
			DiscInfo info = offer.DiscountParser.DiscountList.AddNewEmptyDiscInfo(DiscValueType.AmountPercent);
			info.Value.PercentValue = new QuaneRen.Globals.Units.Percent((uint)percent);
			return offer;
		}

		/// <summary>On the SA side: a receipt-sum message in the payment window, as the till's loader reads it.</summary>
		[Fact]
		public void MessageSetWithAReceiptSumConditionIsWhatTheTillsLoaderReads()
		{
			// Client id that the subscriptions and the till query share. It is written as a string
			// and parsed as a Guid for the query.
			const string ReceiptSumClient = "bfc1aa53-2820-4e44-a185-d8834093db7f";
			MsgSubCondGate condGate = new MsgSubCondGate();
			MsgSubCond sums = Set("Суммы чека", "От 100", "10000", "Сумма {Sum} - подарок!");
			MsgSubCond other = Set("Прочее", "Приветствие", "0", "Здравствуйте");
			condGate.Add(sums);
			condGate.Add(other);
			// more is a copy of sums with a second item added, so after Modify the set has two
			// items.
			MsgSubCond more = new MsgSubCond(sums);
			MsgSubCondItem second = new MsgSubCondItem();
			second.Name = "От 500";
			second.Condition = "[20200101-20991231] 50000";
			second.Text = "Вторая ступень";
			more.Items.Add(second);
			condGate.Modify(more);
			// other is deleted; both subscriptions use only the receipt-sum set.
			condGate.Delete(other);

			MsgSubGate subGate = new MsgSubGate();
			MsgSub payment = Subscription("Окно оплаты", ReceiptSumClient, "PaymentWindow", more);
			MsgSub bottom = Subscription("Нижняя строка", ReceiptSumClient, "BottomLine", more);
			subGate.Add(payment);
			subGate.Add(bottom);
			// bottom moves to ReceiptPrint, which leaves payment as the only PaymentWindow
			// subscription.
			MsgSub moved = new MsgSub(bottom);
			moved.Subsystem = "ReceiptPrint";
			subGate.Modify(moved);
			subGate.Delete(payment);
			// Restore undoes the delete, so payment is back and the till query finds it.
			subGate.Restore(payment);
			// CondName is the name of the linked set.
			Assert.Contains(subGate.GetMsgSubObjects(false), s => s.Id == bottom.Id && s.Subsystem == "ReceiptPrint" && s.CondName == "Суммы чека");
			Assert.Equal(2, condGate.GetMsgSubCondObjects(false).Find(c => c.Id == sums.Id).Items.Count);

			// A direct Npgsql connection bypasses the gates and reads the way the till does.
			using (NpgsqlConnection conn = new NpgsqlConnection(SAManagerFixture.ConnectionString(fixture.DbName)))
			{
				conn.Open();
				NpgsqlCommand command = new NpgsqlCommand(
					"SELECT I.MSGCOND, I.MSGTEXT FROM MSGSUB S, MSGSUBCOND C, MSGSUBCONDITEM I WHERE S.MSGCLIENTID = @ID " +
					"AND S.MSGSUBSYSTEM = @SUBSYSTEM AND S.DELFLAG = 0 AND C.MSGSUBCONDID = S.MSGSUBCONDID AND C.DELFLAG = 0 " +
					"AND I.MSGSUBCONDID = C.MSGSUBCONDID ORDER BY S.MSGSUBID, I.ITEMORDER", conn);
				// Guid.ToString gives the lowercase hyphenated form, the same text the
				// subscriptions were saved with.
				command.Parameters.AddWithValue("ID", new Guid(ReceiptSumClient).ToString());
				command.Parameters.AddWithValue("SUBSYSTEM", "PaymentWindow");
				List<string> rows = new List<string>();
				using (IDataReader reader = command.ExecuteReader())
					while (reader.Read())
						rows.Add(reader.GetString(0) + "|" + reader.GetString(1));
				// Two rows in item order from the single PaymentWindow subscription: the 10000
				// item, then the added 50000 one.
				Assert.Equal(new[] { "10000|Сумма {Sum} - подарок!", "[20200101-20991231] 50000|Вторая ступень" }, rows.ToArray());
			}
		}

		/// <summary>
		/// A message set and its payment-window subscription saved through the message
		/// screens' gates reach a data server's database the README's way: its pump (086, with the parameters the data
		/// server's settings give it) takes them from the SA database through the shipped mask
		/// DataServer/SAManagerMessages.msk into the DataServer script's tables with its DATAPUMPDIRS/DATASYNCDIRS rows,
		/// under a new update number of each directory, which the tills' sync asks for.
		/// </summary>
		[Fact]
		public void AMessageSetReachesTheDataServerThroughItsPump()
		{
			// The set and its subscription are saved on the SA database before the pump runs.
			MsgSubCond set = Set("Оплата 46", "От 80", "8000", "Сумма чека {Sum}");
			new MsgSubCondGate().Add(set);
			MsgSub sub = Subscription("Окно оплаты 46", "bfc1aa53-2820-4e44-a185-d8834093db7f", "PaymentWindow", set);
			new MsgSubGate().Add(sub);

			string server = fixture.DbName + "_ds";
			// Each of the three directories is registered for pumping and for syncing, both at
			// update number 0.
			string rows = "";
			foreach (string dir in new[] { "MSGSUBCOND", "MSGSUBCONDITEM", "MSGSUB" })
				rows += "INSERT INTO DATAPUMPDIRS (DIRNAME, SOURCETYPE, PUMPDIR, PUMPPRIORITY, PUMPUPDATENUM) VALUES ('" + dir + "', 0, 1, 0, 0);" +
					"INSERT INTO DATASYNCDIRS (DIRNAME, SYNCDIR, SYNCPRIORITY, UPDATENUM) VALUES ('" + dir + "', 1, 0, 0);";
			// The data server's database is built from its schema script, its common data script
			// and the directory rows.
			SAManagerFixture.CreateDatabase(server, System.IO.File.ReadAllText(SAManagerFixture.Script("DataServer/CreateShema.sql")) +
				System.IO.File.ReadAllText(SAManagerFixture.Script("CommonScript/DataServerData.sql")) + rows);
			// The data server's settings: its own database and the pump's (the SA database, the mask).
			QuaneRen.Globals.FileSettings.SetParameter(QuaneRen.MP2003.Globals.DBConst.dbName, server);
			QuaneRen.Globals.FileSettings.SetParameter(QuaneRen.MP2003.Globals.DBConst.MaskFileName, SAManagerFixture.Script("DataServer/SAManagerMessages.msk"));
			QuaneRen.Globals.FileSettings.SetParameter("PumpdbType", "PostgreSQL");
			QuaneRen.Globals.FileSettings.SetParameter("PumpsrvLocation", SAManagerFixture.Server);
			QuaneRen.Globals.FileSettings.SetParameter("PumpdbName", fixture.DbName);
			QuaneRen.Globals.FileSettings.SetParameter("Pumplogin", SAManagerFixture.Login);
			QuaneRen.Globals.FileSettings.SetParameter("Pumppsw", SAManagerFixture.Password);
			// EndCycle reports each finished cycle's success into cycles, and the list is locked
			// because the handler and the polling loop can run on different threads.
			QuaneRen.MP2003.SyncService.DataPump.MPDataPump pump = new QuaneRen.MP2003.SyncService.DataPump.MPDataPump();
			List<bool> cycles = new List<bool>();
			pump.EndCycle += delegate(object sender, QuaneRen.MP2003.SyncService.DataPump.EndCycleEventArgs e) { lock (cycles) cycles.Add(e.IsSuccessful); };
			try
			{
				pump.Run(QuaneRen.MP2003.DataServer.DataServerService.GetPumpParam());
				DateTime until = DateTime.Now.AddSeconds(60);
				// Polls every 50 ms for up to 60 seconds until the first cycle ends. If none has
				// ended, GetRange(0, 1) throws and the test fails.
				while (DateTime.Now < until && cycles.Count == 0)
					Thread.Sleep(50);
				pump.Stop();
				// Only the first cycle's result is checked, because more cycles may have ended
				// before Stop.
				Assert.Equal(new[] { true }, cycles.GetRange(0, 1).ToArray());

				using (NpgsqlConnection conn = new NpgsqlConnection(SAManagerFixture.ConnectionString(server)))
				{
					conn.Open();
					NpgsqlCommand command = new NpgsqlCommand(
						"SELECT I.MSGCOND, I.MSGTEXT, S.UPDATENUM FROM MSGSUB S, MSGSUBCOND C, MSGSUBCONDITEM I WHERE S.MSGCLIENTID = @ID " +
						"AND S.MSGSUBSYSTEM = 'PaymentWindow' AND S.DELFLAG = 0 AND C.MSGSUBCONDID = S.MSGSUBCONDID AND C.DELFLAG = 0 " +
						"AND I.MSGSUBCONDID = C.MSGSUBCONDID ORDER BY S.MSGSUBID, I.ITEMORDER", conn);
					command.Parameters.AddWithValue("ID", "bfc1aa53-2820-4e44-a185-d8834093db7f");
					List<string> found = new List<string>();
					using (IDataReader reader = command.ExecuteReader())
						while (reader.Read())
							found.Add(reader.GetString(0) + "|" + reader.GetString(1) + "|" + reader.GetInt32(2));
					// The 8000 item arrives with a subscription UPDATENUM of 1.
					Assert.Contains("8000|Сумма чека {Sum}|1", found);
					// The sync rows of all three directories have risen from 0 to 1.
					Assert.Equal(3L, Convert.ToInt64(new NpgsqlCommand("SELECT COUNT(*) FROM DATASYNCDIRS WHERE UPDATENUM = 1", conn).ExecuteScalar()));
				}
			}
			finally
			{
				// Stop runs again to cover an early failure. dbName goes back to the fixture's
				// database before the server database is dropped.
				pump.Stop();
				QuaneRen.Globals.FileSettings.SetParameter(QuaneRen.MP2003.Globals.DBConst.dbName, fixture.DbName);
				SAManagerFixture.DropDatabase(server);
			}
		}

		private static MsgSubCond Set(string name, string itemName, string condition, string text)
		{
			MsgSubCond cond = new MsgSubCond();
			cond.Name = name;
			MsgSubCondItem item = new MsgSubCondItem();
			item.Name = itemName;
			item.Condition = condition;
			item.Text = text;
			cond.Items.Add(item);
			return cond;
		}

		private static MsgSub Subscription(string name, string clientId, string subsystem, MsgSubCond cond)
		{
			MsgSub sub = new MsgSub();
			sub.Name = name;
			sub.ClientId = clientId;
			sub.Subsystem = subsystem;
			sub.Cond = cond;
			return sub;
		}

		/// <summary>
		/// The screens: each opens (as ParentForm opens it: the view, its presenter, Show) with the
		/// rows of its table, and its dialog refuses an empty name with the screen's "enter the name" message.
		/// </summary>
		[Fact]
		public void ScreensOpenWithTheirRowsAndRefuseAnEmptyName()
		{
			// A row in each table the screens list.
			TarifTime time = new TarifTime();
			// Gives each listed table at least one undeleted row, so the grids have something to
			// show.
			time.Name = "Экран";
			new TarifTimeGate().Add(time);
			TarifScheme scheme = new TarifScheme();
			scheme.Name = "Экран " + time.Id;
			scheme.Period = 60;
			scheme.Items.Add(new TarifSchemeItem(3, time.Id));
			new TarifSchemeGate().Add(scheme);
			Currency currency = new Currency();
			currency.Id = 840;
			currency.Name = "Доллар";
			// Currency 840 is added only if it is missing, as with the rouble above.
			if (!new CurrencyGate().GetCurrencyObjects(false).Contains(currency))
				new CurrencyGate().Add(currency);
			AccountType accountType = new AccountType();
			accountType.Name = "Экран";
			new AccountTypeGate().Add(accountType);
			new PaymentSchemeGate().Add(Scheme("Экран", currency, accountType));
			new LoyaltyClubGate().Add(Club("Экран", currency, accountType, accountType));
			new SaleOfferGate().Add(Offer("Экран", 300));
			MsgSubCond cond = Set("Экран", "Одно", "100", "Текст");
			new MsgSubCondGate().Add(cond);
			new MsgSubGate().Add(Subscription("Экран", "bfc1aa53-2820-4e44-a185-d8834093db7f", "BottomLine", cond));
			SAManagerProfile.GetInstance().LoadSettings();

			List<string> errors = new List<string>();
			// The presenters show the views' progress window from pool threads; without this, those threads
			// would keep a window's synchronization context that later tests' awaits post to and wait on.
			bool autoInstall = WindowsFormsSynchronizationContext.AutoInstall;
			WindowsFormsSynchronizationContext.AutoInstall = false;
			Thread thread = new Thread(delegate()
			{
				try
				{
					// The numbers are resource keys for the expected empty-name message. The
					// MsgSub screen passes its key as a string instead.
					Check(errors, new TarifTimeView(), v => new TarifTimePresenter(v), "TRFTIME",
						v => v.ShowAddModifyTarifTimeParametersForm(new TarifTime(), "x"), 6953);
					Check(errors, new TarifSchemeView(), v => new TarifSchemePresenter(v), "TRFSCHEME",
						v => v.ShowAddModifyTarifSchemeParametersForm(new TarifScheme(), new List<TarifTime>(), s => true, "x"), 7004);
					Check(errors, new PaymentSchemeView(), v => new PaymentSchemePresenter(v), "PAYMENTSCHEME",
						v => v.ShowAddModifyPaymentSchemeParametersForm(new PaymentScheme(), new List<Currency>(), new List<AccountType>(), "x"), 8403);
					Check(errors, new LoyaltyClubView(), v => new LoyaltyClubPresenter(v), "LOYALTYCLUB",
						v => v.ShowAddModifyLoyaltyClubParametersForm(new LoyaltyClub(), new List<Currency>(), new List<AccountType>(), "x"), 8507);
					Check(errors, new SaleOfferView(), v => new SaleOfferPresenter(v), "SALEOFFER",
						v => v.ShowAddModifySaleOfferParametersForm(new SaleOffer(), "x"), 7500);
					Check(errors, new MsgSubCondView(), v => new MsgSubCondPresenter(v), "MSGSUBCOND",
						v => v.ShowAddModifyMsgSubCondParametersForm(new MsgSubCond(), "x"), 8703);
					Check(errors, new MsgSubView(), v => new MsgSubPresenter(v), "MSGSUB",
						v => v.ShowAddModifyMsgSubParametersForm(new MsgSub(), new Dictionary<string, string>(), new List<MsgSubCond>(), "x"), "EnterMsgSubNameMessage");
				}
				catch (Exception ex)
				{
					errors.Add(ex.ToString());
				}
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			// Allows up to three minutes for all seven screens. AutoInstall is restored whether or
			// not the thread ended.
			bool ended = thread.Join(180000);
			WindowsFormsSynchronizationContext.AutoInstall = autoInstall;
			Assert.True(ended);
			Assert.Empty(errors);
		}

		/// <summary>
		/// Resolves the numeric key to text and passes it to the string overload, which tries it as
		/// a key once more and keeps the text if that gives null.
		/// </summary>
		private void Check<TView>(List<string> errors, TView view, Func<TView, object> presenter, string table,
			Func<TView, bool> showDialog, int messageKey) where TView : Form
		{
			Check(errors, view, presenter, table, showDialog, UIResourceManager.GetString(messageKey));
		}

		private void Check<TView>(List<string> errors, TView view, Func<TView, object> presenter, string table,
			Func<TView, bool> showDialog, string messageKeyOrText) where TView : Form
		{
			// A string is first tried as a resource key; when GetString returns null, the string
			// itself is the expected text.
			string expected = UIResourceManager.GetString(messageKeyOrText) ?? messageKeyOrText;
			string name = typeof(TView).Name;
			// Counts distinct undeleted ids, because tables such as PAYMENTSCHEME hold one row per
			// item of a scheme.
			int rows = (int)Count("SELECT COUNT(DISTINCT " + table + "ID) FROM " + table + " WHERE DELFLAG = 0");
			// The returned presenter is not kept; it is built for the view before Show.
			presenter(view);
			view.Show();
			BindingSource source = null;
			// Finds the view's grid source by reflection, and the last non-public BindingSource
			// field found is the one used.
			foreach (FieldInfo field in typeof(TView).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
				if (field.FieldType == typeof(BindingSource))
					source = (BindingSource)field.GetValue(view);
			// Loading completes through the window's messages, so messages are pumped until the
			// source holds a list with the expected count, for up to 20 seconds.
			if (!PumpUntil(() => source.DataSource is System.Collections.IList && source.Count == rows, 20000))
				errors.Add(name + ": " + source.Count + " rows shown, " + rows + " in " + table);

			// The dialog: OK with an empty name gives a message; then the dialog is cancelled.
			List<string> messages = new List<string>();
			bool clicked = false;
			// A Windows Forms timer ticks on this thread even inside the modal loop that
			// showDialog starts, so it can act on the dialog and its message box.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				List<Form> open = new List<Form>();
				foreach (Form form in Application.OpenForms)
					open.Add(form);
				foreach (Form form in open)
				{
					// Only visible forms other than the screen itself are handled.
					if (!form.Visible || form == view)
						continue;
					if (form.GetType().Name.Contains("MessageBox"))
					{
						// The message text comes from a msgbox_text field when the form type has
						// one, and otherwise from the form's title.
						FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
						messages.Add(text == null ? form.Text : (string)text.GetValue(form));
						form.Close();
					}
					else if (form.GetType().Name.StartsWith("AddModify"))
					{
						// The first time the dialog is seen, OK is clicked once; with the name
						// empty, this raises the message.
						if (!clicked)
						{
							clicked = true;
							// Posted: the click's message box runs its own loop, in which this timer ticks again.
							Button ok = (Button)form.Controls.Find("okButton", true)[0];
							form.BeginInvoke((MethodInvoker)delegate { ok.PerformClick(); });
						}
						else if (messages.Count > 0)
						{
							// Once a message has been seen, the dialog is cancelled so that
							// showDialog returns.
							form.DialogResult = DialogResult.Cancel;
							form.Close();
						}
					}
				}
			};
			timer.Start();
			bool result = showDialog(view);
			timer.Stop();
			timer.Dispose();
			// A pass requires that showDialog returned false and that exactly one message, equal
			// to expected, was shown.
			if (result || messages.Count != 1 || messages[0] != expected)
				errors.Add(name + ": " + result + ", messages: " + string.Join(" / ", messages.ToArray()) + "; expected " + expected);
			// The presenter's last calls into the window finish before it closes (a worker left waiting on a
			// closed window's thread would hold the thread pool).
			PumpUntil(() => false, 1000);
			view.Close();
			view.Dispose();
			// Pumping again after Dispose lets the close messages run before the next screen
			// opens.
			PumpUntil(() => false, 1000);
		}

		/// <summary>
		/// Calls DoEvents every 20 ms until the condition holds, and returns false once the time
		/// runs out. With a condition that is never true, it just pumps for the full time.
		/// </summary>
		private static bool PumpUntil(Func<bool> condition, int milliseconds)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			while (!condition())
			{
				if (DateTime.Now > end)
					return false;
				Application.DoEvents();
				Thread.Sleep(20);
			}
			return true;
		}
	}
}
