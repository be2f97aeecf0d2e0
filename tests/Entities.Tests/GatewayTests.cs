/*
 * Loads and saves entities through the gateways on the shared EntityDatabase fixture, seeding each
 * test's tables with database.Fill before building a gateway on the fixture's context manager.
 * Each gateway gets a permission checker that allows everything, so only the data decides the
 * results. The tests cover filtering of deleted rows, nested loads of units, barcodes, property
 * groups and price levels, key numbering on save, and null or empty results for IDs that do not
 * exist.
 */
using System;
using System.Data;
using System.Linq;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DbAccess;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;
using Xunit;

namespace Entities.Tests
{
	/// <summary>
	/// Entities loaded and saved through the 056 gateways on PostgreSQL.
	/// </summary>
	public class GatewayTests : IClassFixture<EntityDatabase>
	{
		readonly EntityDatabase database;
		readonly AllowAllPermissionChecker checker = new AllowAllPermissionChecker();

		public GatewayTests(EntityDatabase database)
		{
			this.database = database;
		}

		void FillPacks()
		{
			// Both pack tests call this, so it seeds every table the pack load reaches, including
			// the property tables reached through PROPERTYGRPID 7.
			database.Fill(new string[] { "UNIT", "PACK", "EXBARC", "PROPERTYGRP", "STRINGS", "STRPROPERTY", "NUMBERS", "NUMPROPERTY", "BINARYDATA", "BINPROPERTY" },
				"insert into UNIT values (1, 'kg', 'kilogram', 0, 0), (2, 'pc', 'piece', 1, 0)",
				// article 10: pack 100 (kg, default, property group 7), pack 101 deleted, pack 102 of a deleted unit
				"insert into PACK (PACKID, ARTID, BARCID, TAREID, UNITID, PROPERTYGRPID, PACKNAME, PACKQUANT, QUANTMASK, PACKSHELFLIFE, PACKDTYPE, ISDEFAULT, DELFLAG, UPDATENUM) values " +
				"(100, 10, null, null, 1, 7, 'Sugar 1 kg', 1000, 3, 365, 1, 1, 0, 5), " +
				"(101, 10, null, null, 1, null, 'Sugar old', 1000, 3, 365, 1, 0, 1, 5), " +
				"(102, 10, null, null, 2, null, 'Sugar piece', 1, 0, 365, 0, 0, 0, 5), " +
				"(103, 11, 4, null, 1, null, 'Salt', 500, 3, 0, 1, 1, 0, 5)",
				"insert into EXBARC (EXBARCID, PACKID, EXBARCBODY, EXBARCTYPE, DELFLAG) values (1, 100, '4810000000017', 'EAN13', 0), (2, 100, '4810000000024', 'EAN13', 1), (3, 103, '4810000000031', 'EAN13', 0)",
				"insert into PROPERTYGRP (PROPERTYGRPID, PROPERTYGRPNAME) values (7, 'Sweets')",
				"insert into STRINGS (STRINGID, STRINGNAME, STRINGVALUE) values (70, 'packs', '100;101'), (71, 'unknown', 'x')",
				// key 2 is AlternativePackList; key 99 is no known string property and is skipped
				"insert into STRPROPERTY (PROPERTYGRPID, STRINGID, STRPROPERTYKEY) values (7, 70, 2), (7, 71, 99)",
				"insert into NUMBERS (NUMBERID, NUMBERNAME, NUMBERVALUE) values (80, 'age', 18)",
				"insert into NUMPROPERTY (PROPERTYGRPID, NUMBERID, NUMPROPERTYKEY) values (7, 80, 14)",
				"insert into BINARYDATA (BINARYDATAID, BINARYDATANAME, BINARYDATAVALUE) values (90, 'config', '\\x7b7d')",
				"insert into BINPROPERTY (PROPERTYGRPID, BINARYDATAID, BINPROPERTYKEY) values (7, 90, 3)");
		}

		[Fact]
		public void PackGatewayLoadsTheLivePacksOfAnArticleWithUnitBarcodesAndProperties()
		{
			FillPacks();
			PackGateway gateway = new PackGateway(database.ContextManager, checker);

			Pack[] packs = gateway.LoadByArtId(10);

			// Single proves both filters at once: pack 101 is dropped by its own DELFLAG and pack
			// 102 through its unit.
			Pack pack = Assert.Single(packs);
			Assert.Equal(100, pack.DbId);
			Assert.Equal("Sugar 1 kg", pack.PackName);
			Assert.True(pack.IsDefault);
			Assert.Null(pack.BarcId);
			Assert.Equal("kilogram", pack.Unit.UnitFullName);
			// Of pack 100's two barcodes, the one with DELFLAG 1 is dropped.
			ExBarc barcode = Assert.Single(pack.ExBarcs);
			Assert.Equal("4810000000017", barcode.ExBarcBody);

			PropertyGrp group = pack.PropertyGrp;
			Assert.Equal("Sweets", group.Name);
			// Only key 2 maps to a string property, so the group holds one; 18 comes through
			// numeric key 14 as Age, and the bytea hex value becomes the two bytes under key 3.
			Assert.Equal("100;101", Assert.Single(group.StringProperties).Value.Value);
			Assert.Equal(18, group.NumberProperties[SyncConst.NumProperty.PropertyKey.Age].Value);
			Assert.Equal(new byte[] { 0x7b, 0x7d }, group.BinaryProperties[SyncConst.BinaryProperty.PropertyKey.OnlineAPIConfig].Value);
		}

		[Fact]
		public void DCardGatewayFindsACardByCodeButNotADeletedOne()
		{
			database.Fill(new string[] { "DCARD" },
				"insert into DCARD (DCARDID, CLNTID, DCARDCODE, DCARDNAME, PINCODE, ISPAYMENT, LOCKED, DELFLAG, UPDATENUM) values " +
				"('C-1', 5, '2000001', 'Gold', '1234', 1, 0, 0, 3), ('C-2', 6, '2000002', 'Old', null, 0, 1, 1, 3)");
			DCardGateway gateway = new DCardGateway(database.ContextManager, checker);

			DCard card = gateway.LoadByCode("2000001");

			Assert.Equal("C-1", card.CardID);
			Assert.Equal(5, card.ClientID);
			Assert.Equal("Gold", card.CardName);
			Assert.Equal("1234", card.PinCode);
			Assert.True(card.IsPayment);
			Assert.False(card.Locked);
			// A card whose DELFLAG is 1 is not found by code, and the result is null rather than
			// an exception.
			Assert.Null(gateway.LoadByCode("2000002"));
		}

		[Fact]
		public void SAreaGatewayLoadsASalesAreaAndItsPriceLevel()
		{
			database.Fill(new string[] { "SAREA", "PRCLEVEL", "SAREAPRC" },
				"insert into SAREA (SAREAID, PRCLEVELID, CASHPROFILEID, FIRMID, SAREANAME, CURRENCYID, ASKPINCODE) values (3, 2, 1, 4, 'Shop 3', null, 1)",
				"insert into PRCLEVEL (PRCLEVELID, PRCLEVELNAME, PRCLEVELKEY) values (2, 'Retail', null)",
				"insert into SAREAPRC (SAREAID, PRCLEVELID) values (3, 2), (5, 2)");
			SAreaGateway gateway = new SAreaGateway(database.ContextManager, checker);

			SArea sarea = gateway.Load(3);

			Assert.Equal("Shop 3", sarea.SAreaName);
			Assert.Equal(4, sarea.FirmID);
			// A null CURRENCYID stays null, and ASKPINCODE 1 reads as true.
			Assert.Null(sarea.CurrencyID);
			Assert.True(sarea.AskPINCode);
			Assert.Equal("Retail", sarea.PriceLevel.PrcLevelName);
			Assert.Null(sarea.PriceLevel.PrcLevelKey);
			// SAreaPrcList holds every SAREAPRC row of price level 2, including area 5, which has
			// no SAREA row; sorting makes the check independent of load order.
			Assert.Equal(new int[] { 3, 5 }, sarea.PriceLevel.SAreaPrcList.Select(p => p.SAreaID).OrderBy(i => i).ToArray());
		}

		[Fact]
		public void LocalRequestGatewaySavesARequestWithItsItems()
		{
			database.Fill(new string[] { "LOCALREQUEST", "LOCALREQUESTITEMS" });
			LocalRequestGateway gateway = new LocalRequestGateway(database.ContextManager, checker);

			// CreateNew gives out a request ID before Save, so the second CreateNew, never saved,
			// still takes the next number.
			LocalRequest request = gateway.CreateNew(3, 12);
			request.RequestType = (int)RequestType.SetCard;
			request.TargetSystem = 4;
			request.AddRequestItem(new RequestItem(1, 5));
			request.AddRequestItem(new RequestItem(2, "C-1"));
			gateway.Save(request);
			LocalRequest next = gateway.CreateNew(3, 12);

			Assert.Equal(request.RequestID + 1, next.RequestID);
			DataRow row = Assert.Single(database.Db.GetDir("LOCALREQUEST").Rows.Cast<DataRow>());
			Assert.Equal(request.RequestID, Convert.ToInt32(row["REQUESTID"]));
			Assert.Equal((int)RequestType.SetCard, Convert.ToInt32(row["REQUESTTYPE"]));
			Assert.Equal(4, Convert.ToInt32(row["TARGETSYSTEM"]));
			// ITEMSCOUNT comes from the two items added, and REQUESTTIME is stored as a
			// yyyyMMddHHmmss string.
			Assert.Equal(2, Convert.ToInt32(row["ITEMSCOUNT"]));
			Assert.Equal(request.RequestTime.ToString("yyyyMMddHHmmss"), row["REQUESTTIME"]);
			DataTable items = database.Db.GetDir("LOCALREQUESTITEMS", 0, "", "REQUESTKEY");
			// Items are read ordered by REQUESTKEY, so key 1 comes before key 2; REQUESTVAL is
			// text, which is why the integer 5 reads back as "5".
			Assert.Equal(new string[] { "5", "C-1" }, items.Rows.Cast<DataRow>().Select(r => (string)r["REQUESTVAL"]).ToArray());
			Assert.All(items.Rows.Cast<DataRow>(), r => Assert.Equal(request.RequestID, Convert.ToInt32(r["REQUESTID"])));
		}

		[Fact]
		public void LoadsByIdsThatDoNotExistGiveNullOrEmpty()
		{
			FillPacks();

			// List loads give an empty array for an unknown ID, and single loads give null.
			Assert.Empty(new PackGateway(database.ContextManager, checker).LoadByArtId(999));
			Assert.Null(new PackGateway(database.ContextManager, checker).LoadById(999));
			Assert.Null(new DCardGateway(database.ContextManager, checker).LoadByCode("no such card"));
			Assert.Null(new SAreaGateway(database.ContextManager, checker).Load(999));
			Assert.Null(new PropertyGrpGateway(database.ContextManager, checker).Load(999));
		}
	}
}
