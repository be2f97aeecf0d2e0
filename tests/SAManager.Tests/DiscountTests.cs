/*
 * Drives the discount, discount offer and offer domains the way their forms do, against the shared
 * fixture database, and checks the stored columns. Each data test takes an update domain from the
 * main form domain, adds a record and saves it, then shows that a second record with the same name
 * is refused with ServerPolicyException. The list domain then loads and filters the records, and
 * an item is deleted through the main domain once its count of linked live records is 0, which
 * leaves DELFLAG at 1. The screen test builds every form on an STA thread, and the last test
 * covers DiscDataConverter's parsing and the field strings it writes.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.GUI.ChildForms;
using Xunit;

namespace SAManager.Tests
{
	/// <summary>
	/// Discounts (DISC) through the domains as DiscForm and UpdateDiscForm call them, their fields written by
	/// DiscDataConverter as UpdateDiscForm assembles them.
	/// </summary>
	[Collection("SAManager")]
	public class DiscountTests
	{
		/// <summary>
		/// Supplies the domains through Manager, plus Execute and Scalar for direct SQL.
		/// </summary>
		private readonly SAManagerFixture fixture;

		public DiscountTests(SAManagerFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void DiscountIsAddedReadBackListedAndDeletedOnlyWhenNoGroupUsesIt()
		{
			IDiscFormDomain main = fixture.Manager.DiscFormDomain;

			// Add, as UpdateDiscForm._SaveData does.
			IUpdateDiscFormDomain update = main.IUpdateDiscFormDomain;
			DiscInfo info = new DiscInfo();
			// -1 marks a new record; the stored id is assigned on save and read back by name
			// below.
			info.DiscId = -1;
			info.DiscName = "Вечерняя";
			// Clauses are joined with ';', giving "10%;S50.00".
			info.DiscVal = DiscDataConverter.AssembleValueFieldFromClauses(new[] { "10%", "S50.00" });
			// One condition clause per value clause, the empty one included, giving "Q(2,);".
			info.DiscCond = DiscDataConverter.AssembleConditionaFieldFromClauses(new[] { "Q(2,)", "" });
			ArrayList times = new ArrayList();
			times.Add(new DiscTime(new TimeSpan(18, 0, 0), new TimeSpan(21, 30, 0)));
			// One time span of 18:00 to 21:30 becomes "1800-2130".
			info.DiscTime = DiscDataConverter.TimesToTimeField(times);
			// Monday and Sunday together become "D17".
			info.DiscDate = DiscDataConverter.DateToDateField(new DiscDate(Days.MONDAY | Days.SUNDAY));
			update.IDiscDomain.IAdd.Add(info);
			update.Save();
			update.Clear();
			object id = fixture.Scalar("SELECT DISCID FROM DISC WHERE DISCNAME = 'Вечерняя'");
			// The column order here is time then date, unlike the editor test.
			Assert.Equal("10%;S50.00|Q(2,);|1800-2130|D17",
				fixture.Scalar("SELECT DISCVAL || '|' || DISCCOND || '|' || DISCTIME || '|' || DISCDATE FROM DISC WHERE DISCID = " + id));

			// The edit window reads it back; another discount may not take its name.
			update = main.IUpdateDiscFormDomain;
			update.IDiscDomain.IShow.LoadRecordIntoDataSet(Convert.ToInt32(id));
			DiscInfo read = update.IDiscDomain.IShow.Source.Value;
			Assert.True(read.RecordWasFound);
			Assert.Equal(Days.MONDAY | Days.SUNDAY, DiscDataConverter.ParseDateField(read.DiscDate).Days);
			Assert.Equal(new[] { "Q(2,)", "" }, DiscDataConverter.SplitConditionFieldToClauses(read.DiscCond));
			// Found with a lower-case name and surrounding spaces, so the name lookup ignores
			// both.
			Assert.True(update.IDiscDomain.GetDiscInfo(" вечерняя ").RecordWasFound);
			DiscInfo twin = read;
			twin.DiscId = -1;
			// Same name under the new-record id: the save is refused.
			update.IDiscDomain.IAdd.Add(twin);
			Assert.Throws<ServerPolicyException>(() => update.Save());
			update.Clear();

			// The list hides a discount whose period is over unless asked to show it.
			fixture.Execute("INSERT INTO DISC (DISCID, DISCNAME, DISCVAL, DISCDATE) VALUES (9101, 'Прошедшая', '5%', '20200101-20201231')");
			IDiscFormShowDiscDomain show = main.IDiscDomain.IShow;
			// With a first argument of false, discounts whose period is over are left out; with
			// true, they are listed.
			show.LoadNotDeletedData(false, 0);
			Assert.Contains("Вечерняя", Names(show.Source, show.DiscNameColumnName));
			Assert.DoesNotContain("Прошедшая", Names(show.Source, show.DiscNameColumnName));
			show.LoadNotDeletedData(true, 0);
			Assert.Contains("Прошедшая", Names(show.Source, show.DiscNameColumnName));

			// A discount a client group uses on a sales area stays; an unused one is deleted.
			fixture.Execute("INSERT INTO SAREACLNTGRP (CLNTGRPID, SAREAID, DISCID) VALUES (9101, 9101, " + id + ")");
			Assert.Equal(1, main.IDiscDomain.GetNumberOfNotDeletedSareaClntGrpRecords(Convert.ToInt32(id)));
			Assert.Equal(0, main.IDiscDomain.GetNumberOfNotDeletedSareaClntGrpRecords(9101));
			main.IDiscDomain.IDelete.Delete(9101);
			main.Save();
			// Deletion sets DELFLAG to 1 rather than removing the row.
			Assert.Equal(1, fixture.Scalar("SELECT DELFLAG FROM DISC WHERE DISCID = 9101"));
			main.Clear();
		}

		[Fact]
		public void DiscountOfferIsAddedAndKeptWhileASalesAreaOfferUsesIt()
		{
			IDiscOfferFormDomain main = fixture.Manager.DiscOfferFormDomain;

			// Add, as UpdateDiscOfferForm saves it.
			IUpdateDiscOfferFormDomain update = main.IUpdateDiscOfferFormDomain;
			DiscOfferInfo info = new DiscOfferInfo();
			info.DiscOfferName = "Молоко -10%";
			info.DiscOfferVal = "10%";
			info.DiscOfferCond = "";
			info.DiscOfferTime = "";
			// A start date with no end date is stored as the start date followed by a trailing
			// '-'.
			info.DiscOfferDate = DiscDataConverter.DateToDateField(new DiscDate(new DateTime(2030, 1, 1), null));
			update.IDiscOfferDomain.IAdd.Add(info);
			update.Save();
			// The name lookup finds the offer from an upper-case name.
			Assert.True(update.IDiscOfferDomain.GetDiscOfferInfo("МОЛОКО -10%").RecordWasFound);
			// The same info is added again, so the duplicate name is refused on save.
			update.IDiscOfferDomain.IAdd.Add(info);
			Assert.Throws<ServerPolicyException>(() => update.Save());
			update.Clear();
			int id = Convert.ToInt32(fixture.Scalar("SELECT DISCOFFERID FROM DISCOFFER WHERE DISCOFFERNAME = 'Молоко -10%'"));
			Assert.Equal("20300101-", fixture.Scalar("SELECT DISCOFFERDATE FROM DISCOFFER WHERE DISCOFFERID = " + id));

			IDiscOfferFormShowDiscOfferDomain show = main.IDiscOfferDomain.IShow;
			show.LoadNotDeletedData(false, 0);
			Assert.Contains("Молоко -10%", Names(show.Source, show.DiscOfferNameColumnName));
			// The count of 1 shows the link is live; once DELFLAG is set on the link, only live
			// links count, and the offer is deleted.
			fixture.Execute("INSERT INTO SAREAOFFER (OFFERID, SAREAID, DISCOFFERID) VALUES (9101, 9101, " + id + ")");
			Assert.Equal(1, main.IDiscOfferDomain.GetNumberOfNotDeletedSareaOfferRecords(id));
			fixture.Execute("UPDATE SAREAOFFER SET DELFLAG = 1 WHERE DISCOFFERID = " + id);
			main.IDiscOfferDomain.IDelete.Delete(id);
			main.Save();
			Assert.Equal(1, fixture.Scalar("SELECT DELFLAG FROM DISCOFFER WHERE DISCOFFERID = " + id));
			main.Clear();
		}

		[Fact]
		public void OfferIsAddedFoundByTheListFilterAndDeleted()
		{
			fixture.Execute("INSERT INTO DISCOFFER (DISCOFFERID, DISCOFFERNAME, DISCOFFERVAL) VALUES (9201, 'Весенняя скидка', '5%')");
			IOfferFormDomain main = fixture.Manager.OfferFormDomain;

			// Add, as UpdateOfferForm saves it.
			IUpdateOfferFormDomain update = main.IUpdateOffer;
			// GetDiscOffers returns id and name pairs, and the discount offer inserted above is
			// among them.
			Assert.Contains(new System.Collections.Generic.KeyValuePair<int, string>(9201, "Весенняя скидка"), update.GetDiscOffers());
			OfferInfo info = new OfferInfo();
			info.OfferName = "Весна";
			info.OfferCode = 5;
			// Links the offer to the discount offer inserted above.
			info.DiscOfferId = 9201;
			update.Add(info);
			update.Save();
			update.Clear();
			OfferInfo twin = new OfferInfo();
			// Differs only in case and surrounding spaces, and is still refused as a duplicate
			// name.
			twin.OfferName = " ВЕСНА ";
			update = main.IUpdateOffer;
			update.Add(twin);
			Assert.Throws<ServerPolicyException>(() => update.Save());
			update.Clear();

			// The list window's filter (OfferForm._LoadData) finds it; nothing names it, so it is deleted.
			string filter = "DELFLAG = 0 AND OFFERNAME LIKE 'Вес%'";
			Assert.Equal(1, main.IOffer.IShow.LoadData(0, filter));
			Assert.Equal(1, main.IOffer.GetNumberOfOfferRecords(filter));
			int id = (int)main.IOffer.IShow.Source.Rows[0][main.IOffer.IShow.OfferIdColumnName];
			// Neither articles nor packs name the offer, so it is deleted.
			Assert.Equal(0, main.IOffer.GetNumberOfNotDeletedArtRecords(id) + main.IOffer.GetNumberOfNotDeletedPackRecords(id));
			main.IOffer.IDelete.Delete(id);
			main.Save();
			Assert.Equal(1, fixture.Scalar("SELECT DELFLAG FROM OFFER WHERE OFFERID = " + id));
			// The filter requires DELFLAG 0, so the deleted offer is no longer loaded.
			Assert.Equal(0, main.IOffer.IShow.LoadData(0, filter));
			main.Clear();
		}

		[Fact]
		public void DiscountAndOfferScreensAreBuilt()
		{
			QuaneRen.MP2003.SAManager.GUI.SAManagerProfile.GetInstance().LoadSettings();
			Exception error = null;
			System.Threading.Thread thread = new System.Threading.Thread(delegate()
			{
				try
				{
					using (Form owner = new Form())
					{
						// The owner's handle is created before the owner is passed to the update
						// forms.
						owner.CreateControl();
						Form[] forms =
						{
							new DiscForm(fixture.Manager.DiscFormDomain),
							new UpdateDiscForm(owner, fixture.Manager.DiscFormDomain.IUpdateDiscFormDomain, UserActionType.Add, -1),
							new DiscOfferForm(fixture.Manager.DiscOfferFormDomain),
							new UpdateDiscOfferForm(owner, fixture.Manager.DiscOfferFormDomain.IUpdateDiscOfferFormDomain, UserActionType.Add, -1),
							new OfferForm(fixture.Manager.OfferFormDomain),
							new UpdateOfferForm(owner, UserActionType.Add, fixture.Manager.OfferFormDomain.IUpdateOffer, -1),
							new ChooseDiscForm(fixture.Manager.DiscFormDomain.IUpdateDiscFormDomain.IUpdateDiscValAndCondFormDomain.IChooseDiscountClientDomain)
						};
						foreach (Form form in forms)
						{
							// Every form must set a caption; form.Name is the message shown on
							// failure.
							Assert.False(string.IsNullOrEmpty(form.Text), form.Name);
							form.Dispose();
						}
					}
				}
				catch (Exception ex)
				{
					error = ex;
				}
			});
			thread.SetApartmentState(System.Threading.ApartmentState.STA);
			thread.Start();
			Assert.True(thread.Join(60000));
			Assert.Null(error);
		}

		[Fact]
		public void ConverterRefusesBrokenFieldsAndKeepsOpenPeriodEnds()
		{
			// A trailing '&' with no operand is refused, and so is an unbalanced parenthesis in
			// the next line.
			Assert.Throws<DiscDataConverterException>(() => DiscDataConverter.ParseCondition("Q(2,)&"));
			Assert.Throws<DiscDataConverterException>(() => DiscDataConverter.ParseCondition("(Q(2,)|C(1)"));
			// A top-level '&' makes the condition CONJUNCTIVE, with the parenthesised '|' as one
			// operand.
			Assert.Equal(DiscConditionType.CONJUNCTIVE, DiscDataConverter.ParseCondition("(Q(2,)|C(1))&T(100,)").Type);
			// A blank string parses to NONE rather than throwing.
			Assert.Equal(DiscConditionType.NONE, DiscDataConverter.ParseCondition(" ").Type);
			Assert.Throws<DiscDataConverterException>(() => DiscDataConverter.ValueToInfoString("10x%"));
			// A time with no end part is refused.
			Assert.Throws<DiscDataConverterException>(() => DiscDataConverter.ParseTime("1800"));

			DiscDate open = DiscDataConverter.ParseDateField("20240301-");
			Assert.Equal(DiscDateType.DateRange, open.Type);
			Assert.Equal(new DateTime(2024, 3, 1), open.StartDate);
			// An open end stays null, and writing the date gives back the same text.
			Assert.Null(open.EndDate);
			Assert.Equal("20240301-", DiscDataConverter.DateToDateField(open));
			// A date with neither end is written as an empty field.
			Assert.Equal("", DiscDataConverter.DateToDateField(new DiscDate(null, null)));
			// A field with only an end date counts as overdue on the day after that end; a
			// days-of-week field does not.
			Assert.True(DiscDataConverter.IsOverdue("-20240301", new DateTime(2024, 3, 2)));
			Assert.False(DiscDataConverter.IsOverdue("D135", new DateTime(2024, 3, 2)));
		}

		/// <summary>
		/// Collects one column from every row of the view; the cast to string fails on a null
		/// (DBNull) value.
		/// </summary>
		private static System.Collections.Generic.List<string> Names(DataView view, string column)
		{
			System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
			foreach (DataRowView row in view)
				names.Add((string)row[column]);
			return names;
		}
	}
}
