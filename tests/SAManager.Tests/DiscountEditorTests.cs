/*
 * Checks that the editor's Disc and Bonus models, saved through DiscGate and BonusGate, write the
 * text fields the till's parser reads, and that the gates load them back into the same model. The
 * first test builds a two-part discount, compares the stored DISC fields, parses the same strings
 * with the till parser and reloads the discount by name. The second covers the bonus mark, a
 * manual-input discount with unlimited values that is written back unchanged, and a surcharge that
 * is refused before anything is written. The third builds the screens, the editor and the
 * condition panel on an STA thread and reports any exception back to the test thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode;
using QuaneRen.MP2003.DataControls.SqlServer.DiscountHandling;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.BonusManagement;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscManagement;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscOfferManagement;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.DiscountEditor;
using Xunit;
using TillParser = QuaneRen.MP2003.CashDesk.Discount.DiscParser.DiscountParser;
using TillData = QuaneRen.MP2003.CashDesk.Discount.DiscParser.DiscountDBData;
using TillValueType = QuaneRen.MP2003.CashDesk.Discount.DiscParser.DiscValueType;

namespace SAManager.Tests
{
	/// <summary>
	/// The discount editor's model (AddModifyDiscount edits it; DiscPresenter/BonusPresenter save it through the
	/// gates): what it writes to DISC and BONUS is what the till's DiscountParser (141) reads.
	/// </summary>
	[Collection("SAManager")]
	public class DiscountEditorTests
	{
		/// <summary>
		/// Supplies Scalar and Execute against the database the gates write to.
		/// </summary>
		private readonly SAManagerFixture fixture;

		public DiscountEditorTests(SAManagerFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void EditedDiscountIsSavedInTheTillsFormatAndReadBackForTheEditor()
		{
			// As AddModifyDiscount does: parts added, value, days, time and condition set.
			Disc disc = new Disc();
			disc.Name = "Ред-вечер";
			// The order of parts in this list is the order of the ';'-separated slots in every
			// stored field.
			DiscountList parts = disc.DiscountParser.DiscountList;
			DiscInfo percent = parts.AddNewEmptyDiscInfo(DiscValueType.AmountPercent);
			// Percent(1000) is stored as "10%", and Percent(250) below as "2.5%", so the value
			// counts hundredths of a percent.
			percent.Value.PercentValue = new Percent(1000);
			// Only a part whose date is not empty writes one; the sum part keeps its empty date
			// and leaves an empty slot before the ';'.
			percent.Date.IsEmpty = false;
			percent.Date.Type = DiscDateType.DaysOfWeek;
			// Monday and Sunday together are stored as "D17".
			percent.Date.Monday = true;
			percent.Date.Sunday = true;
			percent.Time.IsEmpty = false;
			percent.Time.BeginTime = new TimeSpan(18, 0, 0);
			percent.Time.EndTime = new TimeSpan(21, 30, 0);
			// The string is parsed into a node tree; adding group 2 to the parsed object makes the
			// stored condition "G(1,2)", so the gate writes from the tree, not from the string set
			// here.
			percent.Condition.ConditionString = "G(1)";
			((ClientGroupConditionBase)percent.Condition.RootNode.ExpressionObject).Groups.Add(2);
			DiscInfo sum = parts.AddNewEmptyDiscInfo(DiscValueType.AmountMoney);
			// Money(5000L) is stored as "S50.00", an amount in hundredths.
			sum.Value.MoneyValue = new Money(5000L);
			// Moving the sum ahead of the percent part puts "S50.00" first and gives the empty
			// date, condition and time slots the first position.
			parts.MoveUp(sum);

			DiscGate gate = new DiscGate();
			gate.Add(disc);
			// Four fields joined by '|' in one query; within each field, the slots follow the part
			// order set above.
			Assert.Equal("S50.00;10%|;G(1,2)|;D17|;1800-2130",
				fixture.Scalar("SELECT DISCVAL || '|' || DISCCOND || '|' || DISCDATE || '|' || DISCTIME FROM DISC WHERE DISCID = " + disc.Id));

			// The till reads the same records.
			TillData data = new TillData();
			// The till's data object is filled by hand with exactly the strings stored above.
			data.Value = "S50.00;10%";
			data.Condition = ";G(1,2)";
			data.Date = ";D17";
			data.Time = ";1800-2130";
			TillParser till = new TillParser(data);
			// "S" parses as AbsSumma and "%" as Percent, at the same indices as the stored order.
			Assert.Equal(TillValueType.AbsSumma, till.DiscountList[0].Value.Type);
			Assert.Equal(TillValueType.Percent, till.DiscountList[1].Value.Type);
			Assert.True(till.DiscountList[1].Date.CheckDayOfWeek(DayOfWeek.Sunday));
			Assert.Equal("G(1,2)", till.DiscountList[1].Condition.ToString());

			// The screen lists it by name and the editor gets its records back.
			List<Disc> found = gate.GetDiscObjects(false, "ред-вечер");
			Disc read = Assert.Single(found);
			// TimeString formats the time field, empty first slot included, as "; 18:00 - 21:30".
			Assert.Equal("; 18:00 - 21:30", read.TimeString);
			List<DiscInfo> readParts = read.DiscountParser.DiscountList;
			Assert.Equal(2, readParts.Count);
			Assert.Equal(DiscValueType.AmountMoney, readParts[0].Value.Type);
			// 5000 is the same hundredths amount that was given to Money.
			Assert.Equal(5000, readParts[0].Value.MoneyValue.Amount);
			// The sum part was saved without a date and comes back with an empty one.
			Assert.True(readParts[0].Date.IsEmpty);
			Assert.True(readParts[1].Date.Monday && readParts[1].Date.Sunday && !readParts[1].Date.Friday);
			Assert.Equal(new TimeSpan(21, 30, 0), readParts[1].Time.EndTime);
			Assert.IsType<ClientGroupCondition>(readParts[1].Condition.RootNode.ExpressionObject);
		}

		[Fact]
		public void BonusIsWrittenWithTheBonusMarkAndAValueTheTillCannotReadIsRefused()
		{
			Bonus bonus = new Bonus();
			bonus.Name = "Ред-бонус";
			bonus.DiscountParser.DiscountList.AddNewEmptyDiscInfo(DiscValueType.AmountPercent).Value.PercentValue = new Percent(250);
			new BonusGate().Add(bonus);
			// A bonus value is written with a leading "B", here "B2.5%", which the till parses as
			// BonusPercent.
			Assert.Equal("B2.5%", fixture.Scalar("SELECT BONUSVAL FROM BONUS WHERE BONUSID = " + bonus.Id));
			Assert.Equal(TillValueType.BonusPercent, new TillParser(new TillData { Value = "B2.5%" }).DiscountList[0].Value.Type);

			// A manual-input discount without limits ("*") is edited and written back as it was.
			fixture.Execute("INSERT INTO DISC (DISCID, DISCNAME, DISCVAL, DISCMANUALINP) VALUES (9201, 'Ред-ручная', '*%;S*', 1)");
			Disc manual = Assert.Single(new DiscGate().GetDiscObjects(false, "ред-ручная"));
			Assert.True(manual.DiscountParser.IsManualInput);
			Assert.True(manual.DiscountParser.DiscountList[0].Value.IsUnlimited);
			// Even after a money value of 0 is set on the unlimited second part, the saved field
			// still reads "*%;S*" and the manual-input flag stays 1.
			manual.DiscountParser.DiscountList[1].Value.MoneyValue = new Money(0L);
			manual.Name = "Ред-ручная 2";
			new DiscGate().Modify(manual);
			Assert.Equal("*%;S*|1", fixture.Scalar("SELECT DISCVAL || '|' || DISCMANUALINP FROM DISC WHERE DISCID = 9201"));

			// A surcharge has no format the till reads: nothing is written.
			Disc surcharge = new Disc();
			surcharge.Name = "Ред-наценка";
			surcharge.DiscountParser.DiscountList.AddNewEmptyDiscInfo(DiscValueType.IncreasingMoney);
			Assert.Throws<DiscountFormatException>(() => new DiscGate().Add(surcharge));
			// A count of 0 shows that Add threw before any row was written.
			Assert.Equal(0L, Convert.ToInt64(fixture.Scalar("SELECT COUNT(*) FROM DISC WHERE DISCNAME = 'Ред-наценка'")));
		}

		[Fact]
		public void DiscountScreensEditorAndConditionPanelsAreBuilt()
		{
			// Loads the profile settings before any of the forms below is built.
			QuaneRen.MP2003.SAManager.GUI.SAManagerProfile.GetInstance().LoadSettings();
			Exception error = null;
			// Windows Forms controls are built on an STA thread of their own; any exception,
			// including a failed assertion inside, is kept in error and checked once the thread
			// has ended.
			Thread thread = new Thread(delegate()
			{
				try
				{
					Form[] forms = { new DiscView(), new DiscOfferView(), new BonusView() };
					AddModifyDiscount editor = new AddModifyDiscount(forms[0], "Скидка", false);
					new AddModifyDiscountPresenter(editor);
					DiscConditionPanel panel = new DiscConditionPanel(false);
					// Each condition kind with a panel gets it (their resources are read then); others show as text.
					foreach (string condition in new[] { "G(1)", "C(100,200)", "N(1,{W,1000:5})", "E(1,{W,1000:gold})", "Q(2,)" })
					{
						DiscCondition parsed = new DiscCondition();
						parsed.ConditionString = condition;
						panel.ExpressionObject = parsed.RootNode.ExpressionObject;
						// The string is read back after the panel has received the node, so
						// showing a condition in the panel must not change it.
						Assert.Equal(condition, parsed.ConditionString);
					}
					panel.Dispose();
					editor.Dispose();
					foreach (Form form in forms)
						form.Dispose();
				}
				catch (Exception ex)
				{
					error = ex;
				}
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			// Join returns false if the thread has not finished within 60 seconds.
			Assert.True(thread.Join(60000));
			Assert.Null(error);
		}
	}
}
