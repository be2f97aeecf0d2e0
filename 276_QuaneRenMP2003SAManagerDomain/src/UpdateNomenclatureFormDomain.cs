/*
 * Edits one article (ART) together with its packs, their prices per price level and their
 * barcodes, keeping all three in in-memory DataTables until a write. LoadRecordsIntoDataSet or
 * GetNewArtId rebuild the tables through NewTables. The pack window then edits them through
 * AddPack, ModifyPack, SetDefaultPack and DeletePack, and the barcode window edits the same exBarc
 * table through PackExBarcDomain. AddArt, ModifyArt and RestoreArt demand a permission and go
 * through WriteArt, which snapshots the tables and hands AddChange a delegate. That delegate
 * validates the article, then writes ART, packs, prices and barcodes in that order. LookupDomain
 * instances supply the PRCLEVEL, TAXGRP and MODGRP lists.
 */
using System;
using System.Data;
using System.Windows.Forms;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals.UserPermission;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>Упаковка товара (PACK) с ценой на одном уровне цен (PACKPRC): запись окна упаковки.</summary>
	[Serializable]
	public class PackEditInfo
	{
		public int PackId = -1;
		public int ArtId = -1;
		public string PackName = "";
		public int? UnitId;
		public int? BarcId;
		/// <summary>Количество в тысячных (1000 — одна единица).</summary>
		public int PackQuant = 1000;
		public int PackDType;
		public int QuantMask;
		public bool IsDefault;
		/// <summary>Цена на уровне цен окна в копейках, как PACKPRC (её читает Money(decimal)); нет цены — null.</summary>
		public decimal? PackPrice;
		public decimal? PackMinPrice;
		/// <summary>Уровень цен окна (PRCLEVELID) для цен; нет — -1, цена не пишется.</summary>
		public int PrcLevelId = -1;
	}

	#region Interfaces of the article edit window

	public interface IUpdateNomenclatureFormShowNomenclatureDomain
	{
		ArtInfo ArtSource { get; }
		/// <summary>Упаковки товара (удалённые в окне не видны); ISDEFAULT — Int16.</summary>
		DataView PackSource { get; }
		string PackPackIdColumnName { get; }
		string PackPackNameColumName { get; }
		string PackArtIdColumName { get; }
		string PackIsDefasultColumName { get; }
		void LoadRecordsIntoDataSet(int artId, int delflag);
	}

	public interface IUpdateNomenclatureFormAddNomenclatureDomain
	{
		/// <summary>Ключ нового товара; упаковки окна очищаются.</summary>
		int GetNewArtId();
		void AddArt(ArtInfo art);
	}

	public interface IUpdateNomenclatureFormModifyNomenclatureDomain
	{
		void ModifyArt(ArtInfo art);
	}

	public interface IUpdateNomenclatureFormRestoreNomenclatureDomain
	{
		void RestoreArt(ArtInfo art);
	}

	public interface IUpdateNomenclatureFormDeleteNomenclatureDomain
	{
		void DeletePack(int packId);
	}

	public interface IUpdateNomenclatureFormNomenclatureDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateNomenclatureFormShowNomenclatureDomain IShowDomain { get; }
		IUpdateNomenclatureFormAddNomenclatureDomain IAddDomain { get; }
		IUpdateNomenclatureFormModifyNomenclatureDomain IModifyDomain { get; }
		IUpdateNomenclatureFormRestoreNomenclatureDomain IRestoreDomain { get; }
		IUpdateNomenclatureFormDeleteNomenclatureDomain IDeleteDomain { get; }
		string PackPrcPackIdColumnName { get; }
		/// <summary>Товар с этим кодом (действующий раньше удалённого).</summary>
		ArtInfo GetArtInfo(int artCode);
		/// <summary>Товар с этим наименованием (действующий раньше удалённого).</summary>
		ArtInfo GetArtInfo(string artName);
		string GetPackName(int packId);
		/// <summary>Цена упаковки на уровне цен в копейках (для Money(decimal)); нет цены — -1.</summary>
		decimal GetPackPrice(int packId, int prcLevelId);
		void SetDefaultPack(int packId);
		/// <summary>Запоминает штрихкоды упаковок перед окном упаковки.</summary>
		void BackUpExBarcTable();
		/// <summary>Возвращает запомненные штрихкоды (окно упаковки отменено).</summary>
		void RestoreExBarcTable();
	}

	public interface IUpdateNomenclatureFormOfferDomain
	{
		OfferInfo GetOfferInfo(int offerId);
		IChooseOfferFormDomain IChooseOfferFormDomain { get; }
	}

	public interface IUpdateNomenclatureFormShowPrcLevelDomain
	{
		DataTable Source { get; }
		string PrcLevelPrcLevelIdColumnName { get; }
		string PrcLevelPrcLevelNameColumnName { get; }
		void LoadNotDeletedData();
	}

	public interface IUpdateNomenclatureFormPrcLevelDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateNomenclatureFormShowPrcLevelDomain IShowDomain { get; }
	}

	public interface IUpdateNomenclatureFormShowTaxGrpDomain
	{
		DataTable Source { get; }
		string TaxGrpIdColumnName { get; }
		string TaxGrpNameColumnName { get; }
		void LoadNotDeletedData();
	}

	public interface IUpdateNomenclatureFormTaxGrpDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateNomenclatureFormShowTaxGrpDomain IShowDomain { get; }
	}

	public interface IUpdateNomenclatureFormShowModGrpDomain
	{
		DataTable Source { get; }
		string ModGrpIdColumnName { get; }
		string ModGrpNameColumnName { get; }
		void LoadNotDeletedData();
	}

	public interface IUpdateNomenclatureFormModGrpDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateNomenclatureFormShowModGrpDomain IShowDomain { get; }
	}

	/// <summary>Окно товара: товар, его упаковки, цены и штрихкоды записываются одним Save.</summary>
	public interface IUpdateNomenclatureFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateNomenclatureFormNomenclatureDomain INomenclatureDomain { get; }
		IUpdateNomenclatureFormOfferDomain IOfferDomain { get; }
		IUpdateNomenclatureFormPrcLevelDomain IPrcLevelDomain { get; }
		IUpdateNomenclatureFormTaxGrpDomain ITaxGrpDomain { get; }
		IUpdateNomenclatureFormModGrpDomain IModGrpDomain { get; }
		IUpdatePackFormDomain IUpdatePackFormDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	#region Interfaces of the pack edit window

	public interface IUpdatePackFormAddPackDomain
	{
		/// <summary>Ключ новой упаковки.</summary>
		int GetLatestPrimaryKey();
		void AddPack(PackEditInfo pack);
	}

	public interface IUpdatePackFormModifyPackDomain
	{
		void ModifyPack(PackEditInfo pack);
	}

	public interface IUpdatePackFormPackDomain
	{
		IUpdatePackFormAddPackDomain IAdd { get; }
		IUpdatePackFormModifyPackDomain IModify { get; }
		/// <summary>Упаковка окна товара с ценой на уровне цен; нет такой — null.</summary>
		PackEditInfo GetPackInfo(int packId, int prcLevelId);
		/// <summary>Действующие единицы измерения (UNITID, UNITNAME).</summary>
		DataTable GetUnits();
		/// <summary>Действующие маски штрихкодов (BARCID, BARCNAME).</summary>
		DataTable GetBarcs();
		/// <summary>Штрихкоды упаковки (EXBARCID, EXBARCTYPE, EXBARCBODY).</summary>
		DataView GetExBarcSource(int packId);
		void DeleteExBarc(int exBarcId);
	}

	/// <summary>Окно упаковки: изменения остаются в окне товара до его Save.</summary>
	public interface IUpdatePackFormDomain
	{
		IUpdatePackFormPackDomain IPackDomain { get; }
		/// <summary>Окно штрихкода упаковки над штрихкодами окна товара.</summary>
		IUpdateExBarcFormDomain IUpdateExBarcFormDomain { get; }
	}

	#endregion

	/// <summary>
	/// Окно товара (ART): упаковки (PACK), их цены (PACKPRC) и штрихкоды (EXBARC) правятся в памяти
	/// и записываются вместе с товаром одной транзакцией.
	/// </summary>
	internal class UpdateNomenclatureFormDomain : BaseDomain, IUpdateNomenclatureFormDomain,
		IUpdateNomenclatureFormNomenclatureDomain, IUpdateNomenclatureFormShowNomenclatureDomain,
		IUpdateNomenclatureFormAddNomenclatureDomain, IUpdateNomenclatureFormModifyNomenclatureDomain,
		IUpdateNomenclatureFormRestoreNomenclatureDomain, IUpdateNomenclatureFormDeleteNomenclatureDomain,
		IUpdateNomenclatureFormOfferDomain, IUpdatePackFormDomain, IUpdatePackFormPackDomain,
		IUpdatePackFormAddPackDomain, IUpdatePackFormModifyPackDomain
	{
		private const string Table = "ART";
		private ArtInfo artSource = new ArtInfo();
		/// <summary>
		/// These are the window's copies of PACK, PACKPRC and EXBARC for one article. Their row
		/// states (Added, Modified, Deleted, Unchanged) are what WritePacks, WritePackPrices and
		/// WriteExBarcs act on, and the AcceptChanges after a load fixes the loaded rows as the
		/// baseline.
		/// </summary>
		private DataTable pack;
		private DataTable packPrc;
		private DataTable exBarc;
		/// <summary>
		/// Snapshot of exBarc taken before the pack window opens; null when no snapshot is pending.
		/// </summary>
		private DataTable exBarcBackUp;
		private DataView packSource;
		/// <summary>
		/// Each lookup is its own LookupDomain with its own query, returning live rows sorted by
		/// name and then id.
		/// </summary>
		private readonly LookupDomain prcLevelDomain = new LookupDomain(
			"SELECT PRCLEVELID, PRCLEVELNAME FROM PRCLEVEL WHERE DELFLAG = 0 ORDER BY PRCLEVELNAME, PRCLEVELID", "PRCLEVEL", "PRCLEVELID", "PRCLEVELNAME");
		private readonly LookupDomain taxGrpDomain = new LookupDomain(
			"SELECT TAXGRPID, TAXGRPNAME FROM TAXGRP WHERE DELFLAG = 0 ORDER BY TAXGRPNAME, TAXGRPID", "TAXGRP", "TAXGRPID", "TAXGRPNAME");
		private readonly LookupDomain modGrpDomain = new LookupDomain(
			"SELECT MODGRPID, MODGRPNAME FROM MODGRP WHERE DELFLAG = 0 ORDER BY MODGRPNAME, MODGRPID", "MODGRP", "MODGRPID", "MODGRPNAME");

		public UpdateNomenclatureFormDomain()
			: base()
		{
			// Builds empty tables so PackSource and the pack methods work before any article is
			// loaded.
			NewTables(-1);
		}

		#region Domains

		public IUpdateNomenclatureFormNomenclatureDomain INomenclatureDomain { get { return this; } }
		public IUpdateNomenclatureFormOfferDomain IOfferDomain { get { return this; } }
		public IUpdateNomenclatureFormPrcLevelDomain IPrcLevelDomain { get { return prcLevelDomain; } }
		public IUpdateNomenclatureFormTaxGrpDomain ITaxGrpDomain { get { return taxGrpDomain; } }
		public IUpdateNomenclatureFormModGrpDomain IModGrpDomain { get { return modGrpDomain; } }
		public IUpdatePackFormDomain IUpdatePackFormDomain { get { return this; } }
		public IUpdateNomenclatureFormShowNomenclatureDomain IShowDomain { get { return this; } }
		public IUpdateNomenclatureFormAddNomenclatureDomain IAddDomain { get { return this; } }
		public IUpdateNomenclatureFormModifyNomenclatureDomain IModifyDomain { get { return this; } }
		public IUpdateNomenclatureFormRestoreNomenclatureDomain IRestoreDomain { get { return this; } }
		public IUpdateNomenclatureFormDeleteNomenclatureDomain IDeleteDomain { get { return this; } }
		public IChooseOfferFormDomain IChooseOfferFormDomain { get { return new ChooseOfferFormDomain(); } }
		public IUpdatePackFormPackDomain IPackDomain { get { return this; } }
		public IUpdatePackFormAddPackDomain IAdd { get { return this; } }
		public IUpdatePackFormModifyPackDomain IModify { get { return this; } }
		public IUpdateExBarcFormDomain IUpdateExBarcFormDomain { get { return new PackExBarcDomain(this); } }

		#endregion

		#region Article

		public ArtInfo ArtSource { get { return artSource; } }
		public DataView PackSource { get { return packSource; } }
		public string PackPackIdColumnName { get { return "PACKID"; } }
		public string PackPackNameColumName { get { return "PACKNAME"; } }
		public string PackArtIdColumName { get { return "ARTID"; } }
		public string PackIsDefasultColumName { get { return "ISDEFAULT"; } }
		public string PackPrcPackIdColumnName { get { return "PACKID"; } }

		/// <summary>
		/// The delflag argument selects which packs load. With 0, live packs load for editing; with
		/// 1, packs flagged deleted load so a deleted article can be restored.
		/// </summary>
		public void LoadRecordsIntoDataSet(int artId, int delflag)
		{
			Inform("Загрузка данных...");
			DataTable art = SADataBase.Select("SELECT * FROM ART WHERE ARTID = :ARTID", SADataBase.P(Table, "ARTID", artId));
			// Throws before any window state changes.
			if (art.Rows.Count == 0)
				throw new ServerPolicyException("Товар не найден: он удалён другим пользователем.");
			artSource = ArtInfo.Read(art.Rows[0]);
			// Rebuilding the tables discards the previous article's unsaved edits and any barcode
			// backup.
			NewTables(artId);
			QueryParam artParam = SADataBase.P("PACK", "ARTID", artId);
			QueryParam delParam = SADataBase.P("PACK", "DELFLAG", delflag);
			// Only packs whose DELFLAG equals delflag are loaded.
			foreach (DataRow row in SADataBase.Select("SELECT * FROM PACK WHERE ARTID = :ARTID AND DELFLAG = :DELFLAG ORDER BY PACKID",
				artParam, delParam).Rows)
			{
				DataRow copy = pack.NewRow();
				copy["PACKID"] = SADataBase.ToInt(row["PACKID"]);
				copy["ARTID"] = artId;
				copy["PACKNAME"] = SADataBase.ToStr(row["PACKNAME"]) ?? "";
				// ISDEFAULT is stored as short because other methods unbox it with a (short) cast,
				// which would throw on a boxed int.
				copy["ISDEFAULT"] = (short)SADataBase.ToInt(row["ISDEFAULT"]);
				copy["UNITID"] = row["UNITID"] == DBNull.Value ? DBNull.Value : (object)SADataBase.ToInt(row["UNITID"]);
				copy["BARCID"] = row["BARCID"] == DBNull.Value ? DBNull.Value : (object)SADataBase.ToInt(row["BARCID"]);
				copy["PACKQUANT"] = SADataBase.ToInt(row["PACKQUANT"]);
				copy["PACKDTYPE"] = SADataBase.ToInt(row["PACKDTYPE"]);
				copy["QUANTMASK"] = SADataBase.ToInt(row["QUANTMASK"]);
				pack.Rows.Add(copy);
			}
			// Only live price rows are loaded, whatever delflag is.
			foreach (DataRow row in SADataBase.Select("SELECT PR.* FROM PACKPRC PR JOIN PACK P ON P.PACKID = PR.PACKID " +
				"WHERE P.ARTID = :ARTID AND P.DELFLAG = :DELFLAG AND PR.DELFLAG = 0", artParam, delParam).Rows)
			{
				DataRow copy = packPrc.NewRow();
				copy["PACKID"] = SADataBase.ToInt(row["PACKID"]);
				copy["PRCLEVELID"] = SADataBase.ToInt(row["PRCLEVELID"]);
				copy["PACKPRICE"] = row["PACKPRICE"] == DBNull.Value ? DBNull.Value : (object)Convert.ToDecimal(row["PACKPRICE"]);
				copy["PACKMINPRICE"] = row["PACKMINPRICE"] == DBNull.Value ? DBNull.Value : (object)Convert.ToDecimal(row["PACKMINPRICE"]);
				packPrc.Rows.Add(copy);
			}
			// Удалённый товар удалён со штрихкодами упаковок: восстановление поднимает и их.
			foreach (DataRow row in SADataBase.Select("SELECT E.* FROM EXBARC E JOIN PACK P ON P.PACKID = E.PACKID " +
				"WHERE P.ARTID = :ARTID AND P.DELFLAG = :DELFLAG AND E.DELFLAG <= :EXDELFLAG ORDER BY E.EXBARCID", artParam, delParam,
				SADataBase.P("EXBARC", "DELFLAG", "EXDELFLAG", delflag)).Rows)
			{
				DataRow copy = exBarc.NewRow();
				copy["EXBARCID"] = SADataBase.ToInt(row["EXBARCID"]);
				copy["PACKID"] = SADataBase.ToInt(row["PACKID"]);
				copy["EXBARCTYPE"] = SADataBase.ToStr(row["EXBARCTYPE"]) ?? "";
				copy["EXBARCBODY"] = SADataBase.ToStr(row["EXBARCBODY"]) ?? "";
				exBarc.Rows.Add(copy);
			}
			// AcceptChanges makes every loaded row Unchanged, so only later edits count as
			// changes. WritePackPrices and WriteExBarcs skip Unchanged rows.
			pack.AcceptChanges();
			packPrc.AcceptChanges();
			exBarc.AcceptChanges();
			// With delflag 1 the barcode filter E.DELFLAG <= 1 also loads flagged rows.
			// SetModified, which needs the Unchanged state set just above, marks them so
			// WriteExBarcs rewrites each with DELFLAG 0 instead of skipping it.
			if (delflag != 0)
				foreach (DataRow row in exBarc.Rows)
					row.SetModified();
			RaiseSourceUpdatingWasFinished();
		}

		/// <summary>
		/// ArtCode starts equal to the new key: key 512 gives code 512.
		/// </summary>
		public int GetNewArtId()
		{
			int artId = SADataBase.NewId(Table, "ARTID");
			artSource = new ArtInfo();
			artSource.ArtId = artId;
			artSource.ArtCode = artId;
			NewTables(artId);
			return artId;
		}

		public ArtInfo GetArtInfo(int artCode)
		{
			// Ordering by DELFLAG then ARTID returns a live article before deleted ones, and the
			// lowest id among equals.
			return FindArt(SADataBase.Select("SELECT * FROM ART WHERE ARTCODE = :ARTCODE ORDER BY DELFLAG, ARTID",
				SADataBase.P(Table, "ARTCODE", artCode)));
		}

		public ArtInfo GetArtInfo(string artName)
		{
			// The name is matched exactly, with no case folding, and null is searched as the empty
			// string.
			return FindArt(SADataBase.Select("SELECT * FROM ART WHERE ARTNAME = :ARTNAME ORDER BY DELFLAG, ARTID",
				SADataBase.P(Table, "ARTNAME", artName ?? "")));
		}

		private static ArtInfo FindArt(DataTable table)
		{
			// No match yields an empty ArtInfo rather than null, so callers test RecordWasFound.
			return table.Rows.Count == 0 ? new ArtInfo() : ArtInfo.Read(table.Rows[0]);
		}

		public OfferInfo GetOfferInfo(int offerId)
		{
			return ChooseOfferFormDomain.Offer(offerId);
		}

		public void AddArt(ArtInfo art)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.NomenclatureForm, Permission.Create);
			WriteArt(art, true);
		}

		public void ModifyArt(ArtInfo art)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.NomenclatureForm, Permission.Modify);
			WriteArt(art, false);
		}

		public void RestoreArt(ArtInfo art)
		{
			// Restore shares ModifyArt's write path and differs only in the permission demanded.
			// The UPDATE in WriteArt clears DELFLAG, which is what undeletes the article.
			CurrentSAUser.Instance.Demand(PermissionObject.NomenclatureForm, Permission.Delete);
			WriteArt(art, false);
		}

		/// <summary>
		/// Товар с упаковками: код и наименование у действующих товаров свои, у товара есть упаковка
		/// и ровно одна по умолчанию.
		/// </summary>
		private void WriteArt(ArtInfo art, bool isNew)
		{
			ArtInfo info = art;
			// The copies freeze the pack, price and barcode tables as of this call, row states
			// included. The delegate therefore writes that state even if the window tables are
			// edited or rebuilt afterwards.
			DataTable packChanges = pack.Copy();
			DataTable packPrcChanges = packPrc.Copy();
			DataTable exBarcChanges = exBarc.Copy();
			AddChange(Table, delegate
			{
				// Validation runs inside the delegate, just before the SQL, against the database
				// rows as they are at that moment.
				CheckArt(info, packChanges);
				QueryParam[] values = new QueryParam[]
				{
					SADataBase.P(Table, "ARTID", info.ArtId),
					SADataBase.P(Table, "ARTCODE", info.ArtCode),
					SADataBase.P(Table, "ARTNAME", info.ArtName),
					SADataBase.P(Table, "ARTSNAME", info.ArtSName),
					SADataBase.P(Table, "GRPID", info.GrpId),
					SADataBase.P(Table, "OFFERID", SADataBase.Db(info.OfferId)),
					SADataBase.P(Table, "TAXGRPID", info.TaxGrpId),
					SADataBase.P(Table, "MODGRPID", SADataBase.Db(info.ModGrpId))
				};
				// The UPDATE always sets DELFLAG 0, so a modify also leaves the article live.
				if (isNew)
					SADataBase.Execute("INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID, OFFERID, TAXGRPID, MODGRPID, DELFLAG) " +
						"VALUES (:ARTID, :ARTCODE, :ARTNAME, :ARTSNAME, :GRPID, :OFFERID, :TAXGRPID, :MODGRPID, 0)", values);
				else
					SADataBase.Execute("UPDATE ART SET ARTCODE = :ARTCODE, ARTNAME = :ARTNAME, ARTSNAME = :ARTSNAME, GRPID = :GRPID, " +
						"OFFERID = :OFFERID, TAXGRPID = :TAXGRPID, MODGRPID = :MODGRPID, DELFLAG = 0 WHERE ARTID = :ARTID", values);
				// Packs are written first, so a new pack's PACK row exists before its prices and
				// barcodes are written, and a deleted pack's barcodes are flagged before
				// WriteExBarcs runs.
				WritePacks(info.ArtId, packChanges);
				WritePackPrices(packPrcChanges);
				WriteExBarcs(exBarcChanges);
			});
		}

		private void CheckArt(ArtInfo art, DataTable packs)
		{
			// Only a live article with another id blocks the code; a deleted one with the same
			// code does not. Because GetArtInfo sorts live rows first, the row found is live
			// whenever any live match exists.
			ArtInfo other = GetArtInfo(art.ArtCode);
			if (other.RecordWasFound && !other.Delflag && other.ArtId != art.ArtId)
				throw new ServerPolicyException("Товар с таким кодом уже есть.");
			// Deleted pack rows are left out of both counts. Example: packs 4 and 9 both flagged
			// default give count 2 and defaults 2, so the save fails. Deleting every pack gives
			// count 0.
			int count = 0, defaults = 0;
			foreach (DataRow row in packs.Rows)
			{
				if (row.RowState == DataRowState.Deleted)
					continue;
				count++;
				if (Convert.ToInt16(row["ISDEFAULT"]) == 1)
					defaults++;
			}
			if (count == 0)
				throw new ServerPolicyException("У товара нет ни одной упаковки.");
			if (defaults != 1)
				throw new ServerPolicyException("У товара должна быть одна упаковка по умолчанию.");
		}

		/// <summary>Записанные упаковки: удалённые помечаются, остальные действуют (и восстанавливаются).</summary>
		private static void WritePacks(int artId, DataTable packs)
		{
			foreach (DataRow row in packs.Rows)
			{
				if (row.RowState == DataRowState.Deleted)
				{
					// A deleted DataRow gives its key only through the Original version; reading
					// the current version throws.
					QueryParam id = SADataBase.P("PACK", "PACKID", row["PACKID", DataRowVersion.Original]);
					SADataBase.Execute("UPDATE PACK SET DELFLAG = 1 WHERE PACKID = :PACKID", id);
					// Flags every barcode of the pack in the database, not only those loaded into
					// the window.
					SADataBase.Execute("UPDATE EXBARC SET DELFLAG = 1 WHERE PACKID = :PACKID", SADataBase.P("EXBARC", "PACKID", row["PACKID", DataRowVersion.Original]));
					continue;
				}
				// Every non-deleted pack is written, Unchanged rows included.
				QueryParam[] values = new QueryParam[]
				{
					SADataBase.P("PACK", "PACKID", row["PACKID"]),
					SADataBase.P("PACK", "ARTID", artId),
					SADataBase.P("PACK", "PACKNAME", row["PACKNAME"]),
					SADataBase.P("PACK", "ISDEFAULT", Convert.ToInt32(row["ISDEFAULT"])),
					SADataBase.P("PACK", "UNITID", row["UNITID"] == DBNull.Value ? null : row["UNITID"]),
					SADataBase.P("PACK", "BARCID", row["BARCID"] == DBNull.Value ? null : row["BARCID"]),
					SADataBase.P("PACK", "PACKQUANT", row["PACKQUANT"]),
					SADataBase.P("PACK", "PACKDTYPE", row["PACKDTYPE"]),
					SADataBase.P("PACK", "QUANTMASK", row["QUANTMASK"])
				};
				// The UPDATE runs first and the INSERT only when no row matched, so one path
				// serves existing and new packs. Clearing DELFLAG in the UPDATE is how a restored
				// article's packs come back.
				int updated = SADataBase.Execute("UPDATE PACK SET ARTID = :ARTID, PACKNAME = :PACKNAME, ISDEFAULT = :ISDEFAULT, UNITID = :UNITID, " +
					"BARCID = :BARCID, PACKQUANT = :PACKQUANT, PACKDTYPE = :PACKDTYPE, QUANTMASK = :QUANTMASK, DELFLAG = 0 WHERE PACKID = :PACKID", values);
				// New packs get 0 for PACKSHELFLIFE, PROPERTYGRPID and TAREID, which the window
				// does not edit.
				if (updated == 0)
					SADataBase.Execute("INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID, BARCID, PACKQUANT, PACKDTYPE, QUANTMASK, " +
						"PACKSHELFLIFE, PROPERTYGRPID, TAREID, DELFLAG) VALUES (:PACKID, :ARTID, :PACKNAME, :ISDEFAULT, :UNITID, :BARCID, :PACKQUANT, " +
						":PACKDTYPE, :QUANTMASK, 0, 0, 0, 0)", values);
			}
		}

		private static void WritePackPrices(DataTable prices)
		{
			foreach (DataRow row in prices.Rows)
			{
				// Unchanged and Deleted price rows are both skipped, so only added or edited
				// prices reach the database.
				if (row.RowState == DataRowState.Unchanged || row.RowState == DataRowState.Deleted)
					continue;
				QueryParam[] values = new QueryParam[]
				{
					SADataBase.P("PACKPRC", "PACKID", row["PACKID"]),
					SADataBase.P("PACKPRC", "PRCLEVELID", row["PRCLEVELID"]),
					SADataBase.P("PACKPRC", "PACKPRICE", row["PACKPRICE"] == DBNull.Value ? null : row["PACKPRICE"]),
					SADataBase.P("PACKPRC", "PACKMINPRICE", row["PACKMINPRICE"] == DBNull.Value ? null : row["PACKMINPRICE"])
				};
				// Rows are keyed by PACKID and PRCLEVELID; a DBNull price is passed as null.
				int updated = SADataBase.Execute("UPDATE PACKPRC SET PACKPRICE = :PACKPRICE, PACKMINPRICE = :PACKMINPRICE, DELFLAG = 0 " +
					"WHERE PACKID = :PACKID AND PRCLEVELID = :PRCLEVELID", values);
				if (updated == 0)
					SADataBase.Execute("INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE, DELFLAG) " +
						"VALUES (:PACKID, :PRCLEVELID, :PACKPRICE, :PACKMINPRICE, 0)", values);
			}
		}

		/// <summary>Штрихкоды: действующий штрихкод принадлежит одной записи.</summary>
		private static void WriteExBarcs(DataTable barcodes)
		{
			foreach (DataRow row in barcodes.Rows)
			{
				// Rows are handled in table order, so a deleted barcode that comes before an added
				// one with the same body is flagged first. Example: loaded barcode 10 with body X
				// is deleted and new barcode 11 with body X is added. Row 10 is flagged, then the
				// count for 11 finds no live X, and 11 is inserted.
				if (row.RowState == DataRowState.Deleted)
				{
					SADataBase.Execute("UPDATE EXBARC SET DELFLAG = 1 WHERE EXBARCID = :EXBARCID",
						SADataBase.P("EXBARC", "EXBARCID", row["EXBARCID", DataRowVersion.Original]));
					continue;
				}
				if (row.RowState == DataRowState.Unchanged)
					continue;
				// Counts live database barcodes with the same body under another id; any match
				// stops the write with the body in the message.
				if (SADataBase.ToInt(SADataBase.Scalar("SELECT COUNT(*) FROM EXBARC WHERE EXBARCBODY = :EXBARCBODY AND DELFLAG = 0 AND EXBARCID <> :EXBARCID",
					SADataBase.P("EXBARC", "EXBARCBODY", row["EXBARCBODY"]), SADataBase.P("EXBARC", "EXBARCID", row["EXBARCID"]))) > 0)
					throw new ServerPolicyException("Штрихкод " + row["EXBARCBODY"] + " уже есть.");
				QueryParam[] values = new QueryParam[]
				{
					SADataBase.P("EXBARC", "EXBARCID", row["EXBARCID"]),
					SADataBase.P("EXBARC", "PACKID", row["PACKID"]),
					SADataBase.P("EXBARC", "EXBARCTYPE", row["EXBARCTYPE"]),
					SADataBase.P("EXBARC", "EXBARCBODY", row["EXBARCBODY"])
				};
				// This upsert also revives a barcode flagged deleted, and moves it to the row's
				// PACKID.
				int updated = SADataBase.Execute("UPDATE EXBARC SET PACKID = :PACKID, EXBARCTYPE = :EXBARCTYPE, EXBARCBODY = :EXBARCBODY, DELFLAG = 0 " +
					"WHERE EXBARCID = :EXBARCID", values);
				if (updated == 0)
					SADataBase.Execute("INSERT INTO EXBARC (EXBARCID, PACKID, EXBARCTYPE, EXBARCBODY, DELFLAG) " +
						"VALUES (:EXBARCID, :PACKID, :EXBARCTYPE, :EXBARCBODY, 0)", values);
			}
		}

		#endregion

		#region Packs of the window

		private void NewTables(int artId)
		{
			// Column types matter: ISDEFAULT is short and the ids are int because other methods
			// unbox them with exact casts.
			pack = new DataTable("PACK");
			pack.Columns.Add("PACKID", typeof(int));
			pack.Columns.Add("ARTID", typeof(int));
			pack.Columns.Add("PACKNAME", typeof(string));
			pack.Columns.Add("ISDEFAULT", typeof(short));
			pack.Columns.Add("UNITID", typeof(int));
			pack.Columns.Add("BARCID", typeof(int));
			pack.Columns.Add("PACKQUANT", typeof(int));
			pack.Columns.Add("PACKDTYPE", typeof(int));
			pack.Columns.Add("QUANTMASK", typeof(int));
			// The primary keys let Rows.Find look up packs by PACKID, prices by the pair (PACKID,
			// PRCLEVELID) and barcodes by EXBARCID.
			pack.PrimaryKey = new DataColumn[] { pack.Columns["PACKID"] };
			packPrc = new DataTable("PACKPRC");
			packPrc.Columns.Add("PACKID", typeof(int));
			packPrc.Columns.Add("PRCLEVELID", typeof(int));
			packPrc.Columns.Add("PACKPRICE", typeof(decimal));
			packPrc.Columns.Add("PACKMINPRICE", typeof(decimal));
			packPrc.PrimaryKey = new DataColumn[] { packPrc.Columns["PACKID"], packPrc.Columns["PRCLEVELID"] };
			exBarc = new DataTable("EXBARC");
			exBarc.Columns.Add("EXBARCID", typeof(int));
			exBarc.Columns.Add("PACKID", typeof(int));
			exBarc.Columns.Add("EXBARCTYPE", typeof(string));
			exBarc.Columns.Add("EXBARCBODY", typeof(string));
			exBarc.PrimaryKey = new DataColumn[] { exBarc.Columns["EXBARCID"] };
			// A backup taken against the old table no longer applies, so it is dropped.
			exBarcBackUp = null;
			// PackSource is a new view each time, so a holder of the old view keeps seeing the old
			// table. Its default row filter hides deleted packs.
			packSource = new DataView(pack);
		}

		public string GetPackName(int packId)
		{
			DataRow row = pack.Rows.Find(packId);
			return row == null ? "" : Convert.ToString(row["PACKNAME"]);
		}

		public decimal GetPackPrice(int packId, int prcLevelId)
		{
			DataRow row = packPrc.Rows.Find(new object[] { packId, prcLevelId });
			// The value -1 covers three cases: no price row, a row deleted in the window, or a row
			// with no price.
			if (row == null || row.RowState == DataRowState.Deleted || row["PACKPRICE"] == DBNull.Value)
				return -1;
			return (decimal)row["PACKPRICE"];
		}

		public void SetDefaultPack(int packId)
		{
			foreach (DataRow row in pack.Rows)
			{
				if (row.RowState == DataRowState.Deleted)
					continue;
				// Only rows whose flag differs are assigned, so the others keep their row state.
				// Example: pack 4 is default and pack 9 is not; SetDefaultPack(9) sets 4 to 0 and
				// 9 to 1. An id not in the table clears every flag, which CheckArt then rejects.
				short value = (short)((int)row["PACKID"] == packId ? 1 : 0);
				if ((short)row["ISDEFAULT"] != value)
					row["ISDEFAULT"] = value;
			}
		}

		public void DeletePack(int packId)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.NomenclatureForm, Permission.Modify);
			DataRow row = pack.Rows.Find(packId);
			if (row == null)
				return;
			// The pack's barcodes go with it, as WritePacks also flags them in the database. Rows
			// added since the load vanish on Delete instead of being marked deleted.
			foreach (DataRow barcode in exBarc.Select("PACKID = " + packId))
				barcode.Delete();
			row.Delete();
		}

		public void BackUpExBarcTable()
		{
			// Copy keeps row states, so a later restore brings back Added, Modified and Deleted
			// rows as they were.
			exBarcBackUp = exBarc.Copy();
		}

		public void RestoreExBarcTable()
		{
			if (exBarcBackUp == null)
				return;
			// Clear and AcceptChanges empty the table with no pending deletions left. ImportRow
			// then returns each backed-up row with its state and original values.
			exBarc.Clear();
			exBarc.AcceptChanges();
			foreach (DataRow row in exBarcBackUp.Rows)
				exBarc.ImportRow(row);
			// Each backup can be restored only once.
			exBarcBackUp = null;
		}

		public int GetLatestPrimaryKey()
		{
			// The key comes from the database while the pack itself is held only in memory until
			// the article is written.
			return SADataBase.NewId("PACK", "PACKID");
		}

		public PackEditInfo GetPackInfo(int packId, int prcLevelId)
		{
			DataRow row = pack.Rows.Find(packId);
			if (row == null)
				return null;
			PackEditInfo info = new PackEditInfo();
			info.PackId = packId;
			info.PrcLevelId = prcLevelId;
			info.ArtId = (int)row["ARTID"];
			info.PackName = Convert.ToString(row["PACKNAME"]);
			info.IsDefault = (short)row["ISDEFAULT"] == 1;
			info.UnitId = row["UNITID"] == DBNull.Value ? (int?)null : (int)row["UNITID"];
			info.BarcId = row["BARCID"] == DBNull.Value ? (int?)null : (int)row["BARCID"];
			info.PackQuant = (int)row["PACKQUANT"];
			info.PackDType = (int)row["PACKDTYPE"];
			info.QuantMask = (int)row["QUANTMASK"];
			// Only the price at the given level is read; with no such row, PackPrice and
			// PackMinPrice stay null.
			DataRow price = packPrc.Rows.Find(new object[] { packId, prcLevelId });
			if (price != null)
			{
				info.PackPrice = price["PACKPRICE"] == DBNull.Value ? (decimal?)null : (decimal)price["PACKPRICE"];
				info.PackMinPrice = price["PACKMINPRICE"] == DBNull.Value ? (decimal?)null : (decimal)price["PACKMINPRICE"];
			}
			return info;
		}

		public void AddPack(PackEditInfo info)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.NomenclatureForm, Permission.Modify);
			DataRow row = pack.NewRow();
			row["PACKID"] = info.PackId;
			// ISDEFAULT starts at 0 because Fill does not set it, and SetDefaultPack and
			// GetPackInfo unbox it as short, which fails on DBNull.
			row["ISDEFAULT"] = (short)0;
			Fill(row, info);
			pack.Rows.Add(row);
			// packSource already counts the new row, so the first pack of an article becomes the
			// default even when IsDefault is false.
			if (info.IsDefault || packSource.Count == 1)
				SetDefaultPack(info.PackId);
		}

		public void ModifyPack(PackEditInfo info)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.NomenclatureForm, Permission.Modify);
			DataRow row = pack.Rows.Find(info.PackId);
			if (row == null)
				throw new ServerPolicyException("Упаковка не найдена.");
			Fill(row, info);
			// A false IsDefault leaves ISDEFAULT unchanged; the default moves only when another
			// pack is made default.
			if (info.IsDefault)
				SetDefaultPack(info.PackId);
		}

		/// <summary>
		/// Sets every pack column except PACKID and ISDEFAULT, then the price at info's level.
		/// </summary>
		private void Fill(DataRow row, PackEditInfo info)
		{
			row["ARTID"] = info.ArtId;
			row["PACKNAME"] = info.PackName ?? "";
			row["UNITID"] = info.UnitId.HasValue ? (object)info.UnitId.Value : DBNull.Value;
			row["BARCID"] = info.BarcId.HasValue ? (object)info.BarcId.Value : DBNull.Value;
			row["PACKQUANT"] = info.PackQuant;
			row["PACKDTYPE"] = info.PackDType;
			row["QUANTMASK"] = info.QuantMask;
			SetPrice(info);
		}

		private void SetPrice(PackEditInfo info)
		{
			int pricePrcLevelId = info.PrcLevelId;
			// A negative PrcLevelId, such as the initial -1, skips the price entirely.
			if (pricePrcLevelId < 0)
				return;
			DataRow price = packPrc.Rows.Find(new object[] { info.PackId, pricePrcLevelId });
			if (price == null)
			{
				price = packPrc.NewRow();
				price["PACKID"] = info.PackId;
				price["PRCLEVELID"] = pricePrcLevelId;
				packPrc.Rows.Add(price);
			}
			// Both values are replaced. Example: PackPrice null and PackMinPrice 500 at level 2
			// leave row (pack, 2) with no price and minimum 500, and GetPackPrice then returns -1.
			price["PACKPRICE"] = info.PackPrice.HasValue ? (object)info.PackPrice.Value : DBNull.Value;
			price["PACKMINPRICE"] = info.PackMinPrice.HasValue ? (object)info.PackMinPrice.Value : DBNull.Value;
		}

		public DataTable GetUnits()
		{
			return ExtGrpFormDomain.Typed(SADataBase.Select("SELECT UNITID, UNITNAME FROM UNIT WHERE DELFLAG = 0 ORDER BY UNITNAME, UNITID"),
				"UNIT", "UNITID");
		}

		public DataTable GetBarcs()
		{
			return ExtGrpFormDomain.Typed(SADataBase.Select("SELECT BARCID, BARCNAME FROM BARC WHERE DELFLAG = 0 ORDER BY BARCNAME, BARCID"),
				"BARC", "BARCID");
		}

		public DataView GetExBarcSource(int packId)
		{
			DataView view = new DataView(exBarc);
			// The view sits over the shared exBarc table, so barcode edits show at once, and its
			// default filter hides deleted rows.
			view.RowFilter = "PACKID = " + packId;
			return view;
		}

		public void DeleteExBarc(int exBarcId)
		{
			DataRow row = exBarc.Rows.Find(exBarcId);
			// An unknown id does nothing.
			if (row != null)
				row.Delete();
		}

		/// <summary>
		/// Lets PackExBarcDomain work on the same table the article window writes.
		/// </summary>
		internal DataTable ExBarc { get { return exBarc; } }

		#endregion

		public override void Clear()
		{
			base.Clear();
			prcLevelDomain.Clear();
			taxGrpDomain.Clear();
			modGrpDomain.Clear();
		}

		/// <summary>Штрихкоды окна товара для окна штрихкода: запись — вместе с товаром.</summary>
		private class PackExBarcDomain : IUpdateExBarcFormDomain, IUpdateExBarcFormExBarcDomain,
			IUpdateExBarcFormAddExBarcDomain, IUpdateExBarcFormModifyExBarcDomain
		{
			/// <summary>
			/// The owner's exBarc is the only storage; nothing in this class writes to the
			/// database.
			/// </summary>
			private readonly UpdateNomenclatureFormDomain owner;

			public PackExBarcDomain(UpdateNomenclatureFormDomain owner)
			{
				this.owner = owner;
			}

			/// <summary>
			/// Subscriptions go straight to the owner's event, so the barcode window receives the
			/// article window's progress messages.
			/// </summary>
			public event InfoEventHandler NeedToUpdateDBOperationInformation
			{
				add { owner.NeedToUpdateDBOperationInformation += value; }
				remove { owner.NeedToUpdateDBOperationInformation -= value; }
			}

			public IUpdateExBarcFormExBarcDomain IExBarcDomain { get { return this; } }
			public IUpdateExBarcFormAddExBarcDomain IAdd { get { return this; } }
			public IUpdateExBarcFormModifyExBarcDomain IModify { get { return this; } }

			public int GetLatestPrimaryKey()
			{
				// The key comes from EXBARC in the database, while the row lives only in the
				// window until the article is written.
				return SADataBase.NewId("EXBARC", "EXBARCID");
			}

			public ExBarcInfo GetExBarcInfo(int exBarcId)
			{
				// A window row wins unless it is deleted there; otherwise a fresh
				// UpdateExBarcFormDomain answers from the database.
				DataRow row = owner.ExBarc.Rows.Find(exBarcId);
				if (row != null && row.RowState != DataRowState.Deleted)
					return Read(row);
				return new UpdateExBarcFormDomain().GetExBarcInfo(exBarcId);
			}

			/// <summary>Штрихкод окна товара, иначе базы (кроме удалённых в окне).</summary>
			public ExBarcInfo GetExBarcInfo(string exBarcBody)
			{
				// string.Equals compares ordinally, so the body match is case-sensitive.
				foreach (DataRow row in owner.ExBarc.Rows)
					if (row.RowState != DataRowState.Deleted && string.Equals((string)row["EXBARCBODY"], exBarcBody))
						return Read(row);
				ExBarcInfo info = new UpdateExBarcFormDomain().GetExBarcInfo(exBarcBody);
				// This database barcode's id is in the window table, but the loop above did not
				// match it, so the window holds it as deleted or under another body. It is
				// reported as not found, which lets its body be reused.
				if (info.ExBarcWasFound && owner.ExBarc.Rows.Find(info.ExBarcId) != null)
					return new ExBarcInfo();
				return info;
			}

			public void AddExBarc(ExBarcInfo exBarc)
			{
				DataRow row = owner.ExBarc.NewRow();
				row["EXBARCID"] = exBarc.ExBarcId;
				Fill(row, exBarc);
				owner.ExBarc.Rows.Add(row);
			}

			public void ModifyExBarc(ExBarcInfo exBarc)
			{
				DataRow row = owner.ExBarc.Rows.Find(exBarc.ExBarcId);
				// An id not in the window, such as one reported by the database lookup, is added
				// instead of failing.
				if (row == null)
					AddExBarc(exBarc);
				else
					Fill(row, exBarc);
			}

			private static void Fill(DataRow row, ExBarcInfo exBarc)
			{
				row["PACKID"] = exBarc.PackId;
				row["EXBARCTYPE"] = exBarc.ExBarcType ?? "";
				row["EXBARCBODY"] = exBarc.ExBarcBody ?? "";
			}

			private static ExBarcInfo Read(DataRow row)
			{
				ExBarcInfo info = new ExBarcInfo();
				info.ExBarcWasFound = true;
				info.ExBarcId = (int)row["EXBARCID"];
				info.PackId = (int)row["PACKID"];
				info.ExBarcType = (string)row["EXBARCTYPE"];
				info.ExBarcBody = (string)row["EXBARCBODY"];
				return info;
			}

			/// <summary>Записывает окно товара.</summary>
			public void Save()
			{
			}

			public void Clear()
			{
			}
		}
	}

	/// <summary>Справочник окна товара для выпадающего списка: действующие записи (ключ — Int32).</summary>
	internal class LookupDomain : BaseDomain, IUpdateNomenclatureFormPrcLevelDomain, IUpdateNomenclatureFormShowPrcLevelDomain,
		IUpdateNomenclatureFormTaxGrpDomain, IUpdateNomenclatureFormShowTaxGrpDomain,
		IUpdateNomenclatureFormModGrpDomain, IUpdateNomenclatureFormShowModGrpDomain
	{
		/// <summary>
		/// The query must return the idColumn and nameColumn columns.
		/// </summary>
		private readonly string sql;
		private readonly string tableName;
		private readonly string idColumn;
		private readonly string nameColumn;
		private DataTable source;

		public LookupDomain(string sql, string tableName, string idColumn, string nameColumn)
			: base()
		{
			this.sql = sql;
			this.tableName = tableName;
			this.idColumn = idColumn;
			this.nameColumn = nameColumn;
			// Until LoadNotDeletedData runs, Source is an empty table named tableName.
			source = new DataTable(tableName);
		}

		/// <summary>
		/// Explicit implementations let one class serve all three lookup interfaces, each
		/// IShowDomain returning this.
		/// </summary>
		IUpdateNomenclatureFormShowPrcLevelDomain IUpdateNomenclatureFormPrcLevelDomain.IShowDomain { get { return this; } }
		IUpdateNomenclatureFormShowTaxGrpDomain IUpdateNomenclatureFormTaxGrpDomain.IShowDomain { get { return this; } }
		IUpdateNomenclatureFormShowModGrpDomain IUpdateNomenclatureFormModGrpDomain.IShowDomain { get { return this; } }

		public DataTable Source { get { return source; } }
		public string PrcLevelPrcLevelIdColumnName { get { return idColumn; } }
		public string PrcLevelPrcLevelNameColumnName { get { return nameColumn; } }
		public string TaxGrpIdColumnName { get { return idColumn; } }
		public string TaxGrpNameColumnName { get { return nameColumn; } }
		public string ModGrpIdColumnName { get { return idColumn; } }
		public string ModGrpNameColumnName { get { return nameColumn; } }

		public void LoadNotDeletedData()
		{
			Inform("Загрузка данных...");
			// Source is replaced, not refilled, so a reference to the earlier table is not
			// updated. The finish event is raised only after the swap.
			source = ExtGrpFormDomain.Typed(SADataBase.Select(sql), tableName, idColumn);
			RaiseSourceUpdatingWasFinished();
		}
	}
}
