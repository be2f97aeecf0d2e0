/*
 * Checks the nomenclature domains against a database of their own. The seed adds a tax group, a
 * price level and a group with a subgroup, and the tests keep their ids as constants. AddArticle
 * replays the article window's save: it reserves the article, pack and barcode ids, queues a
 * barcode, then a priced pack, then the article, and saves them all together. It clears the domain
 * even when Save throws. The tests read results back through the nomenclature window's domains and
 * by direct SQL, and build the windows on an STA thread.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.GUI;
using QuaneRen.MP2003.SAManager.GUI.ChildForms;
using Xunit;

namespace SAManager.Tests
{
	/// <summary>A database of its own (wt_nom_*) for the nomenclature screens' domains.</summary>
	public class WtNomFixture : IDisposable
	{
		public readonly string DbName = "wt_nom_" + Guid.NewGuid().ToString("N").Substring(0, 8);

		public WtNomFixture()
		{
			// The UPDATE makes 9104 a child of 9103, and it can only run once both rows exist.
			SAManagerFixture.CreateDatabase(DbName, File.ReadAllText(SAManagerFixture.Script("SAManager/CreateShema.sql")) +
				File.ReadAllText(SAManagerFixture.Script("CommonScript/SAManagerData.sql")) +
				"INSERT INTO TAXGRP (TAXGRPID, TAXGRPNAME, TAXGRPRATE, TAXGRPTYPE, DELFLAG) VALUES (9101, 'НДС 20', 2000, 0, 0);" +
				"INSERT INTO PRCLEVEL (PRCLEVELID, PRCLEVELNAME, DELFLAG) VALUES (9102, 'Розница', 0);" +
				"INSERT INTO GRP (GRPID, GRPNAME, DELFLAG) VALUES (9103, 'Напитки', 0), (9104, 'Соки', 0);" +
				"UPDATE GRP SET PARENTGRPID = 9103 WHERE GRPID = 9104;");
			string settingsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SAManager.Tests.wtnom.settings.xml");
			File.Delete(settingsPath);
			FileSettings.Init(settingsPath);
			FileSettings.SetParameter(DBConst.dbType, "PostgreDB");
			FileSettings.SetParameter(DBConst.srvLocation, SAManagerFixture.Server);
			FileSettings.SetParameter(DBConst.dbName, DbName);
			FileSettings.SetParameter(DBConst.login, SAManagerFixture.Login);
			FileSettings.SetParameter(DBConst.psw, SAManagerFixture.Password, true);
			CultureInfo culture = new CultureInfo("ru-RU");
			Thread.CurrentThread.CurrentCulture = culture;
			UIResourceManager.SetCultureInfo(culture);
			DomainsManager.GetInstance().Connect();
			Assert.True(DomainsManager.GetInstance().Login("admin"));
			DomainsManager.GetInstance().SyncKeys();
		}

		/// <summary>
		/// Opens a fresh connection for each call and returns the first column of the first row.
		/// PostgreSQL returns COUNT(*) as bigint, which is why the tests convert counts with
		/// Convert.ToInt64.
		/// </summary>
		public object Scalar(string sql)
		{
			using (Npgsql.NpgsqlConnection conn = new Npgsql.NpgsqlConnection(SAManagerFixture.ConnectionString(DbName)))
			{
				conn.Open();
				return new Npgsql.NpgsqlCommand(sql, conn).ExecuteScalar();
			}
		}

		public void Dispose()
		{
			try { DomainsManager.GetInstance().Disconnect(); } catch { }
			SAManagerFixture.DropDatabase(DbName);
		}
	}

	[CollectionDefinition("SAManagerWtNom")]
	public class WtNomCollection : ICollectionFixture<WtNomFixture>
	{
	}

	/// <summary>Articles, their packs, prices and barcodes through the domains as the nomenclature screens call them.</summary>
	[Collection("SAManagerWtNom")]
	public class NomenclatureTests
	{
		/// <summary>
		/// These ids match the rows inserted by the fixture's seed SQL.
		/// </summary>
		private const int TaxGrpId = 9101, PrcLevelId = 9102, GroupId = 9103, SubGroupId = 9104;
		private readonly WtNomFixture fixture;

		public NomenclatureTests(WtNomFixture fixture)
		{
			this.fixture = fixture;
		}

		/// <summary>The article window with one pack (price, barcode) as its OK button saves it; returns the article id.</summary>
		private static int AddArticle(int code, string name, string barcode, bool withDefaultPack)
		{
			IUpdateNomenclatureFormDomain domain = DomainsManager.GetInstance().UpdateNomenclatureFormDomain;
			int artId = domain.INomenclatureDomain.IAddDomain.GetNewArtId();
			domain.INomenclatureDomain.BackUpExBarcTable();
			// The pack id is reserved before the barcode is built, so the barcode can point at the
			// pack before the pack exists.
			int packId = domain.IUpdatePackFormDomain.IPackDomain.IAdd.GetLatestPrimaryKey();
			IUpdateExBarcFormDomain barcodes = domain.IUpdatePackFormDomain.IUpdateExBarcFormDomain;
			ExBarcInfo exBarc = new ExBarcInfo();
			exBarc.ExBarcId = barcodes.IExBarcDomain.IAdd.GetLatestPrimaryKey();
			exBarc.PackId = packId;
			exBarc.ExBarcBody = barcode;
			barcodes.IExBarcDomain.IAdd.AddExBarc(exBarc);
			PackEditInfo pack = new PackEditInfo();
			pack.PackId = packId;
			pack.ArtId = artId;
			pack.PrcLevelId = PrcLevelId;
			pack.PackName = "шт";
			pack.UnitId = 1;
			pack.PackPrice = 1250m;
			pack.PackMinPrice = 0m;
			domain.IUpdatePackFormDomain.IPackDomain.IAdd.AddPack(pack);
			// SetDefaultPack(-1) leaves the article with no default pack, which Save refuses, as
			// the second test shows.
			if (!withDefaultPack)
				domain.INomenclatureDomain.SetDefaultPack(-1);
			// The queued price can already be read before Save: 1250 for the pack under price
			// level 9102.
			Assert.Equal(1250m, domain.INomenclatureDomain.GetPackPrice(packId, PrcLevelId));

			ArtInfo art = new ArtInfo();
			art.ArtId = artId;
			art.ArtCode = code;
			art.ArtName = name;
			art.GrpId = GroupId;
			art.TaxGrpId = TaxGrpId;
			domain.INomenclatureDomain.IAddDomain.AddArt(art);
			// The finally block clears the shared domain even when Save is refused, so queued rows
			// never reach the next call.
			try
			{
				domain.Save();
			}
			finally
			{
				domain.Clear();
			}
			return artId;
		}

		[Fact]
		public void ArticleIsSavedWithItsPackPriceAndBarcodeAndShownByTheNomenclatureWindow()
		{
			int artId = AddArticle(501, "Сок яблочный", "4600000000501", true);
			// Exactly one live default pack must exist, and its price row is reached through
			// PACKID.
			Assert.Equal(1L, Convert.ToInt64(fixture.Scalar("SELECT COUNT(*) FROM PACK WHERE ARTID = " + artId + " AND ISDEFAULT = 1 AND DELFLAG = 0")));
			Assert.Equal(1250m, Convert.ToDecimal(fixture.Scalar("SELECT PR.PACKPRICE FROM PACKPRC PR JOIN PACK P ON P.PACKID = PR.PACKID WHERE P.ARTID = " + artId)));

			INomenclatureFormDomain window = DomainsManager.GetInstance().NomenclatureFormDomain;
			window.IArtDomain.IShowDomain.LoadData(PrcLevelId, GroupId, false);
			// DataRowCollection.Find looks up by the table's primary key and returns null when no
			// row matches.
			Assert.NotNull(window.IArtDomain.IShowDomain.Source.Rows.Find(artId));
			window.IPackDomain.IShowDomain.LoadData(artId, PrcLevelId);
			DataRow pack = window.IPackDomain.IShowDomain.Source.Rows[0];
			Assert.Equal(1250m, (decimal)pack["PACKPRICE"]);
			Assert.Equal((short)1, (short)pack["ISDEFAULT"]);
			Assert.Equal(artId, window.IArtDomain.GetArtIdByExBarcCode("4600000000501"));

			// The group with an article can't be deleted; the article is deleted with its barcode and restored with it.
			window.IGroupDomain.IDeleteDomain.Delete(GroupId);
			Assert.Throws<ServerPolicyException>(() => window.Save());
			window.IArtDomain.IDeleteDomain.Delete(artId);
			window.Save();
			Assert.Equal(0, window.IArtDomain.GetArtIdByExBarcCode("4600000000501"));

			IUpdateNomenclatureFormDomain restore = DomainsManager.GetInstance().UpdateNomenclatureFormDomain;
			// The deleted article is loaded with its pack. RestoreArt then brings back the article
			// and its barcode together, which the later lookup confirms.
			restore.INomenclatureDomain.IShowDomain.LoadRecordsIntoDataSet(artId, 1);
			Assert.Equal(1, restore.INomenclatureDomain.IShowDomain.PackSource.Count);
			restore.INomenclatureDomain.IRestoreDomain.RestoreArt(restore.INomenclatureDomain.IShowDomain.ArtSource);
			restore.Save();
			restore.Clear();
			Assert.Equal(artId, window.IArtDomain.GetArtIdByExBarcCode("4600000000501"));
			window.Clear();
		}

		[Fact]
		public void ArticleWithoutDefaultPackOrWithUsedCodeOrBarcodeIsNotSaved()
		{
			// A refused Save leaves nothing behind: no ART row with that code and no PACK row
			// without an article.
			Assert.Throws<ServerPolicyException>(() => AddArticle(601, "Вода", "4600000000601", false));
			Assert.Equal(0L, Convert.ToInt64(fixture.Scalar("SELECT COUNT(*) FROM ART WHERE ARTCODE = 601")));
			Assert.Equal(0L, Convert.ToInt64(fixture.Scalar("SELECT COUNT(*) FROM PACK P WHERE NOT EXISTS (SELECT 1 FROM ART A WHERE A.ARTID = P.ARTID)")));

			AddArticle(602, "Морс", "4600000000602", true);
			// A reused article code and a reused barcode are each refused, so barcode
			// 4600000000602 is stored only once.
			Assert.Throws<ServerPolicyException>(() => AddArticle(602, "Морс 2", "4600000000603", true));
			Assert.Throws<ServerPolicyException>(() => AddArticle(604, "Морс 3", "4600000000602", true));
			Assert.Equal(1L, Convert.ToInt64(fixture.Scalar("SELECT COUNT(*) FROM EXBARC WHERE EXBARCBODY = '4600000000602'")));
		}

		[Fact]
		public void NomenclatureWindowsAreBuilt()
		{
			// The profile settings are loaded before any window is built, as in the other screen
			// tests.
			QuaneRen.MP2003.SAManager.GUI.SAManagerProfile.GetInstance().LoadSettings();
			Exception error = null;
			Thread thread = new Thread(delegate()
			{
				try
				{
					using (Form owner = new Form())
					{
						Form[] forms =
						{
							new NomenclatureForm(DomainsManager.GetInstance().NomenclatureFormDomain, null),
							new UpdateNomenclatureForm(owner, UserActionType.ADD, DomainsManager.GetInstance().UpdateNomenclatureFormDomain, -1, GroupId, PrcLevelId),
							new UpdatePackForm(owner, UserActionType.ADD, DomainsManager.GetInstance().UpdateNomenclatureFormDomain.IUpdatePackFormDomain, 1, 1, PrcLevelId)
						};
						foreach (Form form in forms)
						{
							// Each window must come out of its constructor with a caption, and it
							// is disposed on the thread that created it.
							Assert.False(string.IsNullOrEmpty(form.Text));
							form.Dispose();
						}
					}
				}
				catch (Exception ex)
				{
					error = ex;
				}
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			Assert.True(thread.Join(60000));
			Assert.Null(error);
		}
	}
}
