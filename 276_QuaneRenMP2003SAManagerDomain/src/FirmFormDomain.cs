/*
 * Backs the firm list window and the firm edit window. FirmFormDomain loads either the active or
 * the deleted firms into one DataTable and remembers which list it showed. It registers soft
 * delete and restore through AddChange, with their rules checked inside the delegates.
 * UpdateFirmFormDomain fills the currency, loyalty-club and free-warehouse lists before building a
 * FirmInfo, because the firm's currency and club are resolved from those lists by id. Add and
 * Modify check the name, write the FIRM row and then replace the firm's FIRMWAREHOUSE rows, all
 * within one registered delegate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.Domain
{
	#region Interfaces of the firm list window

	public interface IFirmFormShowFirmDomain
	{
		DataTable Source { get; }
		string FirmIdColumnName { get; }
		string FirmNameColumnName { get; }
		void LoadNotDeletedData();
		void LoadDeletedData();
		bool UpdateSource();
	}

	public interface IFirmFormDeleteFirmDomain
	{
		void Delete(int firmId);
	}

	public interface IFirmFormRestoreFirmDomain
	{
		void Restore(int firmId);
	}

	public interface IFirmFormFirmDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IFirmFormShowFirmDomain IShow { get; }
		IFirmFormDeleteFirmDomain IDelete { get; }
		IFirmFormRestoreFirmDomain IRestore { get; }
		IPermissions IPermissions { get; }
		int GetNumberNotDeletedSareas(int firmId);
	}

	public interface IFirmFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IFirmFormFirmDomain IFirmDomain { get; }
		IUpdateFirmFormDomain IUpdateFirmFormDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	#region Interfaces of the firm edit window

	public interface IUpdateFirmFormShowFirmDomain
	{
		FirmInfo Source { get; }
		List<Currency> CurrencySource { get; }
		List<LoyaltyClub> LoyaltyClubSource { get; }
		List<Warehouse> WarehouseSource { get; }
		void AddNew();
		void LoadRecordIntoDataSet(int firmId);
	}

	public interface IUpdateFirmFormAddFirmDomain
	{
		void Add(string firmName, string firmAddress, string docPrefix, string taxIdentNum, string registryNum, string phones,
			string mailAddr, string certificateNum, Currency currency, LoyaltyClub loyaltyClub, bool? askPinCode,
			List<Warehouse> warehouses);
	}

	public interface IUpdateFirmFormModifyFirmDomain
	{
		void Modify(int firmId, string firmName, string firmAddress, string docPrefix, string taxIdentNum, string registryNum,
			string phones, string mailAddr, string certificateNum, Currency currency, LoyaltyClub loyaltyClub, bool? askPinCode,
			List<Warehouse> warehouses);
	}

	public interface IUpdateFirmFormFirmDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateFirmFormShowFirmDomain IShow { get; }
		IUpdateFirmFormAddFirmDomain IAdd { get; }
		IUpdateFirmFormModifyFirmDomain IModify { get; }
		FirmInfo GetFirmInfo(string firmName);
	}

	public interface IUpdateFirmFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateFirmFormFirmDomain IFirmDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	/// <summary>
	/// Окно фирм: список действующих или удалённых фирм (FIRM), удаление и восстановление.
	/// </summary>
	internal class FirmFormDomain : BaseDomain, IFirmFormDomain, IFirmFormFirmDomain, IFirmFormShowFirmDomain,
		IFirmFormDeleteFirmDomain, IFirmFormRestoreFirmDomain
	{
		private DataTable source = new DataTable("FIRM");
		/// <summary>
		/// Which list was loaded last, so UpdateSource reloads the same one.
		/// </summary>
		private bool deletedAreLoaded;

		public FirmFormDomain()
			: base("FIRM")
		{
		}

		public IFirmFormFirmDomain IFirmDomain { get { return this; } }
		public IFirmFormShowFirmDomain IShow { get { return this; } }
		public IFirmFormDeleteFirmDomain IDelete { get { return this; } }
		public IFirmFormRestoreFirmDomain IRestore { get { return this; } }

		/// <summary>Окно изменения фирмы: свой домен на каждое открытие.</summary>
		public IUpdateFirmFormDomain IUpdateFirmFormDomain
		{
			get { return new UpdateFirmFormDomain(); }
		}

		public IPermissions IPermissions
		{
			get { return new Permissions(CurrentSAUser.Instance.GetPermissions(PermissionObject.FirmForm)); }
		}

		public DataTable Source { get { return source; } }
		public string FirmIdColumnName { get { return "FIRMID"; } }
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
			// Reloads whichever list was shown last and reports whether it has any rows.
			Load(deletedAreLoaded);
			return source.Rows.Count != 0;
		}

		private void Load(bool deleted)
		{
			Inform("Загрузка данных...");
			DataTable table = SADataBase.Select(
				"SELECT FIRMID, FIRMNAME FROM FIRM WHERE DELFLAG = :DELFLAG ORDER BY FIRMNAME, FIRMID",
				SADataBase.P("FIRM", "DELFLAG", deleted ? 1 : 0));
			// Keeps the name FIRM that the initial empty table had, whatever name Select gives the
			// result.
			table.TableName = "FIRM";
			// Источник заменяется сразу после запроса: окно отвязывает от него таблицу лишь на этот миг.
			RaiseSourceUpdatingWasStarted();
			source = table;
			deletedAreLoaded = deleted;
			RaiseSourceUpdatingWasFinished();
		}

		public int GetNumberNotDeletedSareas(int firmId)
		{
			// Counts active points of sale only; the window uses it, and Delete uses it as its
			// rule.
			return SADataBase.ToInt(SADataBase.Scalar(
				"SELECT COUNT(*) FROM SAREA WHERE FIRMID = :FIRMID AND DELFLAG = 0",
				SADataBase.P("SAREA", "FIRMID", firmId)));
		}

		/// <summary>Фирма с действующими точками продаж не удаляется.</summary>
		public void Delete(int firmId)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.FirmForm, Permission.Delete);
			// The count is taken when the delegate runs, not at this call.
			AddChange("FIRM", delegate
			{
				if (GetNumberNotDeletedSareas(firmId) > 0)
					throw new ServerPolicyException("Фирма связана с действующими точками продаж и не может быть удалена.");
				SADataBase.Execute("UPDATE FIRM SET DELFLAG = 1 WHERE FIRMID = :FIRMID", SADataBase.P("FIRM", "FIRMID", firmId));
			});
		}

		/// <summary>Фирма не восстанавливается, если её имя уже носит действующая фирма.</summary>
		public void Restore(int firmId)
		{
			// Restoring needs the Delete permission.
			CurrentSAUser.Instance.Demand(PermissionObject.FirmForm, Permission.Delete);
			AddChange("FIRM", delegate
			{
				// Names are compared exactly as stored, so a name differing only in case or edge
				// spaces does not block the restore, and the deleted firm itself never counts. If
				// no row has this id, the subquery yields no name and the count is 0.
				int sameName = SADataBase.ToInt(SADataBase.Scalar(
					"SELECT COUNT(*) FROM FIRM f WHERE f.DELFLAG = 0 AND f.FIRMNAME = (SELECT FIRMNAME FROM FIRM WHERE FIRMID = :FIRMID)",
					SADataBase.P("FIRM", "FIRMID", firmId)));
				if (sameName > 0)
					throw new ServerPolicyException("Действующая фирма с таким именем уже есть.");
				SADataBase.Execute("UPDATE FIRM SET DELFLAG = 0 WHERE FIRMID = :FIRMID", SADataBase.P("FIRM", "FIRMID", firmId));
			});
		}
	}

	/// <summary>
	/// Окно изменения фирмы: запись фирмы, списки валют, клубов лояльности и складов, поиск по
	/// имени, добавление и изменение.
	/// </summary>
	internal class UpdateFirmFormDomain : BaseDomain, IUpdateFirmFormDomain, IUpdateFirmFormFirmDomain,
		IUpdateFirmFormShowFirmDomain, IUpdateFirmFormAddFirmDomain, IUpdateFirmFormModifyFirmDomain
	{
		private const string Table = "FIRM";
		/// <summary>
		/// Replaced, not edited, by AddNew and LoadRecordIntoDataSet.
		/// </summary>
		private FirmInfo source = new FirmInfo();
		private List<Currency> currencySource = new List<Currency>();
		private List<LoyaltyClub> loyaltyClubSource = new List<LoyaltyClub>();
		/// <summary>
		/// Holds only warehouses linked to no firm; the firm's own ones are in Source.Warehouses.
		/// </summary>
		private List<Warehouse> warehouseSource = new List<Warehouse>();

		public UpdateFirmFormDomain()
			: base()
		{
		}

		public IUpdateFirmFormFirmDomain IFirmDomain { get { return this; } }
		public IUpdateFirmFormShowFirmDomain IShow { get { return this; } }
		public IUpdateFirmFormAddFirmDomain IAdd { get { return this; } }
		public IUpdateFirmFormModifyFirmDomain IModify { get { return this; } }

		public FirmInfo Source { get { return source; } }
		public List<Currency> CurrencySource { get { return currencySource; } }
		public List<LoyaltyClub> LoyaltyClubSource { get { return loyaltyClubSource; } }

		/// <summary>Склады, не отданные этой фирме.</summary>
		public List<Warehouse> WarehouseSource { get { return warehouseSource; } }

		public void AddNew()
		{
			// A new record has no currency, club or warehouses, but the lists are still loaded so
			// the window can offer them.
			LoadLists();
			source = new FirmInfo();
			warehouseSource = LoadWarehouses(null);
			RaiseSourceUpdatingWasFinished();
		}

		public void LoadRecordIntoDataSet(int firmId)
		{
			// The lists must be loaded before the record, because the currency and club below are
			// looked up in them.
			LoadLists();
			DataTable table = SADataBase.Select(
				"SELECT * FROM FIRM WHERE FIRMID = :FIRMID", SADataBase.P(Table, "FIRMID", firmId));
			if (table.Rows.Count == 0)
				throw new ServerPolicyException("Фирма не найдена: она удалена другим пользователем.");
			FirmInfo info = ReadFirm(table.Rows[0]);
			int? currencyId = SADataBase.ToNullableInt(table.Rows[0]["CURRENCYID"]);
			int? clubId = SADataBase.ToNullableInt(table.Rows[0]["LOYALTYCLUBID"]);
			// Only active currencies and clubs are in the lists, so a firm pointing at a deleted
			// currency or club gets null here.
			info.Currency = currencyId.HasValue ? currencySource.Find(c => c.Id == currencyId.Value) : null;
			info.LoyaltyClub = clubId.HasValue ? loyaltyClubSource.Find(c => c.Id == clubId.Value) : null;
			// Two warehouse lists: the firm's own, and the free ones it may still take.
			info.Warehouses = LoadWarehouses(firmId);
			source = info;
			warehouseSource = LoadWarehouses(null);
			RaiseSourceUpdatingWasFinished();
		}

		/// <summary>Фирма с этим именем (без учёта регистра и пробелов по краям), удалённая тоже.</summary>
		public FirmInfo GetFirmInfo(string firmName)
		{
			// Trim and case are ignored; active firms come first, then the lowest id.
			DataTable table = SADataBase.Select(
				"SELECT * FROM FIRM WHERE UPPER(TRIM(FIRMNAME)) = UPPER(TRIM(:FIRMNAME)) ORDER BY DELFLAG, FIRMID",
				SADataBase.P(Table, "FIRMNAME", firmName ?? ""));
			if (table.Rows.Count == 0)
				return new FirmInfo();
			return ReadFirm(table.Rows[0]);
		}

		public void Add(string firmName, string firmAddress, string docPrefix, string taxIdentNum, string registryNum, string phones,
			string mailAddr, string certificateNum, Currency currency, LoyaltyClub loyaltyClub, bool? askPinCode,
			List<Warehouse> warehouses)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.FirmForm, Permission.Create);
			// The id is taken at call time, before the name check inside the delegate.
			int firmId = SADataBase.NewId(Table, "FIRMID");
			// The list is copied now, so adding or removing items in the caller's list afterwards
			// does not change what is saved; the Warehouse objects themselves are shared.
			List<Warehouse> firmWarehouses = new List<Warehouse>(warehouses ?? new List<Warehouse>());
			AddChange(Table, delegate
			{
				// Any firm with this name, deleted ones included, blocks adding, since the new
				// firm has no row to match.
				if (GetFirmInfo(firmName).RecordWasFound)
					throw new ServerPolicyException("Фирма с таким именем уже есть.");
				SADataBase.Execute(
					"INSERT INTO FIRM (FIRMID, FIRMNAME, FIRMADDR, DOCPREFIX, TAXIDENTNUM, REGISTRYNUM, PHONES, MAILADDR, CERTIFICATENUM, " +
					"CURRENCYID, LOYALTYCLUBID, ASKPINCODE, DELFLAG) VALUES (:FIRMID, :FIRMNAME, :FIRMADDR, :DOCPREFIX, :TAXIDENTNUM, " +
					":REGISTRYNUM, :PHONES, :MAILADDR, :CERTIFICATENUM, :CURRENCYID, :LOYALTYCLUBID, :ASKPINCODE, 0)",
					Values(firmId, firmName, firmAddress, docPrefix, taxIdentNum, registryNum, phones, mailAddr, certificateNum,
						currency, loyaltyClub, askPinCode));
				SaveWarehouses(firmId, firmWarehouses);
			});
		}

		public void Modify(int firmId, string firmName, string firmAddress, string docPrefix, string taxIdentNum, string registryNum,
			string phones, string mailAddr, string certificateNum, Currency currency, LoyaltyClub loyaltyClub, bool? askPinCode,
			List<Warehouse> warehouses)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.FirmForm, Permission.Modify);
			List<Warehouse> firmWarehouses = new List<Warehouse>(warehouses ?? new List<Warehouse>());
			AddChange(Table, delegate
			{
				FirmInfo other = GetFirmInfo(firmName);
				// A match is allowed only when it is this same firm. For example, renaming firm 5
				// to " stock " when firm 9 is named "STOCK" throws, since the trimmed upper-case
				// names match and 9 differs from 5.
				if (other.RecordWasFound && other.FirmId != firmId)
					throw new ServerPolicyException("Фирма с таким именем уже есть.");
				// DELFLAG is not touched, so modifying a deleted firm leaves it deleted.
				SADataBase.Execute(
					"UPDATE FIRM SET FIRMNAME = :FIRMNAME, FIRMADDR = :FIRMADDR, DOCPREFIX = :DOCPREFIX, TAXIDENTNUM = :TAXIDENTNUM, " +
					"REGISTRYNUM = :REGISTRYNUM, PHONES = :PHONES, MAILADDR = :MAILADDR, CERTIFICATENUM = :CERTIFICATENUM, " +
					"CURRENCYID = :CURRENCYID, LOYALTYCLUBID = :LOYALTYCLUBID, ASKPINCODE = :ASKPINCODE WHERE FIRMID = :FIRMID",
					Values(firmId, firmName, firmAddress, docPrefix, taxIdentNum, registryNum, phones, mailAddr, certificateNum,
						currency, loyaltyClub, askPinCode));
				SaveWarehouses(firmId, firmWarehouses);
			});
		}

		private static DataProviders.QueryParam[] Values(int firmId, string firmName, string firmAddress, string docPrefix,
			string taxIdentNum, string registryNum, string phones, string mailAddr, string certificateNum, Currency currency,
			LoyaltyClub loyaltyClub, bool? askPinCode)
		{
			// One parameter set serves both INSERT and UPDATE; a null currency or club is sent as
			// a null id.
			return new DataProviders.QueryParam[]
			{
				SADataBase.P(Table, "FIRMID", firmId),
				SADataBase.P(Table, "FIRMNAME", firmName),
				SADataBase.P(Table, "FIRMADDR", firmAddress),
				SADataBase.P(Table, "DOCPREFIX", docPrefix),
				SADataBase.P(Table, "TAXIDENTNUM", taxIdentNum),
				SADataBase.P(Table, "REGISTRYNUM", registryNum),
				SADataBase.P(Table, "PHONES", phones),
				SADataBase.P(Table, "MAILADDR", mailAddr),
				SADataBase.P(Table, "CERTIFICATENUM", certificateNum),
				SADataBase.P(Table, "CURRENCYID", currency == null ? null : (object)currency.Id),
				SADataBase.P(Table, "LOYALTYCLUBID", loyaltyClub == null ? null : (object)loyaltyClub.Id),
				SADataBase.P(Table, "ASKPINCODE", SADataBase.Db(askPinCode))
			};
		}

		/// <summary>Склады фирмы: ровно переданные; склад другой фирмы ей не отдаётся.</summary>
		private static void SaveWarehouses(int firmId, List<Warehouse> warehouses)
		{
			// The firm's own links are removed outright first, so warehouses it already had do not
			// count as taken below, and the saved set is exactly the list.
			SADataBase.Execute("DELETE FROM FIRMWAREHOUSE WHERE FIRMID = :FIRMID", SADataBase.P("FIRMWAREHOUSE", "FIRMID", firmId));
			foreach (Warehouse warehouse in warehouses)
			{
				// Counts active links of this warehouse to any firm; after the delete above, that
				// means another firm or a row inserted earlier in this loop.
				int taken = SADataBase.ToInt(SADataBase.Scalar(
					"SELECT COUNT(*) FROM FIRMWAREHOUSE WHERE WAREHOUSEID = :WAREHOUSEID AND DELFLAG = 0",
					SADataBase.P("FIRMWAREHOUSE", "WAREHOUSEID", warehouse.Id)));
				// The first conflict throws. A warehouse listed twice also throws here, because
				// its second pass finds the row just inserted.
				if (taken > 0)
					throw new ServerPolicyException(string.Format("Склад \"{0}\" уже принадлежит другой фирме.", warehouse.Name));
				SADataBase.Execute("INSERT INTO FIRMWAREHOUSE (FIRMID, WAREHOUSEID, DELFLAG) VALUES (:FIRMID, :WAREHOUSEID, 0)",
					SADataBase.P("FIRMWAREHOUSE", "FIRMID", firmId),
					SADataBase.P("FIRMWAREHOUSE", "WAREHOUSEID", warehouse.Id));
			}
		}

		private static FirmInfo ReadFirm(DataRow row)
		{
			FirmInfo info = new FirmInfo();
			info.RecordWasFound = true;
			info.FirmId = SADataBase.ToInt(row["FIRMID"]);
			info.Delflag = SADataBase.ToInt(row["DELFLAG"]) != 0;
			// Only the name is turned from null into an empty string; the other text fields can
			// stay null.
			info.FirmName = SADataBase.ToStr(row["FIRMNAME"]) ?? "";
			info.FirmAddress = SADataBase.ToStr(row["FIRMADDR"]);
			info.DocPrefix = SADataBase.ToStr(row["DOCPREFIX"]);
			info.TaxIdentNum = SADataBase.ToStr(row["TAXIDENTNUM"]);
			info.RegistryNum = SADataBase.ToStr(row["REGISTRYNUM"]);
			info.Phones = SADataBase.ToStr(row["PHONES"]);
			info.MailAddr = SADataBase.ToStr(row["MAILADDR"]);
			info.CertificateNum = SADataBase.ToStr(row["CERTIFICATENUM"]);
			// A null ASKPINCODE stays null rather than false; any non-zero value means true.
			int? askPinCode = SADataBase.ToNullableInt(row["ASKPINCODE"]);
			info.AskPinCode = askPinCode.HasValue ? askPinCode.Value != 0 : (bool?)null;
			return info;
		}

		private void LoadLists()
		{
			// Both lists are built locally and assigned together at the end, so a failing query
			// leaves the old lists in place.
			List<Currency> currencies = new List<Currency>();
			foreach (DataRow row in SADataBase.Select(
				"SELECT CURRENCYID, CURRENCYNAME, CURRENCYRATE FROM CURRENCY WHERE DELFLAG = 0 ORDER BY CURRENCYNAME").Rows)
			{
				Currency currency = new Currency();
				currency.Id = SADataBase.ToInt(row["CURRENCYID"]);
				currency.Name = SADataBase.ToStr(row["CURRENCYNAME"]);
				// A null rate is read as 0.
				currency.Rate = row["CURRENCYRATE"] == DBNull.Value ? 0m : Convert.ToDecimal(row["CURRENCYRATE"]);
				currencies.Add(currency);
			}
			List<LoyaltyClub> clubs = new List<LoyaltyClub>();
			foreach (DataRow row in SADataBase.Select(
				"SELECT LOYALTYCLUBID, LOYALTYCLUBNAME FROM LOYALTYCLUB WHERE DELFLAG = 0 ORDER BY LOYALTYCLUBNAME").Rows)
			{
				LoyaltyClub club = new LoyaltyClub();
				club.Id = SADataBase.ToInt(row["LOYALTYCLUBID"]);
				club.Name = SADataBase.ToStr(row["LOYALTYCLUBNAME"]);
				clubs.Add(club);
			}
			currencySource = currencies;
			loyaltyClubSource = clubs;
		}

		/// <summary>Склады фирмы; firmId null — действующие склады, не отданные ни одной фирме.</summary>
		private static List<Warehouse> LoadWarehouses(int? firmId)
		{
			// For a firm, links are filtered by their own DELFLAG only. With null, only active
			// warehouses with no active link to any firm are returned, so a warehouse whose links
			// are all soft-deleted counts as free.
			DataTable table = firmId.HasValue
				? SADataBase.Select(
					"SELECT w.WAREHOUSEID, w.WAREHOUSENAME FROM WAREHOUSE w JOIN FIRMWAREHOUSE fw ON fw.WAREHOUSEID = w.WAREHOUSEID " +
					"WHERE fw.FIRMID = :FIRMID AND fw.DELFLAG = 0 ORDER BY w.WAREHOUSENAME",
					SADataBase.P("FIRMWAREHOUSE", "FIRMID", firmId.Value))
				: SADataBase.Select(
					"SELECT WAREHOUSEID, WAREHOUSENAME FROM WAREHOUSE WHERE DELFLAG = 0 AND WAREHOUSEID NOT IN " +
					"(SELECT WAREHOUSEID FROM FIRMWAREHOUSE WHERE DELFLAG = 0) ORDER BY WAREHOUSENAME");
			List<Warehouse> result = new List<Warehouse>();
			foreach (DataRow row in table.Rows)
			{
				Warehouse warehouse = new Warehouse();
				warehouse.Id = SADataBase.ToInt(row["WAREHOUSEID"]);
				warehouse.Name = SADataBase.ToStr(row["WAREHOUSENAME"]);
				result.Add(warehouse);
			}
			return result;
		}
	}
}
