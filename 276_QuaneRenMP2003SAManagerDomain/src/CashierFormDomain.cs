/*
 * Backs the cashier and cashier-group windows: list views read CASHIER, CASHIERGRP, SAREA,
 * SAREACASHIER and CASHIERPVG rows into DataTables or info records, and every write is wrapped in
 * a delegate instead of being run at once. The list domains (CashierFormDomain,
 * CashierGrpFormDomain) pass deletions and restores to AddChange and hand out a fresh edit domain
 * each time one is asked for. The edit domains (UpdateCashierFormDomain,
 * UpdateCashierGrpFormDomain) own inner parts that pass their writes to the same owner's Stage, so
 * all changes made in one edit window share one staging object. Permissions are demanded when an
 * operation is called, while duplicate-name, duplicate-key and non-empty-group checks run inside
 * the delegate. Loads replace the Source reference and raise a finished event, so consumers must
 * read Source again afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>Кассир (CASHIER): запись окна изменения кассира.</summary>
	[Serializable]
	public class CashierInfo
	{
		/// <summary>
		/// True only when Find matched a row; when it is false every other field keeps its default
		/// (0, null, false), so callers test it before reading the rest.
		/// </summary>
		public bool RecordWasFound;
		/// <summary>
		/// Read from the row's DELFLAG column; lookups by key or name return deleted cashiers too,
		/// so this tells a match that is only a deleted record from an active one.
		/// </summary>
		public bool Delflag;
		public int CashierId;
		public int CashierGrpId;
		public string CashierKey;
		public string CashierName;
		public bool CashierDisabled;
		/// <summary>Кассир работает только на своих точках продаж (SAREACASHIER).</summary>
		public bool CashierSareaControl;
	}

	/// <summary>Группа кассиров (CASHIERGRP).</summary>
	[Serializable]
	public class CashierGrpInfo
	{
		/// <summary>
		/// As in CashierInfo: false means the lookup matched nothing and the other fields are
		/// defaults.
		/// </summary>
		public bool RecordWasFound;
		public bool Delflag;
		public int CashierGrpId;
		public string CashierGrpName;
		public bool CashierGrpDisabled;
	}

	#region Interfaces of the cashier list window

	/// <summary>
	/// Each load replaces Source with a new table, so a holder must take Source again after
	/// SourceUpdatingWasFinished instead of keeping the old reference.
	/// </summary>
	public interface ICashierFormShowCashierDomain
	{
		DataTable Source { get; }
		string CashierIdColumnName { get; }
		string CashierNameColumnName { get; }
		string CashierGrpNameColumnName { get; }
		string CashierDisabledColumnName { get; }
		void LoadNotDeletedData();
		void LoadDeletedData();
		/// <summary>
		/// Reloads whichever set, active or deleted, was loaded last and reports whether it has any
		/// rows; before any load it reads the active set.
		/// </summary>
		bool UpdateSource();
	}

	public interface ICashierFormDeleteCashierDomain
	{
		void Delete(int cashierId);
	}

	public interface ICashierFormCashierDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		ICashierFormShowCashierDomain IShow { get; }
		ICashierFormDeleteCashierDomain IDelete { get; }
		IPermissions IPermissions { get; }
	}

	public interface ICashierFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		ICashierFormCashierDomain ICashier { get; }
		IUpdateCashierFormDomain IUpdateCashierFormDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	#region Interfaces of the cashier edit window

	public interface IUpdateCashierFormShowCashierDomain
	{
		CashierInfo Source { get; }
		/// <summary>
		/// Replaces Source with a fresh CashierInfo for the id; when nothing matches, Source has
		/// RecordWasFound false rather than being null.
		/// </summary>
		void LoadRecordIntoDataSet(int cashierId);
	}

	public interface IUpdateCashierFormAddCashierDomain
	{
		/// <summary>
		/// The id is taken first and then passed to Add, so the caller knows the new cashier's id
		/// before the insert is staged.
		/// </summary>
		int GetNewCashierId();
		void Add(int cashierId, int cashierGrpId, string cashierKey, string cashierName, bool cashierDisabled, bool cashierSareaControl);
	}

	public interface IUpdateCashierFormModifyCashierDomain
	{
		void Modify(int cashierId, int cashierGrpId, string cashierKey, string cashierName, bool cashierDisabled, bool cashierSareaControl);
	}

	public interface IUpdateCashierFormRestoreCashierDomain
	{
		void Restore(int cashierId, int cashierGrpId, string cashierKey, string cashierName, bool cashierDisabled, bool cashierSareaControl);
	}

	public interface IUpdateCashierFormCashierDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateCashierFormShowCashierDomain IShowDomain { get; }
		IUpdateCashierFormAddCashierDomain IAddDomain { get; }
		IUpdateCashierFormModifyCashierDomain IModifyDomain { get; }
		IUpdateCashierFormRestoreCashierDomain IRestoreDomain { get; }
		/// <summary>
		/// Both lookups also search deleted records and return an active match before a deleted
		/// one.
		/// </summary>
		CashierInfo GetCashierInfoByCashierKey(string cashierKey);
		CashierInfo GetCashierInfoByCashierName(string cashierName);
	}

	public interface IUpdateCashierFormShowCashierGrpDomain
	{
		DataTable Source { get; }
		string CashierGrpIdColumnName { get; }
		string CashierGrpNameColumnName { get; }
		void LoadNotDeletedData();
	}

	public interface IUpdateCashierFormCashierGrpDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateCashierFormShowCashierGrpDomain IShowDomain { get; }
	}

	public interface IUpdateCashierFormShowSareaCashierDomain
	{
		DataTable Source { get; }
		string SareaIdColumnName { get; }
		string DelflagColumnName { get; }
		/// <summary>
		/// Loads every SAREACASHIER row of the cashier, deleted ones included, so the window sees
		/// DELFLAG per sales point.
		/// </summary>
		void LoadRecordsIntoDataSet(int cashierId);
	}

	public interface IUpdateCashierFormAddSareaCashierDomain
	{
		/// <summary>
		/// Add, Restore and Delete change the in-memory Source at once and stage the database write
		/// separately.
		/// </summary>
		void Add(int sareaId, int cashierId);
	}

	public interface IUpdateCashierFormRestoreSareaCashierDomain
	{
		void Restore(int sareaId, int cashierId);
	}

	public interface IUpdateCashierFormDeleteSareaCashierDomain
	{
		void Delete(int sareaId, int cashierId);
	}

	public interface IUpdateCashierFormSareaCashierDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateCashierFormShowSareaCashierDomain IShow { get; }
		IUpdateCashierFormAddSareaCashierDomain IAdd { get; }
		IUpdateCashierFormRestoreSareaCashierDomain IRestore { get; }
		IUpdateCashierFormDeleteSareaCashierDomain IDelete { get; }
	}

	public interface IUpdateCashierFormShowSareaDomain
	{
		DataTable Source { get; }
		string SareaIdColumnName { get; }
		string SareaNameColumnName { get; }
		/// <summary>Поле отметки (0): окно ставит 1 точкам, уже отданным кассиру.</summary>
		string SignColumnName { get; }
		void LoadNotDeletedData();
	}

	public interface IUpdateCashierFormSareaDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateCashierFormShowSareaDomain IShow { get; }
	}

	public interface IUpdateCashierFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateCashierFormCashierDomain ICashierDomain { get; }
		IUpdateCashierFormCashierGrpDomain ICashierGrpDomain { get; }
		IUpdateCashierFormSareaCashierDomain ISareaCashierDomain { get; }
		IUpdateCashierFormSareaDomain ISareaDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	#region Interfaces of the cashier group windows

	public interface ICashierGrpFormShowCashierGrpDomain
	{
		DataTable Source { get; }
		string CashierGrpIdColumnName { get; }
		string CashierGrpNameColumnName { get; }
		string CashierGrpDisabledColumnName { get; }
		void LoadNotDeletedData();
		void LoadDeletedData();
		bool UpdateSource();
	}

	public interface ICashierGrpFormDeleteCashierGrpDomain
	{
		void Delete(int cashierGrpId);
	}

	public interface ICashierGrpFormRestoreCashierGrpDomain
	{
		void Restore(int cashierGrpId);
	}

	public interface ICashierGrpFormCashierGrpDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		ICashierGrpFormShowCashierGrpDomain IShowDomain { get; }
		ICashierGrpFormDeleteCashierGrpDomain IDeleteDomain { get; }
		ICashierGrpFormRestoreCashierGrpDomain IRestoreDomain { get; }
		IPermissions IPermissions { get; }
		/// <summary>
		/// Counts only active cashiers of the group; Delete refuses the group when this is above
		/// zero.
		/// </summary>
		int GetNumberNotDeletedCashierRecords(int cashierGrpId);
	}

	public interface ICashierGrpFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		ICashierGrpFormCashierGrpDomain ICashierGrpDomain { get; }
		IUpdateCashierGrpFormDomain IUpdateCashierGrpFormDomain { get; }
		void Save();
		void Clear();
	}

	public interface IUpdateCashierGrpFormShowCashierGrpDomain
	{
		CashierGrpInfo Source { get; }
		void LoadRecordIntoDataSet(int cashierGrpId);
	}

	public interface IUpdateCashierGrpFormAddCashierGrpDomain
	{
		int GetNewCashierGrpId();
		void Add(int cashierGrpId, string cashierGrpName, bool cashierGrpDisabled);
	}

	public interface IUpdateCashierGrpFormModifyCashierGrpDomain
	{
		void Modify(int cashierGrpId, string cashierGrpName, bool cashierGrpDisabled);
	}

	public interface IUpdateCashierGrpFormCashierGrpDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateCashierGrpFormShowCashierGrpDomain IShowDomain { get; }
		IUpdateCashierGrpFormAddCashierGrpDomain IAddDomain { get; }
		IUpdateCashierGrpFormModifyCashierGrpDomain IModifyDomain { get; }
		/// <summary>
		/// The name match ignores case and surrounding spaces and includes deleted groups.
		/// </summary>
		CashierGrpInfo GetCashierGrpInfo(string cashierGrpName);
	}

	public interface IUpdateCashierGrpFormShowCashierPvgDomain
	{
		DataTable Source { get; }
		string CashierPvgKeyColumnName { get; }
		string CashierPvgValueColumnName { get; }
		/// <summary>
		/// Only active permission rows are loaded; a key with no row is simply absent from Source.
		/// </summary>
		void LoadDataIntoDataSet(int cashierGrpId);
	}

	public interface IUpdateCashierGrpFormUpdateCashierPvgDomain
	{
		/// <summary>
		/// Writes one value for one permission key of the group, replacing any earlier row for that
		/// pair.
		/// </summary>
		void Update(int cashierGrpId, CashierPermissions permission, bool value);
	}

	public interface IUpdateCashierGrpFormCashierPvgDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateCashierGrpFormShowCashierPvgDomain IShowDomain { get; }
		IUpdateCashierGrpFormUpdateCashierPvgDomain IUpdateDomain { get; }
	}

	public interface IUpdateCashierGrpFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateCashierGrpFormCashierGrpDomain ICashierGrpDomain { get; }
		IUpdateCashierGrpFormCashierPvgDomain ICashierPvgDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	/// <summary>Окно кассиров: действующие или удалённые кассиры с именами групп, удаление.</summary>
	internal class CashierFormDomain : BaseDomain, ICashierFormDomain, ICashierFormCashierDomain, ICashierFormShowCashierDomain,
		ICashierFormDeleteCashierDomain
	{
		/// <summary>
		/// Starts as an empty table so Source is never null before the first load; each load
		/// replaces the reference rather than filling this table.
		/// </summary>
		private DataTable source = new DataTable("CASHIER");
		/// <summary>
		/// Remembers which set the last load read, so UpdateSource reloads the same view.
		/// </summary>
		private bool deletedAreLoaded;

		public CashierFormDomain()
			: base("CASHIER", "CASHIERGRP")
		{
		}

		public ICashierFormCashierDomain ICashier { get { return this; } }
		public ICashierFormShowCashierDomain IShow { get { return this; } }
		public ICashierFormDeleteCashierDomain IDelete { get { return this; } }
		/// <summary>
		/// Every read creates a new edit domain with its own staged changes, so the window must
		/// keep the instance it got and call Save on that one.
		/// </summary>
		public IUpdateCashierFormDomain IUpdateCashierFormDomain { get { return new UpdateCashierFormDomain(); } }

		public IPermissions IPermissions
		{
			// Built anew on each read, so it reflects the user's rights on the cashier window at
			// that moment.
			get { return new Permissions(CurrentSAUser.Instance.GetPermissions(PermissionObject.CashierForm)); }
		}

		public DataTable Source { get { return source; } }
		/// <summary>
		/// These names must match the aliases in Load's SELECT; changing either side alone breaks
		/// the window's column lookups.
		/// </summary>
		public string CashierIdColumnName { get { return "CASHIERID"; } }
		public string CashierNameColumnName { get { return "CASHIERNAME"; } }
		public string CashierGrpNameColumnName { get { return "CASHIERGRPNAME"; } }
		public string CashierDisabledColumnName { get { return "CASHIERDISABLED"; } }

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
			return source.Rows.Count != 0;
		}

		private void Load(bool deleted)
		{
			// The query runs before any event or field change, so a failing select leaves Source
			// and deletedAreLoaded as they were and raises no event.
			Inform("Загрузка данных...");
			// LEFT JOIN keeps cashiers whose group row is missing, with a null group name;
			// COALESCE and the smallint cast turn a null flag into 0 and give the column one type.
			// Equal names are ordered by id, so the list order is stable.
			DataTable table = SADataBase.Select(
				"SELECT c.CASHIERID, c.CASHIERNAME, g.CASHIERGRPNAME, CAST(COALESCE(c.CASHIERDISABLED, 0) AS smallint) AS CASHIERDISABLED " +
				"FROM CASHIER c LEFT JOIN CASHIERGRP g ON g.CASHIERGRPID = c.CASHIERGRPID WHERE c.DELFLAG = :DELFLAG " +
				"ORDER BY c.CASHIERNAME, c.CASHIERID", SADataBase.P("CASHIER", "DELFLAG", deleted ? 1 : 0));
			// Gives the loaded table the same name as the initial empty one.
			table.TableName = "CASHIER";
			// Started is raised while the old table is still in place, Finished only after both
			// the new table and the flag are set, so handlers of Finished see a consistent pair.
			RaiseSourceUpdatingWasStarted();
			source = table;
			deletedAreLoaded = deleted;
			RaiseSourceUpdatingWasFinished();
		}

		/// <summary>Кассир удаляется вместе со своими точками продаж.</summary>
		public void Delete(int cashierId)
		{
			// The right is demanded when Delete is called, before the change is handed to
			// AddChange, so a user without it fails at once.
			CurrentSAUser.Instance.Demand(PermissionObject.CashierForm, Permission.Delete);
			// Both updates share one delegate, so the cashier and all its SAREACASHIER links are
			// flagged together; rows stay in both tables with DELFLAG 1, which is what
			// LoadDeletedData later reads.
			AddChange("CASHIER", delegate
			{
				SADataBase.Execute("UPDATE CASHIER SET DELFLAG = 1 WHERE CASHIERID = :CASHIERID", SADataBase.P("CASHIER", "CASHIERID", cashierId));
				SADataBase.Execute("UPDATE SAREACASHIER SET DELFLAG = 1 WHERE CASHIERID = :CASHIERID",
					SADataBase.P("SAREACASHIER", "CASHIERID", cashierId));
			});
		}
	}

	/// <summary>
	/// Окно изменения кассира: кассир, его группа, его точки продаж (SAREACASHIER) и все точки
	/// продаж с отметкой для окна.
	/// </summary>
	internal class UpdateCashierFormDomain : StagingDomain, IUpdateCashierFormDomain
	{
		/// <summary>
		/// The writing parts get this domain as owner so their staged changes all go to the same
		/// StagingDomain; the group and sales-point lists only read and need no owner.
		/// </summary>
		private readonly CashierPart cashierPart;
		private readonly CashierGrpListPart cashierGrpPart = new CashierGrpListPart();
		private readonly SareaCashierPart sareaCashierPart;
		private readonly SareaPart sareaPart = new SareaPart();

		public UpdateCashierFormDomain()
		{
			cashierPart = new CashierPart(this);
			sareaCashierPart = new SareaCashierPart(this);
		}

		public IUpdateCashierFormCashierDomain ICashierDomain { get { return cashierPart; } }
		public IUpdateCashierFormCashierGrpDomain ICashierGrpDomain { get { return cashierGrpPart; } }
		public IUpdateCashierFormSareaCashierDomain ISareaCashierDomain { get { return sareaCashierPart; } }
		public IUpdateCashierFormSareaDomain ISareaDomain { get { return sareaPart; } }

		/// <summary>
		/// Holds one cashier as a CashierInfo and stages its insert or update; the duplicate checks
		/// run inside the staged delegate, right before the statement.
		/// </summary>
		private class CashierPart : PartDomain, IUpdateCashierFormCashierDomain, IUpdateCashierFormShowCashierDomain,
			IUpdateCashierFormAddCashierDomain, IUpdateCashierFormModifyCashierDomain, IUpdateCashierFormRestoreCashierDomain
		{
			private const string Table = "CASHIER";
			private readonly StagingDomain owner;
			/// <summary>
			/// Empty record with RecordWasFound false until LoadRecordIntoDataSet runs.
			/// </summary>
			private CashierInfo source = new CashierInfo();

			public CashierPart(StagingDomain owner)
			{
				this.owner = owner;
			}

			public IUpdateCashierFormShowCashierDomain IShowDomain { get { return this; } }
			public IUpdateCashierFormAddCashierDomain IAddDomain { get { return this; } }
			public IUpdateCashierFormModifyCashierDomain IModifyDomain { get { return this; } }
			public IUpdateCashierFormRestoreCashierDomain IRestoreDomain { get { return this; } }
			public CashierInfo Source { get { return source; } }

			public void LoadRecordIntoDataSet(int cashierId)
			{
				Inform("Загрузка данных...");
				// If the id has no row, Source becomes an empty CashierInfo, not null.
				source = Find("CASHIERID = :CASHIERID", SADataBase.P(Table, "CASHIERID", cashierId));
				RaiseSourceUpdatingWasFinished();
			}

			/// <summary>Кассир с этим паролем (ключом), удалённый тоже.</summary>
			public CashierInfo GetCashierInfoByCashierKey(string cashierKey)
			{
				// A null key is searched as an empty string, so Find always gets a parameter
				// value.
				return Find("CASHIERKEY = :CASHIERKEY", SADataBase.P(Table, "CASHIERKEY", cashierKey ?? ""));
			}

			/// <summary>Кассир с этим именем (без учёта регистра и пробелов по краям), удалённый тоже.</summary>
			public CashierInfo GetCashierInfoByCashierName(string cashierName)
			{
				// Both sides are trimmed and upper-cased, so " Kassa 1 " matches "KASSA 1".
				return Find("UPPER(TRIM(CASHIERNAME)) = UPPER(TRIM(:CASHIERNAME))", SADataBase.P(Table, "CASHIERNAME", cashierName ?? ""));
			}

			private static CashierInfo Find(string condition, DataProviders.QueryParam param)
			{
				// The condition text is appended to the SQL, so only the fixed conditions of this
				// class are passed in and values go through the parameter. Rows are ordered by
				// DELFLAG, then CASHIERID, and only the first is read: if active cashier 7 and
				// deleted cashier 3 share a key, the result is 7; if only 3 matches, the result is
				// 3 with Delflag true.
				DataTable table = SADataBase.Select("SELECT * FROM CASHIER WHERE " + condition + " ORDER BY DELFLAG, CASHIERID", param);
				CashierInfo info = new CashierInfo();
				if (table.Rows.Count == 0)
					return info;
				DataRow row = table.Rows[0];
				info.RecordWasFound = true;
				info.CashierId = SADataBase.ToInt(row["CASHIERID"]);
				info.CashierGrpId = SADataBase.ToInt(row["CASHIERGRPID"]);
				info.CashierKey = SADataBase.ToStr(row["CASHIERKEY"]);
				// The name is never null in the result because of the ?? fallback; the key gets no
				// such fallback.
				info.CashierName = SADataBase.ToStr(row["CASHIERNAME"]) ?? "";
				// Flags are stored as numbers; any non-zero value reads as true.
				info.CashierDisabled = SADataBase.ToInt(row["CASHIERDISABLED"]) != 0;
				info.CashierSareaControl = SADataBase.ToInt(row["CASHIERSAREACONTROL"]) != 0;
				info.Delflag = SADataBase.ToInt(row["DELFLAG"]) != 0;
				return info;
			}

			public int GetNewCashierId()
			{
				return SADataBase.NewId(Table, "CASHIERID");
			}

			public void Add(int cashierId, int cashierGrpId, string cashierKey, string cashierName, bool cashierDisabled,
				bool cashierSareaControl)
			{
				// The right is demanded now; the check and the insert run only when the staged
				// delegate does, against the data as it is at that time. DELFLAG is always
				// inserted as 0.
				CurrentSAUser.Instance.Demand(PermissionObject.CashierForm, Permission.Create);
				owner.Stage(Table, delegate
				{
					Check(cashierId, cashierKey, cashierName);
					SADataBase.Execute(
						"INSERT INTO CASHIER (CASHIERID, CASHIERGRPID, CASHIERKEY, CASHIERNAME, CASHIERDISABLED, CASHIERSAREACONTROL, DELFLAG) " +
						"VALUES (:CASHIERID, :CASHIERGRPID, :CASHIERKEY, :CASHIERNAME, :CASHIERDISABLED, :CASHIERSAREACONTROL, 0)",
						Values(cashierId, cashierGrpId, cashierKey, cashierName, cashierDisabled, cashierSareaControl));
				});
			}

			public void Modify(int cashierId, int cashierGrpId, string cashierKey, string cashierName, bool cashierDisabled,
				bool cashierSareaControl)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.CashierForm, Permission.Modify);
				// Modify and Restore share Update and differ only in the right demanded: Restore
				// needs Delete, the same right that removes a cashier.
				Update(cashierId, cashierGrpId, cashierKey, cashierName, cashierDisabled, cashierSareaControl);
			}

			public void Restore(int cashierId, int cashierGrpId, string cashierKey, string cashierName, bool cashierDisabled,
				bool cashierSareaControl)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.CashierForm, Permission.Delete);
				Update(cashierId, cashierGrpId, cashierKey, cashierName, cashierDisabled, cashierSareaControl);
			}

			private void Update(int cashierId, int cashierGrpId, string cashierKey, string cashierName, bool cashierDisabled,
				bool cashierSareaControl)
			{
				// The UPDATE always sets DELFLAG to 0, so saving a deleted cashier through Modify
				// also makes it active again.
				owner.Stage(Table, delegate
				{
					Check(cashierId, cashierKey, cashierName);
					SADataBase.Execute(
						"UPDATE CASHIER SET CASHIERGRPID = :CASHIERGRPID, CASHIERKEY = :CASHIERKEY, CASHIERNAME = :CASHIERNAME, " +
						"CASHIERDISABLED = :CASHIERDISABLED, CASHIERSAREACONTROL = :CASHIERSAREACONTROL, DELFLAG = 0 WHERE CASHIERID = :CASHIERID",
						Values(cashierId, cashierGrpId, cashierKey, cashierName, cashierDisabled, cashierSareaControl));
				});
			}

			/// <summary>Пароль кассира входит в кассу, поэтому он, как и имя, у каждого свой.</summary>
			private void Check(int cashierId, string cashierKey, string cashierName)
			{
				// The cashier's own id is excluded: editing cashier 7 with its current key finds 7
				// and passes, while adding cashier 9 with that key finds 7 and throws. A deleted
				// cashier's key or name also blocks reuse, because Find includes deleted rows.
				CashierInfo other = GetCashierInfoByCashierKey(cashierKey);
				if (other.RecordWasFound && other.CashierId != cashierId)
					throw new ServerPolicyException("Кассир с таким паролем уже есть.");
				other = GetCashierInfoByCashierName(cashierName);
				if (other.RecordWasFound && other.CashierId != cashierId)
					throw new ServerPolicyException("Кассир с таким именем уже есть.");
			}

			private static DataProviders.QueryParam[] Values(int cashierId, int cashierGrpId, string cashierKey, string cashierName,
				bool cashierDisabled, bool cashierSareaControl)
			{
				// The parameter names serve both the INSERT and the UPDATE; the bools become 1 or
				// 0 for the numeric flag columns.
				return new DataProviders.QueryParam[]
				{
					SADataBase.P(Table, "CASHIERID", cashierId),
					SADataBase.P(Table, "CASHIERGRPID", cashierGrpId),
					SADataBase.P(Table, "CASHIERKEY", cashierKey),
					SADataBase.P(Table, "CASHIERNAME", cashierName),
					SADataBase.P(Table, "CASHIERDISABLED", cashierDisabled ? 1 : 0),
					SADataBase.P(Table, "CASHIERSAREACONTROL", cashierSareaControl ? 1 : 0)
				};
			}
		}

		/// <summary>
		/// Read-only list of active groups for the edit window; it stages nothing.
		/// </summary>
		private class CashierGrpListPart : PartDomain, IUpdateCashierFormCashierGrpDomain, IUpdateCashierFormShowCashierGrpDomain
		{
			private DataTable source = new DataTable("CASHIERGRP");

			public IUpdateCashierFormShowCashierGrpDomain IShowDomain { get { return this; } }
			public DataTable Source { get { return source; } }
			public string CashierGrpIdColumnName { get { return "CASHIERGRPID"; } }
			public string CashierGrpNameColumnName { get { return "CASHIERGRPNAME"; } }

			public void LoadNotDeletedData()
			{
				Inform("Загрузка данных...");
				DataTable table = SADataBase.Select(
					"SELECT CASHIERGRPID, CASHIERGRPNAME FROM CASHIERGRP WHERE DELFLAG = 0 ORDER BY CASHIERGRPNAME, CASHIERGRPID");
				table.TableName = "CASHIERGRP";
				source = table;
				RaiseSourceUpdatingWasFinished();
			}
		}

		/// <summary>Точки продаж кассира: изменения видны в источнике сразу, в базе — после Save.</summary>
		private class SareaCashierPart : PartDomain, IUpdateCashierFormSareaCashierDomain, IUpdateCashierFormShowSareaCashierDomain,
			IUpdateCashierFormAddSareaCashierDomain, IUpdateCashierFormRestoreSareaCashierDomain, IUpdateCashierFormDeleteSareaCashierDomain
		{
			private const string Table = "SAREACASHIER";
			private readonly StagingDomain owner;
			/// <summary>
			/// Holds one cashier's SAREACASHIER rows; the window reads DELFLAG from it, and Add,
			/// Restore and Delete edit it directly.
			/// </summary>
			private DataTable source;

			public SareaCashierPart(StagingDomain owner)
			{
				this.owner = owner;
				// WHERE 1 = 0 returns no rows but gives the table its three columns, so Add works
				// before any load and the column order matches Rows.Add.
				source = SADataBase.Select("SELECT SAREAID, CASHIERID, DELFLAG FROM SAREACASHIER WHERE 1 = 0");
				source.TableName = Table;
			}

			public IUpdateCashierFormShowSareaCashierDomain IShow { get { return this; } }
			public IUpdateCashierFormAddSareaCashierDomain IAdd { get { return this; } }
			public IUpdateCashierFormRestoreSareaCashierDomain IRestore { get { return this; } }
			public IUpdateCashierFormDeleteSareaCashierDomain IDelete { get { return this; } }
			public DataTable Source { get { return source; } }
			public string SareaIdColumnName { get { return "SAREAID"; } }
			public string DelflagColumnName { get { return "DELFLAG"; } }

			public void LoadRecordsIntoDataSet(int cashierId)
			{
				Inform("Загрузка данных...");
				// Deleted links are loaded as well, so Restore can find and unmark them. Unlike
				// the other loads, no finished event is raised here.
				DataTable table = SADataBase.Select("SELECT SAREAID, CASHIERID, DELFLAG FROM SAREACASHIER WHERE CASHIERID = :CASHIERID ORDER BY SAREAID",
					SADataBase.P(Table, "CASHIERID", cashierId));
				table.TableName = Table;
				source = table;
			}

			public void Add(int sareaId, int cashierId)
			{
				// Values are positional (SAREAID, CASHIERID, DELFLAG), matching the SELECT column
				// order. Calling Add twice for one sales point adds two rows to Source, while the
				// staged writes leave a single database row.
				source.Rows.Add(sareaId, cashierId, 0);
				Set(sareaId, cashierId, 0);
			}

			public void Restore(int sareaId, int cashierId)
			{
				// Mark only changes rows already in Source; Set stages the database write whether
				// or not such a row was there.
				Mark(sareaId, 0);
				Set(sareaId, cashierId, 0);
			}

			public void Delete(int sareaId, int cashierId)
			{
				Mark(sareaId, 1);
				Set(sareaId, cashierId, 1);
			}

			private void Mark(int sareaId, int delflag)
			{
				// Filters by SAREAID alone, because after LoadRecordsIntoDataSet Source holds the
				// rows of a single cashier; the id is an int, so the filter text is only digits.
				foreach (DataRow row in source.Select("SAREAID = " + sareaId))
					row["DELFLAG"] = delflag;
			}

			private void Set(int sareaId, int cashierId, int delflag)
			{
				// Delete then insert inside one delegate: whatever row existed for the pair,
				// exactly one with the given DELFLAG remains. Delete(5, 12) leaves one row for
				// sales point 5 and cashier 12 with DELFLAG 1, even if none existed before.
				owner.Stage(Table, delegate
				{
					SADataBase.Execute("DELETE FROM SAREACASHIER WHERE SAREAID = :SAREAID AND CASHIERID = :CASHIERID",
						SADataBase.P(Table, "SAREAID", sareaId), SADataBase.P(Table, "CASHIERID", cashierId));
					SADataBase.Execute("INSERT INTO SAREACASHIER (SAREAID, CASHIERID, DELFLAG) VALUES (:SAREAID, :CASHIERID, :DELFLAG)",
						SADataBase.P(Table, "SAREAID", sareaId), SADataBase.P(Table, "CASHIERID", cashierId),
						SADataBase.P(Table, "DELFLAG", delflag));
				});
			}
		}

		private class SareaPart : PartDomain, IUpdateCashierFormSareaDomain, IUpdateCashierFormShowSareaDomain
		{
			private DataTable source = new DataTable("SAREA");

			public IUpdateCashierFormShowSareaDomain IShow { get { return this; } }
			public DataTable Source { get { return source; } }
			public string SareaIdColumnName { get { return "SAREAID"; } }
			public string SareaNameColumnName { get { return "SAREANAME"; } }
			public string SignColumnName { get { return "SIGN"; } }

			public void LoadNotDeletedData()
			{
				Inform("Загрузка данных...");
				// Only active sales points are listed, ordered by name, then id.
				DataTable table = SADataBase.Select("SELECT SAREAID, SAREANAME FROM SAREA WHERE DELFLAG = 0 ORDER BY SAREANAME, SAREAID");
				table.TableName = "SAREA";
				// DefaultValue covers rows added later; rows already in the table get no value
				// from it, so the loop sets them to 0.
				table.Columns.Add("SIGN", typeof(int)).DefaultValue = 0;
				foreach (DataRow row in table.Rows)
					row["SIGN"] = 0;
				// AcceptChanges makes the filled SIGN values the original state, so the table
				// starts without pending changes and only the window's later marks show as
				// modified.
				table.AcceptChanges();
				source = table;
			}
		}
	}

	/// <summary>Окно групп кассиров: действующие или удалённые группы, удаление и восстановление.</summary>
	internal class CashierGrpFormDomain : BaseDomain, ICashierGrpFormDomain, ICashierGrpFormCashierGrpDomain,
		ICashierGrpFormShowCashierGrpDomain, ICashierGrpFormDeleteCashierGrpDomain, ICashierGrpFormRestoreCashierGrpDomain
	{
		private DataTable source = new DataTable("CASHIERGRP");
		/// <summary>
		/// As in the cashier list: remembers which set UpdateSource must reload.
		/// </summary>
		private bool deletedAreLoaded;

		public CashierGrpFormDomain()
			: base("CASHIERGRP")
		{
		}

		public ICashierGrpFormCashierGrpDomain ICashierGrpDomain { get { return this; } }
		public ICashierGrpFormShowCashierGrpDomain IShowDomain { get { return this; } }
		public ICashierGrpFormDeleteCashierGrpDomain IDeleteDomain { get { return this; } }
		public ICashierGrpFormRestoreCashierGrpDomain IRestoreDomain { get { return this; } }
		/// <summary>
		/// A new edit domain on every read, as in the cashier window; the caller keeps the instance
		/// whose changes it saves.
		/// </summary>
		public IUpdateCashierGrpFormDomain IUpdateCashierGrpFormDomain { get { return new UpdateCashierGrpFormDomain(); } }

		public IPermissions IPermissions
		{
			get { return new Permissions(CurrentSAUser.Instance.GetPermissions(PermissionObject.CashierGrp)); }
		}

		public DataTable Source { get { return source; } }
		public string CashierGrpIdColumnName { get { return "CASHIERGRPID"; } }
		public string CashierGrpNameColumnName { get { return "CASHIERGRPNAME"; } }
		public string CashierGrpDisabledColumnName { get { return "CASHIERGRPDISABLED"; } }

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
			return source.Rows.Count != 0;
		}

		private void Load(bool deleted)
		{
			// Same order as the cashier list: select first, then Started, swap, flag and Finished.
			// Here the disabled column is not cast, so its type is whatever COALESCE yields.
			Inform("Загрузка данных...");
			DataTable table = SADataBase.Select(
				"SELECT CASHIERGRPID, CASHIERGRPNAME, COALESCE(CASHIERGRPDISABLED, 0) AS CASHIERGRPDISABLED FROM CASHIERGRP " +
				"WHERE DELFLAG = :DELFLAG ORDER BY CASHIERGRPNAME, CASHIERGRPID", SADataBase.P("CASHIERGRP", "DELFLAG", deleted ? 1 : 0));
			table.TableName = "CASHIERGRP";
			RaiseSourceUpdatingWasStarted();
			source = table;
			deletedAreLoaded = deleted;
			RaiseSourceUpdatingWasFinished();
		}

		public int GetNumberNotDeletedCashierRecords(int cashierGrpId)
		{
			// Only DELFLAG = 0 cashiers count, so a group whose cashiers were all deleted gives 0.
			return SADataBase.ToInt(SADataBase.Scalar("SELECT COUNT(*) FROM CASHIER WHERE CASHIERGRPID = :CASHIERGRPID AND DELFLAG = 0",
				SADataBase.P("CASHIER", "CASHIERGRPID", cashierGrpId)));
		}

		/// <summary>Группа с действующими кассирами не удаляется.</summary>
		public void Delete(int cashierGrpId)
		{
			// The right is demanded at call time; the count runs inside the delegate, so it sees
			// the cashier rows as they are when the delegate runs. Group 4 with two active
			// cashiers gives 2 and the delegate throws instead of flagging it.
			CurrentSAUser.Instance.Demand(PermissionObject.CashierGrp, Permission.Delete);
			AddChange("CASHIERGRP", delegate
			{
				if (GetNumberNotDeletedCashierRecords(cashierGrpId) > 0)
					throw new ServerPolicyException("В группе есть кассиры: она не может быть удалена.");
				SADataBase.Execute("UPDATE CASHIERGRP SET DELFLAG = 1 WHERE CASHIERGRPID = :CASHIERGRPID",
					SADataBase.P("CASHIERGRP", "CASHIERGRPID", cashierGrpId));
			});
		}

		/// <summary>Группа не восстанавливается, если её имя уже носит действующая группа.</summary>
		public void Restore(int cashierGrpId)
		{
			// Restoring a group uses the Delete right, as restoring a cashier does.
			CurrentSAUser.Instance.Demand(PermissionObject.CashierGrp, Permission.Delete);
			AddChange("CASHIERGRP", delegate
			{
				// Compares the group's own trimmed, upper-cased name with active groups: restoring
				// group 8 named " Night " throws while an active group is named "NIGHT".
				int sameName = SADataBase.ToInt(SADataBase.Scalar(
					"SELECT COUNT(*) FROM CASHIERGRP g WHERE g.DELFLAG = 0 AND UPPER(TRIM(g.CASHIERGRPNAME)) = " +
					"(SELECT UPPER(TRIM(CASHIERGRPNAME)) FROM CASHIERGRP WHERE CASHIERGRPID = :CASHIERGRPID)",
					SADataBase.P("CASHIERGRP", "CASHIERGRPID", cashierGrpId)));
				if (sameName > 0)
					throw new ServerPolicyException("Действующая группа кассиров с таким именем уже есть.");
				SADataBase.Execute("UPDATE CASHIERGRP SET DELFLAG = 0 WHERE CASHIERGRPID = :CASHIERGRPID",
					SADataBase.P("CASHIERGRP", "CASHIERGRPID", cashierGrpId));
			});
		}
	}

	/// <summary>Окно изменения группы кассиров: группа и её права (CASHIERPVG: ключ CashierPermissions, значение 0/1).</summary>
	internal class UpdateCashierGrpFormDomain : StagingDomain, IUpdateCashierGrpFormDomain
	{
		/// <summary>
		/// Both parts get this domain as owner, so group and permission changes are staged
		/// together.
		/// </summary>
		private readonly GrpPart grpPart;
		private readonly PvgPart pvgPart;

		public UpdateCashierGrpFormDomain()
		{
			grpPart = new GrpPart(this);
			pvgPart = new PvgPart(this);
		}

		public IUpdateCashierGrpFormCashierGrpDomain ICashierGrpDomain { get { return grpPart; } }
		public IUpdateCashierGrpFormCashierPvgDomain ICashierPvgDomain { get { return pvgPart; } }

		private class GrpPart : PartDomain, IUpdateCashierGrpFormCashierGrpDomain, IUpdateCashierGrpFormShowCashierGrpDomain,
			IUpdateCashierGrpFormAddCashierGrpDomain, IUpdateCashierGrpFormModifyCashierGrpDomain
		{
			private const string Table = "CASHIERGRP";
			private readonly StagingDomain owner;
			/// <summary>
			/// Empty record with RecordWasFound false until LoadRecordIntoDataSet runs.
			/// </summary>
			private CashierGrpInfo source = new CashierGrpInfo();

			public GrpPart(StagingDomain owner)
			{
				this.owner = owner;
			}

			public IUpdateCashierGrpFormShowCashierGrpDomain IShowDomain { get { return this; } }
			public IUpdateCashierGrpFormAddCashierGrpDomain IAddDomain { get { return this; } }
			public IUpdateCashierGrpFormModifyCashierGrpDomain IModifyDomain { get { return this; } }
			public CashierGrpInfo Source { get { return source; } }

			public void LoadRecordIntoDataSet(int cashierGrpId)
			{
				Inform("Загрузка данных...");
				source = Find("CASHIERGRPID = :CASHIERGRPID", SADataBase.P(Table, "CASHIERGRPID", cashierGrpId));
				RaiseSourceUpdatingWasFinished();
			}

			public CashierGrpInfo GetCashierGrpInfo(string cashierGrpName)
			{
				// A null name is searched as an empty string; deleted groups match too.
				return Find("UPPER(TRIM(CASHIERGRPNAME)) = UPPER(TRIM(:CASHIERGRPNAME))", SADataBase.P(Table, "CASHIERGRPNAME", cashierGrpName ?? ""));
			}

			private static CashierGrpInfo Find(string condition, DataProviders.QueryParam param)
			{
				// Only the first row is read after ordering by DELFLAG, then CASHIERGRPID, so an
				// active group wins over a deleted one with the same name.
				DataTable table = SADataBase.Select("SELECT * FROM CASHIERGRP WHERE " + condition + " ORDER BY DELFLAG, CASHIERGRPID", param);
				CashierGrpInfo info = new CashierGrpInfo();
				if (table.Rows.Count == 0)
					return info;
				DataRow row = table.Rows[0];
				info.RecordWasFound = true;
				info.CashierGrpId = SADataBase.ToInt(row["CASHIERGRPID"]);
				info.CashierGrpName = SADataBase.ToStr(row["CASHIERGRPNAME"]) ?? "";
				info.CashierGrpDisabled = SADataBase.ToInt(row["CASHIERGRPDISABLED"]) != 0;
				info.Delflag = SADataBase.ToInt(row["DELFLAG"]) != 0;
				return info;
			}

			public int GetNewCashierGrpId()
			{
				return SADataBase.NewId(Table, "CASHIERGRPID");
			}

			public void Add(int cashierGrpId, string cashierGrpName, bool cashierGrpDisabled)
			{
				// DELFLAG is always inserted as 0; the id comes from GetNewCashierGrpId
				// beforehand.
				CurrentSAUser.Instance.Demand(PermissionObject.CashierGrp, Permission.Create);
				owner.Stage(Table, delegate
				{
					CheckName(cashierGrpId, cashierGrpName);
					SADataBase.Execute("INSERT INTO CASHIERGRP (CASHIERGRPID, CASHIERGRPNAME, CASHIERGRPDISABLED, DELFLAG) " +
						"VALUES (:CASHIERGRPID, :CASHIERGRPNAME, :CASHIERGRPDISABLED, 0)", Values(cashierGrpId, cashierGrpName, cashierGrpDisabled));
				});
			}

			public void Modify(int cashierGrpId, string cashierGrpName, bool cashierGrpDisabled)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.CashierGrp, Permission.Modify);
				// This UPDATE leaves DELFLAG as it is, unlike the cashier update, so modifying a
				// deleted group keeps it deleted.
				owner.Stage(Table, delegate
				{
					CheckName(cashierGrpId, cashierGrpName);
					SADataBase.Execute("UPDATE CASHIERGRP SET CASHIERGRPNAME = :CASHIERGRPNAME, CASHIERGRPDISABLED = :CASHIERGRPDISABLED " +
						"WHERE CASHIERGRPID = :CASHIERGRPID", Values(cashierGrpId, cashierGrpName, cashierGrpDisabled));
				});
			}

			private void CheckName(int cashierGrpId, string cashierGrpName)
			{
				// The group's own id is skipped: saving group 3 under its own name passes, while a
				// name held by group 5, even a deleted one, throws.
				CashierGrpInfo other = GetCashierGrpInfo(cashierGrpName);
				if (other.RecordWasFound && other.CashierGrpId != cashierGrpId)
					throw new ServerPolicyException("Группа кассиров с таким именем уже есть.");
			}

			private static DataProviders.QueryParam[] Values(int cashierGrpId, string cashierGrpName, bool cashierGrpDisabled)
			{
				// The bool becomes 1 or 0 for the numeric flag column.
				return new DataProviders.QueryParam[]
				{
					SADataBase.P(Table, "CASHIERGRPID", cashierGrpId),
					SADataBase.P(Table, "CASHIERGRPNAME", cashierGrpName),
					SADataBase.P(Table, "CASHIERGRPDISABLED", cashierGrpDisabled ? 1 : 0)
				};
			}
		}

		private class PvgPart : PartDomain, IUpdateCashierGrpFormCashierPvgDomain, IUpdateCashierGrpFormShowCashierPvgDomain,
			IUpdateCashierGrpFormUpdateCashierPvgDomain
		{
			private const string Table = "CASHIERPVG";
			private readonly StagingDomain owner;
			private DataTable source = new DataTable(Table);

			public PvgPart(StagingDomain owner)
			{
				this.owner = owner;
			}

			public IUpdateCashierGrpFormShowCashierPvgDomain IShowDomain { get { return this; } }
			public IUpdateCashierGrpFormUpdateCashierPvgDomain IUpdateDomain { get { return this; } }
			public DataTable Source { get { return source; } }
			public string CashierPvgKeyColumnName { get { return "CASHIERPVGKEY"; } }
			public string CashierPvgValueColumnName { get { return "CASHIERPVGVALUE"; } }

			/// <summary>Права группы: ключ — целое, значение — smallint (0/1), как их читает окно.</summary>
			public void LoadDataIntoDataSet(int cashierGrpId)
			{
				Inform("Загрузка данных...");
				// COALESCE turns a null value into 0 and the cast fixes its type at smallint; only
				// active rows of this group are read.
				DataTable table = SADataBase.Select(
					"SELECT CASHIERPVGKEY, CAST(COALESCE(CASHIERPVGVALUE, 0) AS smallint) AS CASHIERPVGVALUE FROM CASHIERPVG " +
					"WHERE CASHIERGRPID = :CASHIERGRPID AND DELFLAG = 0 ORDER BY CASHIERPVGKEY", SADataBase.P(Table, "CASHIERGRPID", cashierGrpId));
				table.TableName = Table;
				source = table;
				RaiseSourceUpdatingWasFinished();
			}

			public void Update(int cashierGrpId, CashierPermissions permission, bool value)
			{
				// Every permission change needs the Modify right on the group object, checked when
				// Update is called.
				CurrentSAUser.Instance.Demand(PermissionObject.CashierGrp, Permission.Modify);
				owner.Stage(Table, delegate
				{
					// Delete then insert replaces the row for the pair, so each group and key ends
					// with one active row holding 1 or 0. The enum is passed as its int value, the
					// same form LoadDataIntoDataSet returns in CASHIERPVGKEY.
					SADataBase.Execute("DELETE FROM CASHIERPVG WHERE CASHIERGRPID = :CASHIERGRPID AND CASHIERPVGKEY = :CASHIERPVGKEY",
						SADataBase.P(Table, "CASHIERGRPID", cashierGrpId), SADataBase.P(Table, "CASHIERPVGKEY", (int)permission));
					SADataBase.Execute("INSERT INTO CASHIERPVG (CASHIERGRPID, CASHIERPVGKEY, CASHIERPVGVALUE, DELFLAG) " +
						"VALUES (:CASHIERGRPID, :CASHIERPVGKEY, :CASHIERPVGVALUE, 0)",
						SADataBase.P(Table, "CASHIERGRPID", cashierGrpId), SADataBase.P(Table, "CASHIERPVGKEY", (int)permission),
						SADataBase.P(Table, "CASHIERPVGVALUE", value ? 1 : 0));
				});
			}
		}
	}
}
