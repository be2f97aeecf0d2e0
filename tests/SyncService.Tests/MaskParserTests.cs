/*
 * Exercises MaskParser with the GOODS-to-ART mask built by PumpDatabases.GoodsToArtMask. The tests
 * save and reopen that mask and turn a GOODS row into an ART row. They also add a back dir fed
 * from ART to convert in the other direction, and check that a missing file raises MPException.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Mask;
using Xunit;

namespace SyncService.Tests
{
	public class MaskParserTests
	{
		[Fact]
		public void AMaskSavedOpensWithItsDirsFieldsAndLinks()
		{
			// The mask is saved next to the test binaries and reopened, so everything asserted
			// below comes from the file rather than from the object that built it.
			string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "qr_datapump_roundtrip.msk");
			PumpDatabases.GoodsToArtMask().Save(file);

			MaskParser parser = new MaskParser();
			parser.Open(file);

			// ART has nine front fields against the four back fields of GOODS; ARTNAME's linked
			// back field is NAME.
			MaskDataset.FrontDirsRow art = parser.Mask.FrontDirs.FindByFrontDirName("ART");
			Assert.Equal("GOODS", art.BackDirName);
			Assert.Equal(9, art.GetFrontFieldsRows().Length);
			Assert.Equal(4, parser.Mask.BackDirs.FindByBackDirName("GOODS").GetBackFieldsRows().Length);
			foreach (MaskDataset.FrontFieldsRow field in art.GetFrontFieldsRows())
			{
				if (field.FieldName == "ARTNAME")
					Assert.Equal("NAME", field.BackFieldsRow.FieldName);
			}
			// A freshly opened mask has no pending changes and equals its own file; TAXGRPID takes
			// a default value, while ARTNAME does not.
			Assert.False(parser.Mask.HasChanges());
			Assert.True(MaskParser.IsMaskEquals(parser.Mask, file));
			Assert.True(parser.IsUseDefaultField("ART", "TAXGRPID"));
			Assert.False(parser.IsUseDefaultField("ART", "ARTNAME"));
			Assert.Equal(9, parser.GetFrontDirFields("ART").Count);
		}

		[Fact]
		public void BackRowsBecomeArtRowsByTheMask()
		{
			MaskParser parser = PumpDatabases.GoodsToArtMask();
			DataTable goods = new DataTable("GOODS");
			goods.Columns.Add("code", typeof(int));
			goods.Columns.Add("name", typeof(string));
			goods.Columns.Add("groupcode", typeof(int));
			goods.Columns.Add("recnum", typeof(int));
			goods.Columns.Add("mask_updatenum", typeof(int));
			// In column order: code 7, name Tea, groupcode 3, recnum 5, mask_updatenum 12.
			goods.Rows.Add(7, "Tea", 3, 5, 12);

			// The result has all nine ART columns. Linked ones copy the GOODS values, TAXGRPID
			// gets its default 1, and OFFERID, which receives nothing, is DBNull.
			DataTable art = parser.ParseTableForRead(goods, "ART");

			Assert.Equal("ART", art.TableName);
			Assert.Equal(9, art.Columns.Count);
			DataRow row = art.Rows[0];
			Assert.Equal(7, row["ARTID"]);
			Assert.Equal("Tea", row["ARTSNAME"]);
			Assert.Equal(1, row["TAXGRPID"]);
			Assert.Equal(DBNull.Value, row["OFFERID"]);
			// UPDATENUM takes the pump's update number, not the back's record number.
			Assert.Equal(12, row["UPDATENUM"]);
		}

		[Fact]
		public void ASalesTableIsWrittenFromItsFrontDir()
		{
			MaskParser parser = PumpDatabases.GoodsToArtMask();
			// ARTOUT is a new back dir whose rows come from front dir ART; CODE is linked to
			// ARTID, while SHOP has no link and takes its default S1.
			parser.AddBackDir("ARTOUT", true);
			parser.SetBackSourceDir("ARTOUT", "ART");
			MaskDataset.BackFieldsRow code = parser.NewBackField("ARTOUT");
			code.FieldName = "CODE";
			code.FieldType = MaskParser.FieldTypeInteger;
			code.FrontFieldId = FrontFieldId(parser, "ARTID");
			MaskDataset.BackFieldsRow shop = parser.NewBackField("ARTOUT");
			shop.FieldName = "SHOP";
			shop.FieldType = MaskParser.FieldTypeString;
			shop.UseDefault = true;
			shop.Default = "S1";

			// Maps each back dir written to its source front dir; only ARTOUT is present.
			Hashtable dirs = parser.GetDirsForWrite();
			DataTable art = parser.CreateEmptyDirForRead("ART");
			// This row's ARTID is 5, which reaches the back row as CODE.
			art.Rows.Add(5, 5, "Tea", "Tea", 3, DBNull.Value, 1, 0, 4);
			DataTable back = parser.ParseTableForWrite(art, "ARTOUT");

			Assert.Equal("ART", dirs["ARTOUT"]);
			Assert.Single(dirs);
			Assert.Equal(5, back.Rows[0]["CODE"]);
			Assert.Equal("S1", back.Rows[0]["SHOP"]);
			Assert.False(parser.IgnoredSalesDirs.Contains("ART"));
		}

		[Fact]
		public void AMissingMaskFileIsReported()
		{
			MaskParser parser = new MaskParser();

			Assert.Throws<MPException>(() => parser.Open(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "qr_datapump_none.msk")));
		}

		/// <summary>
		/// Searches the front fields of all front dirs and returns the first one with the name;
		/// throws ArgumentException carrying the name when none matches.
		/// </summary>
		static int FrontFieldId(MaskParser parser, string name)
		{
			foreach (MaskDataset.FrontFieldsRow field in parser.Mask.FrontFields.Rows)
			{
				if (field.FieldName == name) return field.FrontFieldId;
			}
			throw new ArgumentException(name);
		}
	}
}
