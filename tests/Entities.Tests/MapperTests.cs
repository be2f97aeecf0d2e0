/*
 * Round-trips a client and a discount card through their mappers: each entity goes into a one-row
 * DataTable and is built back from that row, and every field must come through unchanged.
 */
using System;
using System.Linq;
using QuaneRen.MP2003.DbMappers;
using QuaneRen.MP2003.Entities;
using Xunit;

namespace Entities.Tests
{
	public class MapperTests
	{
		[Fact]
		public void ClientSurvivesCreateTableAndCreateFromRow()
		{
			// The leap-day birthday and the null phone check that dates and nulls pass through the
			// row unchanged.
			Client client = new Client(42, 3, 17, "Ivanov", new DateTime(1980, 2, 29), true, 9, "ivanov@example.org", null, null);

			Client back = ClientMapper.CreateFromRow(ClientMapper.CreateTable(client, 0).Rows[0], null);

			Assert.Equal(42, back.ClientID);
			Assert.Equal(3, back.ClientGroupID);
			Assert.Equal(17, back.CompanyId);
			Assert.Equal("Ivanov", back.ClientName);
			Assert.Equal(new DateTime(1980, 2, 29), back.ClientBirthday);
			Assert.True(back.Locked);
			Assert.Equal(9, back.UpdateNumber);
			Assert.Equal("ivanov@example.org", back.Email);
			Assert.Null(back.Phone);
		}

		[Fact]
		public void DCardSurvivesCreateTableAndCreateFromTable()
		{
			DCard card = new DCard("C-7", 42, "2000007", "Silver", "0042", true, true, 11);

			DCard back = Assert.Single(DCardMapper.CreateFromTable(DCardMapper.CreateTable(card, 0)));

			Assert.Equal("C-7", back.CardID);
			Assert.Equal(42, back.ClientID);
			Assert.Equal("2000007", back.CardCode);
			Assert.Equal("Silver", back.CardName);
			Assert.Equal("0042", back.PinCode);
			Assert.True(back.IsPayment);
			Assert.True(back.Locked);
		}
	}
}
