/*
 * Builds masks in memory through MaskParser and typed MaskDataset rows, and checks them with
 * CheckForm.Check, which returns an array of error strings that is empty for a consistent mask.
 * The tests cover a save and open round trip of a back directory linked to a front field, the
 * errors for an unlinked field and for mismatched field types, a sales back directory that needs a
 * front directory, and UpdateMask merging new front fields into a mask and reporting them.
 */
using System;
using System.IO;
using QuaneRen.MP2003.Mask;
using Xunit;

namespace ScaleManager.Tests
{
	/// <summary>
	/// The mask as 073 edits it: its dialogs write these rows through MaskParser (AddBackDir, NewBackField,
	/// the front field's link of SynchroArticleFields), CheckForm checks it, MainForm saves and opens it.
	/// </summary>
	public class MaskEditorTests
	{
		/// <summary>
		/// Common start of every test: one front directory ART with a single integer field ARTID
		/// that uses no default and has no source yet; the row is handed back through artId so the
		/// test can link it later.
		/// </summary>
		static MaskParser GoodsMask(out MaskDataset.FrontFieldsRow artId)
		{
			MaskParser parser = new MaskParser();
			parser.Mask.FrontDirs.AddFrontDirsRow("ART", "Товары", false, null);
			artId = (MaskDataset.FrontFieldsRow)parser.Mask.FrontFields.NewRow();
			artId.FrontDirName = "ART";
			artId.FieldName = "ARTID";
			artId.FieldType = MaskParser.FieldTypeInteger;
			artId.UseDefault = false;
			parser.Mask.FrontFields.Rows.Add(artId);
			return parser;
		}

		[Fact]
		public void ABackDirAndFieldAddedAndLinkedAreSavedAndOpenAgain()
		{
			MaskDataset.FrontFieldsRow artId;
			MaskParser parser = GoodsMask(out artId);
			// AddBackDir, then EditFieldForm on NewBackField, then SynchroArticleFields links ARTID to it
			parser.AddBackDir("GOODS", false);
			MaskDataset.BackFieldsRow code = parser.NewBackField("GOODS");
			code.FieldName = "CODE";
			code.FieldType = MaskParser.FieldTypeInteger;
			parser.SetFrontSourceDir("ART", "GOODS");
			// The link is made by id: the front field stores the back field's BackFieldId, which
			// the reopened mask resolves with FindByBackFieldId.
			artId.BackFieldId = code.BackFieldId;
			Assert.Empty(CheckForm.Check(parser.Mask));

			string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "qr_sc_goods.msk");
			parser.Save(file);
			MaskParser reopened = new MaskParser();
			reopened.Open(file);

			MaskDataset.FrontDirsRow art = reopened.Mask.FrontDirs.FindByFrontDirName("ART");
			Assert.Equal("GOODS", art.BackDirName);
			MaskDataset.FrontFieldsRow field = art.GetFrontFieldsRows()[0];
			Assert.Equal("CODE", reopened.Mask.BackFields.FindByBackFieldId(field.BackFieldId).FieldName);
			Assert.Empty(CheckForm.Check(reopened.Mask));
		}

		[Fact]
		public void TheCheckFindsAFieldWithoutSourceAndATypeMismatch()
		{
			MaskDataset.FrontFieldsRow artId;
			MaskParser parser = GoodsMask(out artId);
			parser.AddBackDir("GOODS", false);
			parser.SetFrontSourceDir("ART", "GOODS");
			// With GOODS set as source but ARTID, which takes no default, linked to nothing, the
			// check reports exactly one error.
			Assert.Single(CheckForm.Check(parser.Mask));

			MaskDataset.BackFieldsRow name = parser.NewBackField("GOODS");
			name.FieldName = "NAME";
			name.FieldType = MaskParser.FieldTypeString;
			artId.BackFieldId = name.BackFieldId;
			// Linking the integer ARTID to the string NAME replaces the missing-source error with
			// a single type error.
			string[] errors = CheckForm.Check(parser.Mask);
			Assert.Single(errors);
			Assert.Contains("тип", errors[0]);

			// a field that takes its default needs no source
			artId.UseDefault = true;
			Assert.Empty(CheckForm.Check(parser.Mask));
		}

		[Fact]
		public void ASalesTableNeedsItsFrontDir()
		{
			MaskDataset.FrontFieldsRow artId;
			MaskParser parser = GoodsMask(out artId);
			parser.AddBackDir("ARTOUT", true);
			// One error while ARTOUT has no front source directory; setting ART as its source and
			// linking its field to ARTID leaves none.
			Assert.Single(CheckForm.Check(parser.Mask));
			parser.SetBackSourceDir("ARTOUT", "ART");
			MaskDataset.BackFieldsRow code = parser.NewBackField("ARTOUT");
			code.FieldName = "CODE";
			code.FieldType = MaskParser.FieldTypeInteger;
			code.FrontFieldId = artId.FrontFieldId;
			Assert.Empty(CheckForm.Check(parser.Mask));
		}

		[Fact]
		public void AnUpdateAddsTheNewFrontFieldsAndReportsThem()
		{
			MaskDataset.FrontFieldsRow artId;
			MaskParser parser = GoodsMask(out artId);
			MaskDataset.FrontFieldsRow other;
			MaskParser update = GoodsMask(out other);
			MaskDataset.FrontFieldsRow artName = (MaskDataset.FrontFieldsRow)update.Mask.FrontFields.NewRow();
			artName.FrontDirName = "ART";
			artName.FieldName = "ARTNAME";
			artName.FieldType = MaskParser.FieldTypeString;
			artName.UseDefault = true;
			update.Mask.FrontFields.Rows.Add(artName);

			// The update comes first and the mask to change second; ARTNAME exists only in the
			// update, so it is added and reported, and a second call on the same pair finds
			// nothing and returns only the no-update message.
			string[] report = MaskParser.UpdateMask(update.Mask, parser.Mask);

			Assert.Equal(new[] { "Добавлено поле ART.ARTNAME" }, report);
			Assert.Equal(2, parser.Mask.FrontDirs.FindByFrontDirName("ART").GetFrontFieldsRows().Length);
			Assert.Equal(new[] { "Маска не требует обновления" }, MaskParser.UpdateMask(update.Mask, parser.Mask));
		}
	}
}
