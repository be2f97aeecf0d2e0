/*
 * Backs the tax group and price level windows with operations on the TAXGRP and PRCLEVEL tables:
 * read, add, change, soft delete and restore. Each domain class implements all of its window's
 * interfaces itself and returns this for the sub-interface properties, so every view shares one
 * loaded Source and one set of events. Reads run immediately and replace Source with a whole new
 * table. Writes demand a permission at once, then pass their SQL as a delegate to AddChange
 * instead of running it. Price level validation sits inside those delegates, so it checks the
 * database as it stands when the delegate runs.
 */
using System;
using System.Data;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>Налоговая группа (TAXGRP): ставка в сотых долях процента.</summary>
	public struct TaxGrpInfo
	{
		public int TaxGrpId;
		public string TaxGrpName;
		/// <summary>
		/// Example: a rate of 12.5% is stored as 1250.
		/// </summary>
		public int TaxGrpRate;
		public int TaxGrpType;
		/// <summary>
		/// Values writes this into DELFLAG as 1 or 0.
		/// </summary>
		public bool Delflag;
	}

	/// <summary>Уровень цен (PRCLEVEL): ключ (номер уровня на кассе, может быть пуст) и имя.</summary>
	[Serializable]
	public class PrcLevelInfo
	{
		/// <summary>
		/// False when Find saw no matching row; the other fields then keep their defaults.
		/// </summary>
		public bool RecordWasFound;
		public bool Delflag;
		public int PrcLevelId;
		/// <summary>
		/// A null key is written through SADataBase.Db and read back with ToNullableInt, and Check
		/// skips the key uniqueness test for it.
		/// </summary>
		public int? PrcLevelKey;
		public string PrcLevelName;
	}

	#region Interfaces of the tax group window

	public interface ITaxGrpFormShowTaxGrpDomain
	{
		/// <summary>Все группы (ключ — TAXGRPID): DELFLAG — Int16, TAXGRPRATE — Int32.</summary>
		DataTable Source { get; }
		string DelflagColumnName { get; }
		string TaxGrpRateColumnName { get; }
		void LoadRecordsIntoDataSet();
	}

	public interface ITaxGrpFormAddTaxGrpDomain
	{
		void Add(TaxGrpInfo taxGrp);
	}

	public interface ITaxGrpFormModifyTaxGrpDomain
	{
		void Modify(TaxGrpInfo taxGrp);
	}

	public interface ITaxGrpFormTaxGrpDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		ITaxGrpFormShowTaxGrpDomain IShowDomain { get; }
		ITaxGrpFormAddTaxGrpDomain IAddDomain { get; }
		ITaxGrpFormModifyTaxGrpDomain IModifyDomain { get; }
		IPermissions IPermissions { get; }
	}

	public interface ITaxGrpFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		ITaxGrpFormTaxGrpDomain ITaxGrpDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	#region Interfaces of the price level windows

	public interface IPrcLevelFormShowPrcLevelDomain
	{
		DataTable Source { get; }
		string PrcLevelIdColumnName { get; }
		string PrcLevelKeyColumnName { get; }
		string PrcLevelNameColumnName { get; }
		void LoadNotDeletedData();
		void LoadDeletedData();
		bool UpdateSource();
	}

	public interface IPrcLevelFormDeletePrcLevelDomain
	{
		void Delete(int prcLevelId);
	}

	public interface IPrcLevelFormRestorePrcLevelDomain
	{
		void Restore(int prcLevelId);
	}

	public interface IPrcLevelFormPrcLevelDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IPrcLevelFormShowPrcLevelDomain IShowDomain { get; }
		IPrcLevelFormDeletePrcLevelDomain IDeleteDomain { get; }
		IPrcLevelFormRestorePrcLevelDomain IRestoreDomain { get; }
		IPermissions IPermissions { get; }
		int GetNumberNotDeletedSareaRecords(int prcLevelId);
		int GetNumberNotDeletedPackPrcRecords(int prcLevelId);
	}

	public interface IPrcLevelFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IPrcLevelFormPrcLevelDomain IPrcLevelDomain { get; }
		IUpdatePrcLevelFormDomain IUpdatePrcLevelFormDomain { get; }
		void Save();
		void Clear();
	}

	/// <summary>Окно изменения уровня цен.</summary>
	public interface IUpdatePrcLevelFormDomain
	{
		PrcLevelInfo GetPrcLevelInfo(int prcLevelId);
		PrcLevelInfo GetPrcLevelInfoByName(string prcLevelName);
		void Add(int? prcLevelKey, string prcLevelName);
		void Modify(int prcLevelId, int? prcLevelKey, string prcLevelName);
		void Save();
		void Clear();
	}

	#endregion

	/// <summary>Окно налоговых групп: все группы таблицей, изменения строк записываются одним Save.</summary>
	internal class TaxGrpFormDomain : BaseDomain, ITaxGrpFormDomain, ITaxGrpFormTaxGrpDomain, ITaxGrpFormShowTaxGrpDomain,
		ITaxGrpFormAddTaxGrpDomain, ITaxGrpFormModifyTaxGrpDomain
	{
		private const string Table = "TAXGRP";
		/// <summary>
		/// LoadRecordsIntoDataSet replaces this table rather than refilling it, so a reference
		/// taken from Source earlier still points at the old table.
		/// </summary>
		private DataTable source = new DataTable(Table);

		public TaxGrpFormDomain()
			: base(Table)
		{
		}

		public ITaxGrpFormTaxGrpDomain ITaxGrpDomain { get { return this; } }
		public ITaxGrpFormShowTaxGrpDomain IShowDomain { get { return this; } }
		public ITaxGrpFormAddTaxGrpDomain IAddDomain { get { return this; } }
		public ITaxGrpFormModifyTaxGrpDomain IModifyDomain { get { return this; } }

		public IPermissions IPermissions
		{
			// A new Permissions is built on each read, so it reflects the current user's rights at
			// that moment.
			get { return new Permissions(CurrentSAUser.Instance.GetPermissions(PermissionObject.TaxGrpForm)); }
		}

		public DataTable Source { get { return source; } }
		public string DelflagColumnName { get { return "DELFLAG"; } }
		public string TaxGrpRateColumnName { get { return "TAXGRPRATE"; } }

		public void LoadRecordsIntoDataSet()
		{
			Inform("Загрузка данных...");
			// COALESCE turns a missing rate into 0, and the cast gives DELFLAG the Int16 type that
			// Source promises.
			DataTable table = SADataBase.Select(
				"SELECT TAXGRPID, TAXGRPNAME, COALESCE(TAXGRPRATE, 0) AS TAXGRPRATE, TAXGRPTYPE, CAST(DELFLAG AS smallint) AS DELFLAG " +
				"FROM TAXGRP ORDER BY TAXGRPID");
			table.TableName = Table;
			// The key on TAXGRPID lets callers find a group's row with Rows.Find.
			table.PrimaryKey = new DataColumn[] { table.Columns["TAXGRPID"] };
			source = table;
			// Only the finished event is raised here; this window has no started event.
			RaiseSourceUpdatingWasFinished();
		}

		public void Add(TaxGrpInfo taxGrp)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.TaxGrpForm, Permission.Modify);
			// The INSERT is wrapped in a delegate and handed to AddChange, so it does not touch
			// the database here. taxGrp is a struct parameter, so the closure holds a copy and
			// later edits by the caller do not change what gets written.
			AddChange(Table, delegate
			{
				SADataBase.Execute("INSERT INTO TAXGRP (TAXGRPID, TAXGRPNAME, TAXGRPRATE, TAXGRPTYPE, DELFLAG) " +
					"VALUES (:TAXGRPID, :TAXGRPNAME, :TAXGRPRATE, :TAXGRPTYPE, :DELFLAG)", Values(taxGrp));
			});
		}

		public void Modify(TaxGrpInfo taxGrp)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.TaxGrpForm, Permission.Modify);
			AddChange(Table, delegate
			{
				// The UPDATE rewrites every column, DELFLAG included, so the same call marks a
				// group deleted or brings it back, depending on taxGrp.Delflag.
				SADataBase.Execute("UPDATE TAXGRP SET TAXGRPNAME = :TAXGRPNAME, TAXGRPRATE = :TAXGRPRATE, TAXGRPTYPE = :TAXGRPTYPE, " +
					"DELFLAG = :DELFLAG WHERE TAXGRPID = :TAXGRPID", Values(taxGrp));
			});
		}

		/// <summary>
		/// Builds the five parameters that the INSERT and the UPDATE share; their names must match
		/// the :placeholders in both statements.
		/// </summary>
		private static DataProviders.QueryParam[] Values(TaxGrpInfo taxGrp)
		{
			return new DataProviders.QueryParam[]
			{
				SADataBase.P(Table, "TAXGRPID", taxGrp.TaxGrpId),
				SADataBase.P(Table, "TAXGRPNAME", taxGrp.TaxGrpName),
				SADataBase.P(Table, "TAXGRPRATE", taxGrp.TaxGrpRate),
				SADataBase.P(Table, "TAXGRPTYPE", taxGrp.TaxGrpType),
				SADataBase.P(Table, "DELFLAG", taxGrp.Delflag ? 1 : 0)
			};
		}
	}

	/// <summary>Окно уровней цен: список, удаление (уровень, что используют точки продаж или цены, остаётся), восстановление.</summary>
	internal class PrcLevelFormDomain : BaseDomain, IPrcLevelFormDomain, IPrcLevelFormPrcLevelDomain, IPrcLevelFormShowPrcLevelDomain,
		IPrcLevelFormDeletePrcLevelDomain, IPrcLevelFormRestorePrcLevelDomain
	{
		private const string Table = "PRCLEVEL";
		private DataTable source = new DataTable(Table);
		/// <summary>
		/// Remembers which set the last Load fetched, so UpdateSource reloads the same set. It
		/// starts false, so a refresh before any load shows the not-deleted levels.
		/// </summary>
		private bool deletedAreLoaded;

		public PrcLevelFormDomain()
			: base(Table)
		{
		}

		public IPrcLevelFormPrcLevelDomain IPrcLevelDomain { get { return this; } }
		public IPrcLevelFormShowPrcLevelDomain IShowDomain { get { return this; } }
		public IPrcLevelFormDeletePrcLevelDomain IDeleteDomain { get { return this; } }
		public IPrcLevelFormRestorePrcLevelDomain IRestoreDomain { get { return this; } }
		/// <summary>
		/// Each read constructs a new UpdatePrcLevelFormDomain, so a caller must keep one reference
		/// for its Add or Modify calls and the Save that follows them.
		/// </summary>
		public IUpdatePrcLevelFormDomain IUpdatePrcLevelFormDomain { get { return new UpdatePrcLevelFormDomain(); } }

		public IPermissions IPermissions
		{
			get { return new Permissions(CurrentSAUser.Instance.GetPermissions(PermissionObject.PrcLevelForm)); }
		}

		public DataTable Source { get { return source; } }
		public string PrcLevelIdColumnName { get { return "PRCLEVELID"; } }
		public string PrcLevelKeyColumnName { get { return "PRCLEVELKEY"; } }
		public string PrcLevelNameColumnName { get { return "PRCLEVELNAME"; } }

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
			// Reports whether the reloaded view has any rows, e.g. false after the last
			// not-deleted level was removed.
			return source.Rows.Count != 0;
		}

		private void Load(bool deleted)
		{
			Inform("Загрузка данных...");
			// DELFLAG is bound as 1 for the deleted view and 0 otherwise. Rows sort by name, and
			// the id breaks ties between equal names.
			DataTable table = SADataBase.Select("SELECT PRCLEVELID, PRCLEVELKEY, PRCLEVELNAME FROM PRCLEVEL WHERE DELFLAG = :DELFLAG " +
				"ORDER BY PRCLEVELNAME, PRCLEVELID", SADataBase.P(Table, "DELFLAG", deleted ? 1 : 0));
			table.TableName = Table;
			// Listeners of the started event still see the old table in Source; listeners of the
			// finished event see the new table and the updated deletedAreLoaded.
			RaiseSourceUpdatingWasStarted();
			source = table;
			deletedAreLoaded = deleted;
			RaiseSourceUpdatingWasFinished();
		}

		public int GetNumberNotDeletedSareaRecords(int prcLevelId)
		{
			// Counts only not-deleted sales points that use the level, so a level referenced only
			// by deleted rows gives 0.
			return SADataBase.ToInt(SADataBase.Scalar("SELECT COUNT(*) FROM SAREA WHERE PRCLEVELID = :PRCLEVELID AND DELFLAG = 0",
				SADataBase.P("SAREA", "PRCLEVELID", prcLevelId)));
		}

		public int GetNumberNotDeletedPackPrcRecords(int prcLevelId)
		{
			return SADataBase.ToInt(SADataBase.Scalar("SELECT COUNT(*) FROM PACKPRC WHERE PRCLEVELID = :PRCLEVELID AND DELFLAG = 0",
				SADataBase.P("PACKPRC", "PRCLEVELID", prcLevelId)));
		}

		public void Delete(int prcLevelId)
		{
			// The Delete right is demanded at call time; the usage check below waits until the
			// delegate runs.
			CurrentSAUser.Instance.Demand(PermissionObject.PrcLevelForm, Permission.Delete);
			AddChange(Table, delegate
			{
				// The || stops at the first non-zero count. Example: 0 sales points but 2 live
				// prices makes the second count 2, so the exception is thrown and DELFLAG stays
				// unchanged.
				if (GetNumberNotDeletedSareaRecords(prcLevelId) > 0 || GetNumberNotDeletedPackPrcRecords(prcLevelId) > 0)
					throw new ServerPolicyException("Уровень цен используется точками продаж или ценами и не может быть удален.");
				// Soft delete: the row stays and only DELFLAG becomes 1, which is what Restore
				// undoes.
				SADataBase.Execute("UPDATE PRCLEVEL SET DELFLAG = 1 WHERE PRCLEVELID = :PRCLEVELID", SADataBase.P(Table, "PRCLEVELID", prcLevelId));
			});
		}

		public void Restore(int prcLevelId)
		{
			// Restoring is guarded by the same Delete right as deleting.
			CurrentSAUser.Instance.Demand(PermissionObject.PrcLevelForm, Permission.Delete);
			AddChange(Table, delegate
			{
				SADataBase.Execute("UPDATE PRCLEVEL SET DELFLAG = 0 WHERE PRCLEVELID = :PRCLEVELID", SADataBase.P(Table, "PRCLEVELID", prcLevelId));
			});
		}
	}

	/// <summary>Уровень цен: имя и ключ у каждого свои.</summary>
	internal class UpdatePrcLevelFormDomain : BaseDomain, IUpdatePrcLevelFormDomain
	{
		private const string Table = "PRCLEVEL";

		public PrcLevelInfo GetPrcLevelInfo(int prcLevelId)
		{
			// Finds the row with that id whether or not it is marked deleted.
			return Find("PRCLEVELID = :PRCLEVELID", SADataBase.P(Table, "PRCLEVELID", prcLevelId));
		}

		public PrcLevelInfo GetPrcLevelInfoByName(string prcLevelName)
		{
			// UPPER and TRIM on both sides make the match ignore case and surrounding spaces, so
			// "Retail " matches "retail". A null name is sent as an empty string.
			return Find("UPPER(TRIM(PRCLEVELNAME)) = UPPER(TRIM(:PRCLEVELNAME))", SADataBase.P(Table, "PRCLEVELNAME", prcLevelName ?? ""));
		}

		private static PrcLevelInfo Find(string condition, DataProviders.QueryParam param)
		{
			// Sorting by DELFLAG then id makes a not-deleted row win when several match. Example:
			// deleted level 5 and live level 7 have the same name, so level 7 is returned.
			DataTable table = SADataBase.Select("SELECT * FROM PRCLEVEL WHERE " + condition + " ORDER BY DELFLAG, PRCLEVELID", param);
			PrcLevelInfo info = new PrcLevelInfo();
			if (table.Rows.Count == 0)
				return info;
			DataRow row = table.Rows[0];
			info.RecordWasFound = true;
			info.PrcLevelId = SADataBase.ToInt(row["PRCLEVELID"]);
			info.PrcLevelKey = SADataBase.ToNullableInt(row["PRCLEVELKEY"]);
			// A null name becomes an empty string, so PrcLevelName is never null on a found
			// record.
			info.PrcLevelName = SADataBase.ToStr(row["PRCLEVELNAME"]) ?? "";
			info.Delflag = SADataBase.ToInt(row["DELFLAG"]) != 0;
			return info;
		}

		public void Add(int? prcLevelKey, string prcLevelName)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.PrcLevelForm, Permission.Create);
			// The id is taken when Add is called, outside the delegate, and the delegate reuses
			// that same value for Check and for the INSERT.
			int id = SADataBase.NewId(Table, "PRCLEVELID");
			AddChange(Table, delegate
			{
				// Check runs inside the delegate, so it tests the table as it is when the delegate
				// runs, not when Add was called.
				Check(id, prcLevelKey, prcLevelName);
				SADataBase.Execute("INSERT INTO PRCLEVEL (PRCLEVELID, PRCLEVELKEY, PRCLEVELNAME, DELFLAG) VALUES (:PRCLEVELID, :PRCLEVELKEY, :PRCLEVELNAME, 0)",
					SADataBase.P(Table, "PRCLEVELID", id), SADataBase.P(Table, "PRCLEVELKEY", SADataBase.Db(prcLevelKey)),
					SADataBase.P(Table, "PRCLEVELNAME", prcLevelName));
			});
		}

		public void Modify(int prcLevelId, int? prcLevelKey, string prcLevelName)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.PrcLevelForm, Permission.Modify);
			AddChange(Table, delegate
			{
				Check(prcLevelId, prcLevelKey, prcLevelName);
				SADataBase.Execute("UPDATE PRCLEVEL SET PRCLEVELKEY = :PRCLEVELKEY, PRCLEVELNAME = :PRCLEVELNAME WHERE PRCLEVELID = :PRCLEVELID",
					SADataBase.P(Table, "PRCLEVELID", prcLevelId), SADataBase.P(Table, "PRCLEVELKEY", SADataBase.Db(prcLevelKey)),
					SADataBase.P(Table, "PRCLEVELNAME", prcLevelName));
			});
		}

		/// <summary>
		/// Throws ServerPolicyException if another level already has this name or this live key.
		/// prcLevelId is the row being written, so that row is never counted against itself.
		/// </summary>
		private void Check(int prcLevelId, int? prcLevelKey, string prcLevelName)
		{
			PrcLevelInfo other = GetPrcLevelInfoByName(prcLevelName);
			// Deleted levels take part in the name test. Adding a name held only by a deleted
			// level finds that row, its id differs, and Check throws. Renaming level 7 to its own
			// name finds level 7 and passes.
			if (other.RecordWasFound && other.PrcLevelId != prcLevelId)
				throw new ServerPolicyException("Уровень цен с таким наименованием уже есть.");
			// Keys are compared only among not-deleted levels. Example: level 4 keeping key 2 is
			// excluded by PRCLEVELID <> 4 and passes, while a new level with key 2 counts level 4
			// and throws.
			if (prcLevelKey.HasValue && SADataBase.ToInt(SADataBase.Scalar(
				"SELECT COUNT(*) FROM PRCLEVEL WHERE PRCLEVELKEY = :PRCLEVELKEY AND PRCLEVELID <> :PRCLEVELID AND DELFLAG = 0",
				SADataBase.P(Table, "PRCLEVELKEY", prcLevelKey.Value), SADataBase.P(Table, "PRCLEVELID", prcLevelId))) > 0)
				throw new ServerPolicyException("Уровень цен с таким ключом уже есть.");
		}
	}
}
