using System;
using System.Collections;
using System.Data;
using QuaneRen.MP2003.SAManager.Domain;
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
			info.DiscId = -1;
			info.DiscName = "Вечерняя";
			info.DiscVal = DiscDataConverter.AssembleValueFieldFromClauses(new[] { "10%", "S50.00" });
			info.DiscCond = DiscDataConverter.AssembleConditionaFieldFromClauses(new[] { "Q(2,)", "" });
			ArrayList times = new ArrayList();
			times.Add(new DiscTime(new TimeSpan(18, 0, 0), new TimeSpan(21, 30, 0)));
			info.DiscTime = DiscDataConverter.TimesToTimeField(times);
			info.DiscDate = DiscDataConverter.DateToDateField(new DiscDate(Days.MONDAY | Days.SUNDAY));
			update.IDiscDomain.IAdd.Add(info);
			update.Save();
			update.Clear();
			object id = fixture.Scalar("SELECT DISCID FROM DISC WHERE DISCNAME = 'Вечерняя'");
			Assert.Equal("10%;S50.00|Q(2,);|1800-2130|D17",
				fixture.Scalar("SELECT DISCVAL || '|' || DISCCOND || '|' || DISCTIME || '|' || DISCDATE FROM DISC WHERE DISCID = " + id));

			// The edit window reads it back; another discount may not take its name.
			update = main.IUpdateDiscFormDomain;
			update.IDiscDomain.IShow.LoadRecordIntoDataSet(Convert.ToInt32(id));
			DiscInfo read = update.IDiscDomain.IShow.Source.Value;
			Assert.True(read.RecordWasFound);
			Assert.Equal(Days.MONDAY | Days.SUNDAY, DiscDataConverter.ParseDateField(read.DiscDate).Days);
			Assert.Equal(new[] { "Q(2,)", "" }, DiscDataConverter.SplitConditionFieldToClauses(read.DiscCond));
			Assert.True(update.IDiscDomain.GetDiscInfo(" вечерняя ").RecordWasFound);
			DiscInfo twin = read;
			twin.DiscId = -1;
			update.IDiscDomain.IAdd.Add(twin);
			Assert.Throws<ServerPolicyException>(() => update.Save());
			update.Clear();

			// The list hides a discount whose period is over unless asked to show it.
			fixture.Execute("INSERT INTO DISC (DISCID, DISCNAME, DISCVAL, DISCDATE) VALUES (9101, 'Прошедшая', '5%', '20200101-20201231')");
			IDiscFormShowDiscDomain show = main.IDiscDomain.IShow;
			show.LoadNotDeletedData(false, 0);
			Assert.Equal(1, show.Source.Count);
			show.LoadNotDeletedData(true, 0);
			Assert.Equal(2, show.Source.Count);

			// A discount a client group uses on a sales area stays; an unused one is deleted.
			fixture.Execute("INSERT INTO SAREACLNTGRP (CLNTGRPID, SAREAID, DISCID) VALUES (1, 1, " + id + ")");
			Assert.Equal(1, main.IDiscDomain.GetNumberOfNotDeletedSareaClntGrpRecords(Convert.ToInt32(id)));
			Assert.Equal(0, main.IDiscDomain.GetNumberOfNotDeletedSareaClntGrpRecords(9101));
			main.IDiscDomain.IDelete.Delete(9101);
			main.Save();
			Assert.Equal(1, fixture.Scalar("SELECT DELFLAG FROM DISC WHERE DISCID = 9101"));
			main.Clear();
		}

		[Fact]
		public void ConverterRefusesBrokenFieldsAndKeepsOpenPeriodEnds()
		{
			Assert.Throws<DiscDataConverterException>(() => DiscDataConverter.ParseCondition("Q(2,)&"));
			Assert.Throws<DiscDataConverterException>(() => DiscDataConverter.ParseCondition("(Q(2,)|C(1)"));
			Assert.Equal(DiscConditionType.CONJUNCTIVE, DiscDataConverter.ParseCondition("(Q(2,)|C(1))&T(100,)").Type);
			Assert.Equal(DiscConditionType.NONE, DiscDataConverter.ParseCondition(" ").Type);
			Assert.Throws<DiscDataConverterException>(() => DiscDataConverter.ValueToInfoString("10x%"));
			Assert.Throws<DiscDataConverterException>(() => DiscDataConverter.ParseTime("1800"));

			DiscDate open = DiscDataConverter.ParseDateField("20240301-");
			Assert.Equal(DiscDateType.DateRange, open.Type);
			Assert.Equal(new DateTime(2024, 3, 1), open.StartDate);
			Assert.Null(open.EndDate);
			Assert.Equal("20240301-", DiscDataConverter.DateToDateField(open));
			Assert.Equal("", DiscDataConverter.DateToDateField(new DiscDate(null, null)));
			Assert.True(DiscDataConverter.IsOverdue("-20240301", new DateTime(2024, 3, 2)));
			Assert.False(DiscDataConverter.IsOverdue("D135", new DateTime(2024, 3, 2)));
		}
	}
}
