/*
 * Serves the SAREA list window and the SAREA edit window. SareaFormDomain lists active or deleted
 * SAREA rows with their firm name and soft-deletes them. UpdateSareaFormDomain holds one record as
 * a SareaInfo and fills the lookup lists for the edit form: ListDomain for plain id/name tables,
 * PrcLevelListDomain for PRCLEVEL with its flag columns, and a cached currency list. It also
 * manages the record's SAREAPRC links through the nested SareaPrcDomain. Reads happen at once,
 * while inserts, updates, restores and link changes are wrapped in delegates handed to AddChange,
 * and each one checks names against the database when it runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>Точка продаж (SAREA): запись окна изменения.</summary>
	[Serializable]
	public class SareaInfo
	{
		public bool RecordWasFound;
		public bool Delflag;
		/// <summary>
		/// For Add this must already hold an id, for example one from GetLatestSareaId: the INSERT
		/// takes SAREAID from here, and Add makes none itself.
		/// </summary>
		public int SareaId;
		public string SareaName;
		public string SareaAddr;
		public int FirmId;
		public int CashierProfileId;
		public int PrcLevelId;
		/// <summary>
		/// The nullable ids and AskPinCode go through SADataBase.Db on write, while FirmId,
		/// CashierProfileId and PrcLevelId are always sent as plain ints.
		/// </summary>
		public int? ArtHotKeySetId;
		public int? PrnSchemeId;
		public int? WarehouseId;
		/// <summary>
		/// Read sets this from the cached active currency list, and Values writes a null Currency
		/// as a null CURRENCYID.
		/// </summary>
		public Currency Currency;
		public bool? AskPinCode;
		public string ReceiptHeader;
		public string ReceiptFirstHeader;
		public string ReceiptFooter;
		public string ReceiptEndFooter;
	}

	#region Interfaces of the sales area list window

	public interface ISareaFormShowSareaDomain
	{
		DataTable Source { get; }
		string SareaIdColumnName { get; }
		string SareaNameColumnName { get; }
		string FirmNameColumnName { get; }
		void LoadNotDeletedData();
		void LoadDeletedData();
		bool UpdateSource();
	}

	public interface ISareaFormDeleteSareaDomain
	{
		void Delete(int sareaId);
	}

	public interface ISareaFormSareaDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		ISareaFormShowSareaDomain IShowDomain { get; }
		ISareaFormDeleteSareaDomain IDeleteDomain { get; }
		IPermissions IPermissions { get; }
	}

	public interface ISareaFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		ISareaFormSareaDomain ISareaDomain { get; }
		IUpdateSareaFormDomain IUpdateSareaFormDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	#region Interfaces of the sales area edit window

	/// <summary>Список справочника окна точки продаж (фирмы, склады, профили касс ...).</summary>
	public interface IUpdateSareaFormListDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
	}

	public interface IUpdateSareaFormShowSareaDomain
	{
		SareaInfo Source { get; }
		List<Currency> CurrencySource { get; }
		void LoadRecordIntoDataSet(int sareaId);
	}

	public interface IUpdateSareaFormAddSareaDomain
	{
		int GetLatestSareaId();
		void Add(SareaInfo sareaInfo);
	}

	public interface IUpdateSareaFormModifySareaDomain
	{
		void Modify(SareaInfo sareaInfo);
	}

	public interface IUpdateSareaFormRestoreSareaDomain
	{
		void Restore(SareaInfo sareaInfo);
	}

	public interface IUpdateSareaFormSareaDomain : IUpdateSareaFormListDomain
	{
		IUpdateSareaFormShowSareaDomain IShowDomain { get; }
		IUpdateSareaFormAddSareaDomain IAddDomain { get; }
		IUpdateSareaFormModifySareaDomain IModifyDomain { get; }
		IUpdateSareaFormRestoreSareaDomain IRestoreDomain { get; }
		SareaInfo GetSareaInfo(string sareaName);
	}

	public interface IUpdateSareaFormShowArtHotKeySetDomain
	{
		DataTable Source { get; }
		string ArtHotKeySetIdColumnName { get; }
		string ArtHotKeySetNameColumnName { get; }
		void LoadNotDeletedData();
	}

	public interface IUpdateSareaFormArtHotKeySetDomain : IUpdateSareaFormListDomain
	{
		IUpdateSareaFormShowArtHotKeySetDomain IShowDomain { get; }
	}

	public interface IUpdateSareaFormShowFirmDomain
	{
		DataTable Source { get; }
		string FirmIdColumnName { get; }
		string FirmNameColumnName { get; }
		void LoadNotDeletedData();
	}

	public interface IUpdateSareaFormFirmDomain : IUpdateSareaFormListDomain
	{
		IUpdateSareaFormShowFirmDomain IShowDomain { get; }
	}

	public interface IUpdateSareaFormShowWarehouseDomain
	{
		DataTable Source { get; }
		string WarehouseIdColumnName { get; }
		string WarehouseNameColumnName { get; }
		void LoadNotDeletedData();
	}

	public interface IUpdateSareaFormWarehouseDomain : IUpdateSareaFormListDomain
	{
		IUpdateSareaFormShowWarehouseDomain IShowDomain { get; }
	}

	public interface IUpdateSareaFormShowCashProfileDomain
	{
		DataTable Source { get; }
		string CashProfileIdColumnName { get; }
		string CashProfileNameColumnName { get; }
		void LoadNotDeletedData();
	}

	public interface IUpdateSareaFormCashProfileDomain : IUpdateSareaFormListDomain
	{
		IUpdateSareaFormShowCashProfileDomain IShowDomain { get; }
	}

	/// <summary>
	/// Уровни цен с флагами (int 0/1): по умолчанию, был у точки продаж, есть у точки продаж;
	/// ключ таблицы — код уровня.
	/// </summary>
	public interface IUpdateSareaFormShowPrclevelDomain
	{
		DataTable Source { get; }
		string PrclevelIdColumnName { get; }
		string PrclevelNameColumnName { get; }
		string DefaultColumnName { get; }
		string IsInSareaPrcColumnName { get; }
		string WasInSareaPrcColumnName { get; }
		void LoadNotDeletedData();
	}

	public interface IUpdateSareaFormPrclevelDomain : IUpdateSareaFormListDomain
	{
		IUpdateSareaFormShowPrclevelDomain IShowDomain { get; }
	}

	public interface IUpdateSareaFormShowSareaPrcDomain
	{
		DataTable Source { get; }
		string PrcLevelId { get; }
		void LoadDataIntoDataSet(int sareaId);
	}

	public interface IUpdateSareaFormAddSareaPrcDomain
	{
		void Add(int sareaId, int prcLevelId);
	}

	public interface IUpdateSareaFormDeleteSareaPrcDomain
	{
		void Delete(int sareaId, int prcLevelId);
	}

	public interface IUpdateSareaFormSareaPrcDomain : IUpdateSareaFormListDomain
	{
		IUpdateSareaFormShowSareaPrcDomain IShowDomain { get; }
		IUpdateSareaFormAddSareaPrcDomain IAddDomain { get; }
		IUpdateSareaFormDeleteSareaPrcDomain IDeleteDomain { get; }
	}

	public interface IUpdateSareaFormShowPrnSchemeDomain
	{
		DataTable Source { get; }
		string PrnSchemeIdColumnName { get; }
		string PrnSchemeNameColumnName { get; }
		void LoadNotDeletedData();
	}

	public interface IUpdateSareaFormPrnSchemeDomain : IUpdateSareaFormListDomain
	{
		IUpdateSareaFormShowPrnSchemeDomain IShowDomain { get; }
	}

	public interface IUpdateSareaFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateSareaFormSareaDomain ISareaDomain { get; }
		IUpdateSareaFormArtHotKeySetDomain IArtHotKeySetDomain { get; }
		IUpdateSareaFormFirmDomain IFirmDomain { get; }
		IUpdateSareaFormWarehouseDomain IWarehouseDomain { get; }
		IUpdateSareaFormCashProfileDomain ICashProfileDomain { get; }
		IUpdateSareaFormPrclevelDomain IPrclevelDomain { get; }
		IUpdateSareaFormSareaPrcDomain ISareaPrcDomain { get; }
		IUpdateSareaFormPrnSchemeDomain IPrnSchemeDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	/// <summary>
	/// Окно точек продаж: список действующих или удалённых точек (SAREA) с именами фирм,
	/// удаление и восстановление.
	/// </summary>
	internal class SareaFormDomain : BaseDomain, ISareaFormDomain, ISareaFormSareaDomain, ISareaFormShowSareaDomain,
		ISareaFormDeleteSareaDomain
	{
		/// <summary>
		/// Starts empty with no columns; Load swaps in the query result, which carries SAREAID,
		/// SAREANAME and FIRMNAME.
		/// </summary>
		private DataTable source = new DataTable("SAREA");
		/// <summary>
		/// Remembers whether the last Load fetched deleted rows, so UpdateSource refreshes the same
		/// set.
		/// </summary>
		private bool deletedAreLoaded;

		public SareaFormDomain()
			: base("SAREA", "FIRM")
		{
		}

		public ISareaFormSareaDomain ISareaDomain { get { return this; } }
		public ISareaFormShowSareaDomain IShowDomain { get { return this; } }
		public ISareaFormDeleteSareaDomain IDeleteDomain { get { return this; } }

		public IUpdateSareaFormDomain IUpdateSareaFormDomain
		{
			// A new edit domain is built on every read, so its lists and its currency cache start
			// empty each time.
			get { return new UpdateSareaFormDomain(); }
		}

		public IPermissions IPermissions
		{
			get { return new Permissions(CurrentSAUser.Instance.GetPermissions(PermissionObject.SareaForm)); }
		}

		public DataTable Source { get { return source; } }
		public string SareaIdColumnName { get { return "SAREAID"; } }
		public string SareaNameColumnName { get { return "SAREANAME"; } }
		public string FirmNameColumnName { get { return "FIRMNAME"; } }

		public void LoadNotDeletedData()
		{
			Load(false);
		}

		public void LoadDeletedData()
		{
			Load(true);
		}

		public bool UpdateSource()
		{
			Load(deletedAreLoaded);
			// True only when the reloaded set has rows, so an empty deleted list also gives false.
			return source.Rows.Count != 0;
		}

		private void Load(bool deleted)
		{
			Inform("Загрузка данных...");
			// LEFT JOIN keeps SAREA rows whose FIRMID has no FIRM row; their FIRMNAME comes back
			// as DBNull. The join ignores the firm's DELFLAG, so a deleted firm's name is still
			// shown.
			DataTable table = SADataBase.Select(
				"SELECT s.SAREAID, s.SAREANAME, f.FIRMNAME FROM SAREA s LEFT JOIN FIRM f ON f.FIRMID = s.FIRMID " +
				"WHERE s.DELFLAG = :DELFLAG ORDER BY s.SAREANAME, s.SAREAID",
				SADataBase.P("SAREA", "DELFLAG", deleted ? 1 : 0));
			table.TableName = "SAREA";
			// Started and Finished bracket only the reference swap and the flag update, after the
			// query has already completed.
			RaiseSourceUpdatingWasStarted();
			source = table;
			deletedAreLoaded = deleted;
			RaiseSourceUpdatingWasFinished();
		}

		public void Delete(int sareaId)
		{
			// Demand throws at call time; the soft-delete UPDATE runs only when the delegate given
			// to AddChange is invoked.
			CurrentSAUser.Instance.Demand(PermissionObject.SareaForm, Permission.Delete);
			AddChange("SAREA", delegate
			{
				SADataBase.Execute("UPDATE SAREA SET DELFLAG = 1 WHERE SAREAID = :SAREAID", SADataBase.P("SAREA", "SAREAID", sareaId));
			});
		}
	}

	/// <summary>
	/// Окно изменения точки продаж: запись точки, справочники для выбора (фирмы, склады, профили
	/// касс, наборы горячих клавиш, схемы печати, валюты), уровни цен точки (SAREAPRC).
	/// </summary>
	internal class UpdateSareaFormDomain : BaseDomain, IUpdateSareaFormDomain, IUpdateSareaFormSareaDomain,
		IUpdateSareaFormShowSareaDomain, IUpdateSareaFormAddSareaDomain, IUpdateSareaFormModifySareaDomain,
		IUpdateSareaFormRestoreSareaDomain
	{
		private const string Table = "SAREA";
		/// <summary>
		/// Holds the last record read by LoadRecordIntoDataSet; before that it is a blank SareaInfo
		/// with RecordWasFound false.
		/// </summary>
		private SareaInfo source = new SareaInfo();
		/// <summary>
		/// Null until CurrencySource is first read, then filled once and kept for the life of this
		/// domain, so later changes to CURRENCY are not seen.
		/// </summary>
		private List<Currency> currencySource;
		/// <summary>
		/// Each lookup list is a ListDomain over one table's id and name columns, and the form
		/// loads each one through its IShowDomain.
		/// </summary>
		private readonly ListDomain artHotKeySets = new ListDomain("ARTHOTKEYSET", "ARTHOTKEYSETID", "ARTHOTKEYSETNAME");
		private readonly ListDomain firms = new ListDomain("FIRM", "FIRMID", "FIRMNAME");
		private readonly ListDomain warehouses = new ListDomain("WAREHOUSE", "WAREHOUSEID", "WAREHOUSENAME");
		private readonly ListDomain cashProfiles = new ListDomain("CASHPROFILE", "CASHPROFILEID", "CASHPROFILENAME");
		private readonly ListDomain prnSchemes = new ListDomain("PRNSCHEME", "PRNSCHEMEID", "PRNSCHEMENAME");
		private readonly PrcLevelListDomain prcLevels = new PrcLevelListDomain();
		private readonly SareaPrcDomain sareaPrc;

		public UpdateSareaFormDomain()
			: base()
		{
			// Built here rather than in a field initializer, because the nested domain needs this,
			// which an initializer cannot reference.
			sareaPrc = new SareaPrcDomain(this);
		}

		public IUpdateSareaFormSareaDomain ISareaDomain { get { return this; } }
		public IUpdateSareaFormArtHotKeySetDomain IArtHotKeySetDomain { get { return artHotKeySets; } }
		public IUpdateSareaFormFirmDomain IFirmDomain { get { return firms; } }
		public IUpdateSareaFormWarehouseDomain IWarehouseDomain { get { return warehouses; } }
		public IUpdateSareaFormCashProfileDomain ICashProfileDomain { get { return cashProfiles; } }
		public IUpdateSareaFormPrclevelDomain IPrclevelDomain { get { return prcLevels; } }
		public IUpdateSareaFormSareaPrcDomain ISareaPrcDomain { get { return sareaPrc; } }
		public IUpdateSareaFormPrnSchemeDomain IPrnSchemeDomain { get { return prnSchemes; } }

		public IUpdateSareaFormShowSareaDomain IShowDomain { get { return this; } }
		public IUpdateSareaFormAddSareaDomain IAddDomain { get { return this; } }
		public IUpdateSareaFormModifySareaDomain IModifyDomain { get { return this; } }
		public IUpdateSareaFormRestoreSareaDomain IRestoreDomain { get { return this; } }

		public SareaInfo Source { get { return source; } }

		/// <summary>Действующие валюты; читаются при первом обращении (окно привязывает список сразу).</summary>
		public List<Currency> CurrencySource
		{
			get
			{
				if (currencySource == null)
				{
					List<Currency> currencies = new List<Currency>();
					foreach (DataRow row in SADataBase.Select(
						"SELECT CURRENCYID, CURRENCYNAME, CURRENCYRATE FROM CURRENCY WHERE DELFLAG = 0 ORDER BY CURRENCYNAME").Rows)
					{
						Currency currency = new Currency();
						currency.Id = SADataBase.ToInt(row["CURRENCYID"]);
						currency.Name = SADataBase.ToStr(row["CURRENCYNAME"]);
						// A NULL rate becomes 0 instead of reaching Convert.ToDecimal as DBNull.
						currency.Rate = row["CURRENCYRATE"] == DBNull.Value ? 0m : Convert.ToDecimal(row["CURRENCYRATE"]);
						currencies.Add(currency);
					}
					currencySource = currencies;
				}
				return currencySource;
			}
		}

		public void LoadRecordIntoDataSet(int sareaId)
		{
			Inform("Загрузка данных...");
			DataTable table = SADataBase.Select("SELECT * FROM SAREA WHERE SAREAID = :SAREAID", SADataBase.P(Table, "SAREAID", sareaId));
			// Any SAREAID with no row, active or deleted, stops here, and source keeps its
			// previous value.
			if (table.Rows.Count == 0)
				throw new ServerPolicyException("Точка продаж не найдена: она удалена другим пользователем.");
			source = Read(table.Rows[0]);
			// Only Finished is raised; no Started event comes before this swap.
			RaiseSourceUpdatingWasFinished();
		}

		/// <summary>Точка продаж с этим именем (без учёта регистра), удалённая тоже; нет — null.</summary>
		public SareaInfo GetSareaInfo(string sareaName)
		{
			// ORDER BY DELFLAG, SAREAID puts active matches first, and only the first row is read:
			// with "Shop 1" active as id 12 and deleted as id 3, id 12 is returned. Spaces at both
			// ends are ignored as well as case.
			DataTable table = SADataBase.Select(
				"SELECT * FROM SAREA WHERE UPPER(TRIM(SAREANAME)) = UPPER(TRIM(:SAREANAME)) ORDER BY DELFLAG, SAREAID",
				SADataBase.P(Table, "SAREANAME", sareaName ?? ""));
			return table.Rows.Count == 0 ? null : Read(table.Rows[0]);
		}

		public int GetLatestSareaId()
		{
			// Only returns the value from SADataBase.NewId and inserts nothing. The INSERT in Add
			// uses info.SareaId, so the caller has to store this id there first.
			return SADataBase.NewId(Table, "SAREAID");
		}

		public void Add(SareaInfo sareaInfo)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.SareaForm, Permission.Create);
			// The delegate captures this reference, not a copy, so fields changed on the same
			// SareaInfo before the delegate runs are the values that get written.
			SareaInfo info = sareaInfo;
			AddChange(Table, delegate
			{
				// Runs inside the delegate, so the name is compared with the table as it is at
				// write time.
				CheckName(info);
				SADataBase.Execute(
					"INSERT INTO SAREA (SAREAID, SAREANAME, SAREAADDR, FIRMID, CASHPROFILEID, CURRENCYID, PRCLEVELID, WAREHOUSEID, " +
					"ASKPINCODE, ARTHOTKEYSETID, PRNSCHEMEID, RECEIPTHEADER, RECEIPTFIRSTHEADER, RECEIPTFOOTER, RECEIPTENDFOOTER, DELFLAG) " +
					"VALUES (:SAREAID, :SAREANAME, :SAREAADDR, :FIRMID, :CASHPROFILEID, :CURRENCYID, :PRCLEVELID, :WAREHOUSEID, " +
					":ASKPINCODE, :ARTHOTKEYSETID, :PRNSCHEMEID, :RECEIPTHEADER, :RECEIPTFIRSTHEADER, :RECEIPTFOOTER, :RECEIPTENDFOOTER, 0)",
					Values(info));
			});
		}

		public void Modify(SareaInfo sareaInfo)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.SareaForm, Permission.Modify);
			SareaInfo info = sareaInfo;
			AddChange(Table, delegate
			{
				CheckName(info);
				// Writes every column from info, including any the form left unchanged.
				Update(info);
			});
		}

		/// <summary>Восстановление записывает и изменения, сделанные в окне.</summary>
		public void Restore(SareaInfo sareaInfo)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.SareaForm, Permission.Delete);
			SareaInfo info = sareaInfo;
			AddChange(Table, delegate
			{
				// Order matters: Update first stores the window's name and firm, CheckSarea then
				// reads them back from SAREA, and DELFLAG is cleared only after both checks pass.
				CheckName(info);
				Update(info);
				CheckSarea(info.SareaId);
				SADataBase.Execute("UPDATE SAREA SET DELFLAG = 0 WHERE SAREAID = :SAREAID", SADataBase.P(Table, "SAREAID", info.SareaId));
			});
		}

		private void CheckName(SareaInfo info)
		{
			// A match on the same SareaId is the record itself and passes. Saving id 8 as "north"
			// while id 2 is "North " throws.
			SareaInfo other = GetSareaInfo(info.SareaName);
			if (other != null && other.SareaId != info.SareaId)
				throw new ServerPolicyException("Точка продаж с таким именем уже есть.");
		}

		/// <summary>Восстанавливаемая точка: имя свободно среди действующих, фирма не удалена.</summary>
		private static void CheckSarea(int sareaId)
		{
			// Unlike CheckName, this compares SAREANAME exactly and counts only active rows other
			// than this one, using the name already stored for this SAREAID.
			int sameName = SADataBase.ToInt(SADataBase.Scalar(
				"SELECT COUNT(*) FROM SAREA s WHERE s.DELFLAG = 0 AND s.SAREAID <> :SAREAID AND " +
				"s.SAREANAME = (SELECT SAREANAME FROM SAREA WHERE SAREAID = :SAREAID)",
				SADataBase.P("SAREA", "SAREAID", sareaId)));
			if (sameName > 0)
				throw new ServerPolicyException("Действующая точка продаж с таким именем уже есть.");
			// Inner join: a SAREA whose FIRMID has no FIRM row counts 0 here and passes; only an
			// existing FIRM with a nonzero DELFLAG blocks the restore.
			int deletedFirm = SADataBase.ToInt(SADataBase.Scalar(
				"SELECT COUNT(*) FROM SAREA s JOIN FIRM f ON f.FIRMID = s.FIRMID WHERE s.SAREAID = :SAREAID AND f.DELFLAG <> 0",
				SADataBase.P("SAREA", "SAREAID", sareaId)));
			if (deletedFirm > 0)
				throw new ServerPolicyException("Фирма точки продаж удалена: сначала восстановите фирму.");
		}

		private static void Update(SareaInfo info)
		{
			// DELFLAG is left untouched here; Restore clears it separately after CheckSarea.
			SADataBase.Execute(
				"UPDATE SAREA SET SAREANAME = :SAREANAME, SAREAADDR = :SAREAADDR, FIRMID = :FIRMID, CASHPROFILEID = :CASHPROFILEID, " +
				"CURRENCYID = :CURRENCYID, PRCLEVELID = :PRCLEVELID, WAREHOUSEID = :WAREHOUSEID, ASKPINCODE = :ASKPINCODE, " +
				"ARTHOTKEYSETID = :ARTHOTKEYSETID, PRNSCHEMEID = :PRNSCHEMEID, RECEIPTHEADER = :RECEIPTHEADER, " +
				"RECEIPTFIRSTHEADER = :RECEIPTFIRSTHEADER, RECEIPTFOOTER = :RECEIPTFOOTER, RECEIPTENDFOOTER = :RECEIPTENDFOOTER " +
				"WHERE SAREAID = :SAREAID",
				Values(info));
		}

		/// <summary>
		/// One array serves both the INSERT and the UPDATE, so it holds every parameter that either
		/// statement names; SAREAID also serves as the UPDATE's WHERE key.
		/// </summary>
		private static QueryParam[] Values(SareaInfo info)
		{
			return new QueryParam[]
			{
				SADataBase.P(Table, "SAREAID", info.SareaId),
				SADataBase.P(Table, "SAREANAME", info.SareaName),
				SADataBase.P(Table, "SAREAADDR", info.SareaAddr),
				SADataBase.P(Table, "FIRMID", info.FirmId),
				SADataBase.P(Table, "CASHPROFILEID", info.CashierProfileId),
				SADataBase.P(Table, "CURRENCYID", info.Currency == null ? null : (object)info.Currency.Id),
				SADataBase.P(Table, "PRCLEVELID", info.PrcLevelId),
				SADataBase.P(Table, "WAREHOUSEID", SADataBase.Db(info.WarehouseId)),
				SADataBase.P(Table, "ASKPINCODE", SADataBase.Db(info.AskPinCode)),
				SADataBase.P(Table, "ARTHOTKEYSETID", SADataBase.Db(info.ArtHotKeySetId)),
				SADataBase.P(Table, "PRNSCHEMEID", SADataBase.Db(info.PrnSchemeId)),
				SADataBase.P(Table, "RECEIPTHEADER", info.ReceiptHeader),
				SADataBase.P(Table, "RECEIPTFIRSTHEADER", info.ReceiptFirstHeader),
				SADataBase.P(Table, "RECEIPTFOOTER", info.ReceiptFooter),
				SADataBase.P(Table, "RECEIPTENDFOOTER", info.ReceiptEndFooter)
			};
		}

		/// <summary>
		/// Not static, because the currency lookup goes through this instance's CurrencySource,
		/// which may run its query on first use. A CURRENCYID that is not among the active
		/// currencies gives a null Currency.
		/// </summary>
		private SareaInfo Read(DataRow row)
		{
			SareaInfo info = new SareaInfo();
			info.RecordWasFound = true;
			info.SareaId = SADataBase.ToInt(row["SAREAID"]);
			info.Delflag = SADataBase.ToInt(row["DELFLAG"]) != 0;
			info.SareaName = SADataBase.ToStr(row["SAREANAME"]) ?? "";
			// SareaAddr keeps whatever ToStr returns, without the empty-string fallback that the
			// name and receipt texts get.
			info.SareaAddr = SADataBase.ToStr(row["SAREAADDR"]);
			info.FirmId = SADataBase.ToInt(row["FIRMID"]);
			info.CashierProfileId = SADataBase.ToInt(row["CASHPROFILEID"]);
			info.PrcLevelId = SADataBase.ToInt(row["PRCLEVELID"]);
			info.WarehouseId = SADataBase.ToNullableInt(row["WAREHOUSEID"]);
			info.ArtHotKeySetId = SADataBase.ToNullableInt(row["ARTHOTKEYSETID"]);
			info.PrnSchemeId = SADataBase.ToNullableInt(row["PRNSCHEMEID"]);
			int? askPinCode = SADataBase.ToNullableInt(row["ASKPINCODE"]);
			// ASKPINCODE maps NULL to null, 0 to false and any other value to true.
			info.AskPinCode = askPinCode.HasValue ? askPinCode.Value != 0 : (bool?)null;
			int? currencyId = SADataBase.ToNullableInt(row["CURRENCYID"]);
			info.Currency = currencyId.HasValue ? CurrencySource.Find(c => c.Id == currencyId.Value) : null;
			info.ReceiptHeader = SADataBase.ToStr(row["RECEIPTHEADER"]) ?? "";
			info.ReceiptFirstHeader = SADataBase.ToStr(row["RECEIPTFIRSTHEADER"]) ?? "";
			info.ReceiptFooter = SADataBase.ToStr(row["RECEIPTFOOTER"]) ?? "";
			info.ReceiptEndFooter = SADataBase.ToStr(row["RECEIPTENDFOOTER"]) ?? "";
			return info;
		}

		/// <summary>Уровни цен точки продаж (SAREAPRC): изменения пишутся при Save окна.</summary>
		private class SareaPrcDomain : IUpdateSareaFormSareaPrcDomain, IUpdateSareaFormShowSareaPrcDomain,
			IUpdateSareaFormAddSareaPrcDomain, IUpdateSareaFormDeleteSareaPrcDomain
		{
			/// <summary>
			/// Writes are handed to the owner's AddChange, so SAREAPRC changes go through the same
			/// channel as the SAREA record's own writes.
			/// </summary>
			private readonly UpdateSareaFormDomain owner;
			private DataTable source = new DataTable("SAREAPRC");

			public SareaPrcDomain(UpdateSareaFormDomain owner)
			{
				this.owner = owner;
				// The initial table already has the PRCLEVELID column, so a binding made before
				// the first load finds it.
				source.Columns.Add("PRCLEVELID", typeof(int));
			}

			public event MethodInvoker SourceUpdatingWasFinished;
			/// <summary>
			/// Forwards subscribers to the owner's event, so they receive the owner's messages;
			/// this class never raises the event itself.
			/// </summary>
			public event InfoEventHandler NeedToUpdateDBOperationInformation { add { owner.NeedToUpdateDBOperationInformation += value; } remove { owner.NeedToUpdateDBOperationInformation -= value; } }

			public IUpdateSareaFormShowSareaPrcDomain IShowDomain { get { return this; } }
			public IUpdateSareaFormAddSareaPrcDomain IAddDomain { get { return this; } }
			public IUpdateSareaFormDeleteSareaPrcDomain IDeleteDomain { get { return this; } }
			public DataTable Source { get { return source; } }
			public string PrcLevelId { get { return "PRCLEVELID"; } }

			public void LoadDataIntoDataSet(int sareaId)
			{
				DataTable table = SADataBase.Select("SELECT PRCLEVELID FROM SAREAPRC WHERE SAREAID = :SAREAID AND DELFLAG = 0",
					SADataBase.P("SAREAPRC", "SAREAID", sareaId));
				// The result is rebuilt as a one-column table instead of using the query table, so
				// PRCLEVELID is always typed int.
				DataTable result = new DataTable("SAREAPRC");
				result.Columns.Add("PRCLEVELID", typeof(int));
				foreach (DataRow row in table.Rows)
					result.Rows.Add(SADataBase.ToInt(row["PRCLEVELID"]));
				source = result;
				// The handler is copied to a local before the null check, so an unsubscribe
				// between the check and the call cannot leave it null.
				MethodInvoker handler = SourceUpdatingWasFinished;
				if (handler != null)
					handler();
			}

			/// <summary>Связь, удалённая раньше, оживает.</summary>
			public void Add(int sareaId, int prcLevelId)
			{
				owner.AddChange("SAREAPRC", delegate
				{
					QueryParam[] keys = { SADataBase.P("SAREAPRC", "SAREAID", sareaId), SADataBase.P("SAREAPRC", "PRCLEVELID", prcLevelId) };
					// If the link (SAREAID 5, PRCLEVELID 2) was deleted earlier, its row exists,
					// the UPDATE changes 1 row and no INSERT follows. A link that was never stored
					// changes 0 rows and is inserted. Both statements use the same keys array.
					if (SADataBase.Execute("UPDATE SAREAPRC SET DELFLAG = 0 WHERE SAREAID = :SAREAID AND PRCLEVELID = :PRCLEVELID", keys) == 0)
						SADataBase.Execute("INSERT INTO SAREAPRC (SAREAID, PRCLEVELID, DELFLAG) VALUES (:SAREAID, :PRCLEVELID, 0)", keys);
				});
			}

			public void Delete(int sareaId, int prcLevelId)
			{
				owner.AddChange("SAREAPRC", delegate
				{
					// This is a soft delete only: the row stays, so a later Add revives it through
					// the UPDATE.
					SADataBase.Execute("UPDATE SAREAPRC SET DELFLAG = 1 WHERE SAREAID = :SAREAID AND PRCLEVELID = :PRCLEVELID",
						SADataBase.P("SAREAPRC", "SAREAID", sareaId), SADataBase.P("SAREAPRC", "PRCLEVELID", prcLevelId));
				});
			}
		}
	}

	/// <summary>Действующие записи справочника (код, имя) для выбора в окне точки продаж.</summary>
	internal class ListDomain : IUpdateSareaFormArtHotKeySetDomain, IUpdateSareaFormShowArtHotKeySetDomain,
		IUpdateSareaFormFirmDomain, IUpdateSareaFormShowFirmDomain, IUpdateSareaFormWarehouseDomain,
		IUpdateSareaFormShowWarehouseDomain, IUpdateSareaFormCashProfileDomain, IUpdateSareaFormShowCashProfileDomain,
		IUpdateSareaFormPrnSchemeDomain, IUpdateSareaFormShowPrnSchemeDomain
	{
		protected readonly string table;
		protected readonly string idColumn;
		protected readonly string nameColumn;
		/// <summary>
		/// Finish replaces this table wholesale; it starts as an empty named table with no columns.
		/// </summary>
		protected DataTable source;

		public ListDomain(string table, string idColumn, string nameColumn)
		{
			this.table = table;
			this.idColumn = idColumn;
			this.nameColumn = nameColumn;
			source = new DataTable(table);
		}

		/// <summary>
		/// Only a Finished event exists here; nothing is raised before the swap.
		/// </summary>
		public event MethodInvoker SourceUpdatingWasFinished;
		public event InfoEventHandler NeedToUpdateDBOperationInformation;

		public DataTable Source { get { return source; } }
		/// <summary>
		/// Every per-table column-name property returns the same two names given to the
		/// constructor, whichever interface asks for them.
		/// </summary>
		public string ArtHotKeySetIdColumnName { get { return idColumn; } }
		public string ArtHotKeySetNameColumnName { get { return nameColumn; } }
		public string FirmIdColumnName { get { return idColumn; } }
		public string FirmNameColumnName { get { return nameColumn; } }
		public string WarehouseIdColumnName { get { return idColumn; } }
		public string WarehouseNameColumnName { get { return nameColumn; } }
		public string CashProfileIdColumnName { get { return idColumn; } }
		public string CashProfileNameColumnName { get { return nameColumn; } }
		public string PrnSchemeIdColumnName { get { return idColumn; } }
		public string PrnSchemeNameColumnName { get { return nameColumn; } }

		/// <summary>
		/// Each interface declares its own IShowDomain, and all of them return this instance, so
		/// each is implemented explicitly; the form gets whichever one matches the interface it
		/// holds.
		/// </summary>
		IUpdateSareaFormShowArtHotKeySetDomain IUpdateSareaFormArtHotKeySetDomain.IShowDomain { get { return this; } }
		IUpdateSareaFormShowFirmDomain IUpdateSareaFormFirmDomain.IShowDomain { get { return this; } }
		IUpdateSareaFormShowWarehouseDomain IUpdateSareaFormWarehouseDomain.IShowDomain { get { return this; } }
		IUpdateSareaFormShowCashProfileDomain IUpdateSareaFormCashProfileDomain.IShowDomain { get { return this; } }
		IUpdateSareaFormShowPrnSchemeDomain IUpdateSareaFormPrnSchemeDomain.IShowDomain { get { return this; } }

		public virtual void LoadNotDeletedData()
		{
			// Raises the loading message before querying. For firms the formatted query is SELECT
			// FIRMID, FIRMNAME FROM FIRM WHERE DELFLAG = 0 ORDER BY FIRMNAME, FIRMID.
			Inform();
			// Имена таблицы и полей — постоянные этого класса, не ввод пользователя.
			DataTable result = SADataBase.Select(string.Format(
				"SELECT {1}, {2} FROM {0} WHERE DELFLAG = 0 ORDER BY {2}, {1}", table, idColumn, nameColumn));
			result.TableName = table;
			Finish(result);
		}

		protected void Inform()
		{
			InfoEventHandler handler = NeedToUpdateDBOperationInformation;
			if (handler != null)
				handler(this, new InfoEventArgs("Загрузка данных..."));
		}

		/// <summary>
		/// Shared by ListDomain and PrcLevelListDomain: it swaps the table first, then notifies, so
		/// handlers already see the new Source.
		/// </summary>
		protected void Finish(DataTable result)
		{
			source = result;
			MethodInvoker handler = SourceUpdatingWasFinished;
			if (handler != null)
				handler();
		}
	}

	/// <summary>Уровни цен с флагами выбора для точки продаж.</summary>
	internal class PrcLevelListDomain : ListDomain, IUpdateSareaFormPrclevelDomain, IUpdateSareaFormShowPrclevelDomain
	{
		public PrcLevelListDomain()
			: base("PRCLEVEL", "PRCLEVELID", "PRCLEVELNAME")
		{
		}

		IUpdateSareaFormShowPrclevelDomain IUpdateSareaFormPrclevelDomain.IShowDomain { get { return this; } }
		public string PrclevelIdColumnName { get { return idColumn; } }
		public string PrclevelNameColumnName { get { return nameColumn; } }
		public string DefaultColumnName { get { return "ISDEFAULT"; } }
		public string IsInSareaPrcColumnName { get { return "ISINSAREAPRC"; } }
		public string WasInSareaPrcColumnName { get { return "WASINSAREAPRC"; } }

		/// <summary>
		/// Replaces the plain load with a fixed-schema table that adds three int flag columns after
		/// the id and the name.
		/// </summary>
		public override void LoadNotDeletedData()
		{
			Inform();
			DataTable table = SADataBase.Select(
				"SELECT PRCLEVELID, PRCLEVELNAME FROM PRCLEVEL WHERE DELFLAG = 0 ORDER BY PRCLEVELNAME, PRCLEVELID");
			DataTable result = new DataTable("PRCLEVEL");
			result.Columns.Add(idColumn, typeof(int));
			result.Columns.Add(nameColumn, typeof(string));
			result.Columns.Add(DefaultColumnName, typeof(int));
			result.Columns.Add(IsInSareaPrcColumnName, typeof(int));
			result.Columns.Add(WasInSareaPrcColumnName, typeof(int));
			// Lets Rows.Find locate a level by its id; a repeated PRCLEVELID from the query would
			// make Rows.Add throw a ConstraintException.
			result.PrimaryKey = new DataColumn[] { result.Columns[idColumn] };
			// All three flags start at 0 for every level; this method sets none of them.
			foreach (DataRow row in table.Rows)
				result.Rows.Add(SADataBase.ToInt(row["PRCLEVELID"]), SADataBase.ToStr(row["PRCLEVELNAME"]), 0, 0, 0);
			// Marks every row Unchanged, so only later flag edits appear as Modified rows in
			// GetChanges.
			result.AcceptChanges();
			Finish(result);
		}
	}
}
