/*
 * Backs the barcode mask windows. BarcFormDomain lists BARC rows of one deletion state and queues
 * soft deletes and restores. UpdateBarcFormDomain, created fresh for each edit, loads one mask and
 * queues inserts or updates through its private part. Each write is wrapped in a delegate given to
 * AddChange or owner.Stage, so the usage and duplicate checks inside it run when the delegate
 * runs, not when Delete, Add or Modify is called, while permission demands throw at once before
 * anything is queued. Lookups by name or mask also find deleted masks.
 */
using System;
using System.Data;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>Маска штрихкода (BARC): имя, маска и длина префикса.</summary>
	[Serializable]
	public class BarcInfo
	{
		public bool RecordWasFound;
		public bool Delflag;
		public int BarcId;
		public string BarcName;
		public string BarcMasc;
		public int PrefixLen;
	}

	#region Interfaces of the barcode mask windows

	public interface IBarcFormShowBarcDomain
	{
		DataTable Source { get; }
		string BarcIdColumnName { get; }
		string BarcNameColumnName { get; }
		string BarcMaskColumnName { get; }
		void LoadNotDeletedData();
		void LoadDeletedData();
		bool UpdateSource();
	}

	public interface IBarcFormDeleteBarcDomain
	{
		void Delete(int barcId);
	}

	public interface IBarcFormRestoreBarcDomain
	{
		void Restore(int barcId);
	}

	public interface IBarcFormBarcDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IBarcFormShowBarcDomain IShow { get; }
		IBarcFormDeleteBarcDomain IDelete { get; }
		IBarcFormRestoreBarcDomain IRestore { get; }
		IPermissions IPermissions { get; }
		/// <summary>
		/// Counts active PACK rows that point at the mask; Delete refuses while this is above zero.
		/// </summary>
		int GetNumberNotDeletedPackRecords(int barcId);
	}

	public interface IBarcFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IBarcFormBarcDomain IBarc { get; }
		IUpdateBarcFormDomain IUpdateBarcFormDomain { get; }
		void Save();
		void Clear();
	}

	public interface IUpdateBarcFormShowBarcDomain
	{
		BarcInfo Source { get; }
		void LoadRecordIntoDataSet(int barcId);
	}

	public interface IUpdateBarcFormAddBarcDomain
	{
		void Add(string barcName, string barcMask, int prefixLen);
	}

	public interface IUpdateBarcFormModifyBarcDomain
	{
		void Modify(int barcId, string barcName, string barcMask, int prefixLen);
	}

	public interface IUpdateBarcFormBarcDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateBarcFormShowBarcDomain IShowDomain { get; }
		IUpdateBarcFormAddBarcDomain IAddDomain { get; }
		IUpdateBarcFormModifyBarcDomain IModifyDomain { get; }
		BarcInfo GetBarcInfo(string barcName);
		BarcInfo GetBarcMaskInfo(string barcMask);
	}

	public interface IUpdateBarcFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateBarcFormBarcDomain IBarc { get; }
		void Save();
		void Clear();
	}

	#endregion

	/// <summary>Окно масок штрихкодов: список, удаление (маска упаковок остаётся) и восстановление.</summary>
	internal class BarcFormDomain : BaseDomain, IBarcFormDomain, IBarcFormBarcDomain, IBarcFormShowBarcDomain, IBarcFormDeleteBarcDomain,
		IBarcFormRestoreBarcDomain
	{
		private const string Table = "BARC";
		/// <summary>
		/// This is an empty table without columns until the first load, after which it holds the
		/// query result with its columns.
		/// </summary>
		private DataTable source = new DataTable(Table);
		/// <summary>
		/// Remembers which state the last load showed, so UpdateSource reloads the same list.
		/// </summary>
		private bool deletedAreLoaded;

		public BarcFormDomain()
			: base(Table)
		{
		}

		public IBarcFormBarcDomain IBarc { get { return this; } }
		public IBarcFormShowBarcDomain IShow { get { return this; } }
		public IBarcFormDeleteBarcDomain IDelete { get { return this; } }
		public IBarcFormRestoreBarcDomain IRestore { get { return this; } }
		/// <summary>
		/// Returns a new UpdateBarcFormDomain on each access, so a caller must keep the reference
		/// it got; a second access starts with nothing staged and an empty BarcInfo.
		/// </summary>
		public IUpdateBarcFormDomain IUpdateBarcFormDomain { get { return new UpdateBarcFormDomain(); } }

		public IPermissions IPermissions
		{
			// Built from the current user's permissions on each access.
			get { return new Permissions(CurrentSAUser.Instance.GetPermissions(PermissionObject.BarcForm)); }
		}

		public DataTable Source { get { return source; } }
		public string BarcIdColumnName { get { return "BARCID"; } }
		public string BarcNameColumnName { get { return "BARCNAME"; } }
		public string BarcMaskColumnName { get { return "BARCMASK"; } }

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
			// Reloads whichever list was shown last. Returns false when it came back empty, for
			// example after restoring the only deleted mask.
			Load(deletedAreLoaded);
			return source.Rows.Count != 0;
		}

		private void Load(bool deleted)
		{
			Inform("Загрузка данных...");
			// Ordered by name and then id, so masks with equal names keep a stable order.
			DataTable table = SADataBase.Select("SELECT BARCID, BARCNAME, BARCMASK FROM BARC WHERE DELFLAG = :DELFLAG ORDER BY BARCNAME, BARCID",
				SADataBase.P(Table, "DELFLAG", deleted ? 1 : 0));
			table.TableName = Table;
			// The select has already finished here. If it throws, the old source and flag stay and
			// neither event is raised.
			RaiseSourceUpdatingWasStarted();
			source = table;
			deletedAreLoaded = deleted;
			RaiseSourceUpdatingWasFinished();
		}

		public int GetNumberNotDeletedPackRecords(int barcId)
		{
			return SADataBase.ToInt(SADataBase.Scalar("SELECT COUNT(*) FROM PACK WHERE BARCID = :BARCID AND DELFLAG = 0",
				SADataBase.P("PACK", "BARCID", barcId)));
		}

		public void Delete(int barcId)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.BarcForm, Permission.Delete);
			AddChange(Table, delegate
			{
				// Counted when the delegate runs; a mask used by even one active pack throws
				// ServerPolicyException and is not marked deleted.
				if (GetNumberNotDeletedPackRecords(barcId) > 0)
					throw new ServerPolicyException("Маска используется упаковками и не может быть удалена.");
				SADataBase.Execute("UPDATE BARC SET DELFLAG = 1 WHERE BARCID = :BARCID", SADataBase.P(Table, "BARCID", barcId));
			});
		}

		public void Restore(int barcId)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.BarcForm, Permission.Delete);
			AddChange(Table, delegate
			{
				// Restore clears DELFLAG without any check.
				SADataBase.Execute("UPDATE BARC SET DELFLAG = 0 WHERE BARCID = :BARCID", SADataBase.P(Table, "BARCID", barcId));
			});
		}
	}

	/// <summary>Окно изменения маски: имя и маска у каждой свои.</summary>
	internal class UpdateBarcFormDomain : StagingDomain, IUpdateBarcFormDomain
	{
		/// <summary>
		/// The part gets this staging owner so that its Add and Modify can queue work with
		/// owner.Stage.
		/// </summary>
		private readonly BarcPart barcPart;

		public UpdateBarcFormDomain()
		{
			barcPart = new BarcPart(this);
		}

		public IUpdateBarcFormBarcDomain IBarc { get { return barcPart; } }

		private class BarcPart : PartDomain, IUpdateBarcFormBarcDomain, IUpdateBarcFormShowBarcDomain, IUpdateBarcFormAddBarcDomain,
			IUpdateBarcFormModifyBarcDomain
		{
			private const string Table = "BARC";
			private readonly StagingDomain owner;
			/// <summary>
			/// Starts as an unfound BarcInfo. LoadRecordIntoDataSet replaces it, with
			/// RecordWasFound false when the id has no row.
			/// </summary>
			private BarcInfo source = new BarcInfo();

			public BarcPart(StagingDomain owner)
			{
				this.owner = owner;
			}

			public IUpdateBarcFormShowBarcDomain IShowDomain { get { return this; } }
			public IUpdateBarcFormAddBarcDomain IAddDomain { get { return this; } }
			public IUpdateBarcFormModifyBarcDomain IModifyDomain { get { return this; } }
			public BarcInfo Source { get { return source; } }

			public void LoadRecordIntoDataSet(int barcId)
			{
				Inform("Загрузка данных...");
				// No DELFLAG filter, so a deleted mask loads too, with Delflag true.
				source = Find("BARCID = :BARCID", SADataBase.P(Table, "BARCID", barcId));
				RaiseSourceUpdatingWasFinished();
			}

			public BarcInfo GetBarcInfo(string barcName)
			{
				// The name match ignores case and surrounding spaces on both sides, so " EAN "
				// finds "ean"; null is searched as an empty string.
				return Find("UPPER(TRIM(BARCNAME)) = UPPER(TRIM(:BARCNAME))", SADataBase.P(Table, "BARCNAME", barcName ?? ""));
			}

			public BarcInfo GetBarcMaskInfo(string barcMask)
			{
				// Masks compare exactly, with case and spaces included.
				return Find("BARCMASK = :BARCMASK", SADataBase.P(Table, "BARCMASK", barcMask ?? ""));
			}

			private static BarcInfo Find(string condition, DataProviders.QueryParam param)
			{
				// Only the first row is used. Ordering by DELFLAG and then BARCID puts active
				// masks first: if id 7 is deleted and id 9 is active with the same name, 9 is
				// returned.
				DataTable table = SADataBase.Select("SELECT * FROM BARC WHERE " + condition + " ORDER BY DELFLAG, BARCID", param);
				BarcInfo info = new BarcInfo();
				if (table.Rows.Count == 0)
					return info;
				DataRow row = table.Rows[0];
				info.RecordWasFound = true;
				info.BarcId = SADataBase.ToInt(row["BARCID"]);
				info.BarcName = SADataBase.ToStr(row["BARCNAME"]) ?? "";
				info.BarcMasc = SADataBase.ToStr(row["BARCMASK"]) ?? "";
				info.PrefixLen = SADataBase.ToInt(row["BARCPREFIXLEN"]);
				info.Delflag = SADataBase.ToInt(row["DELFLAG"]) != 0;
				return info;
			}

			public void Add(string barcName, string barcMask, int prefixLen)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.BarcForm, Permission.Create);
				// The id is drawn now, outside the delegate, and the delegate captures it; Check
				// compares other records against this id.
				int barcId = SADataBase.NewId(Table, "BARCID");
				owner.Stage(Table, delegate
				{
					Check(barcId, barcName, barcMask);
					SADataBase.Execute("INSERT INTO BARC (BARCID, BARCNAME, BARCMASK, BARCPREFIXLEN, DELFLAG) " +
						"VALUES (:BARCID, :BARCNAME, :BARCMASK, :BARCPREFIXLEN, 0)", Values(barcId, barcName, barcMask, prefixLen));
				});
			}

			public void Modify(int barcId, string barcName, string barcMask, int prefixLen)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.BarcForm, Permission.Modify);
				owner.Stage(Table, delegate
				{
					Check(barcId, barcName, barcMask);
					SADataBase.Execute("UPDATE BARC SET BARCNAME = :BARCNAME, BARCMASK = :BARCMASK, BARCPREFIXLEN = :BARCPREFIXLEN " +
						"WHERE BARCID = :BARCID", Values(barcId, barcName, barcMask, prefixLen));
				});
			}

			private void Check(int barcId, string barcName, string barcMask)
			{
				// A clash is any found record with another id, deleted ones included. In Add the
				// id is new, so any match throws. In Modify the record's own row is excluded, so
				// it can keep its name and mask.
				BarcInfo other = GetBarcInfo(barcName);
				if (other.RecordWasFound && other.BarcId != barcId)
					throw new ServerPolicyException("Маска с таким наименованием уже есть.");
				other = GetBarcMaskInfo(barcMask);
				if (other.RecordWasFound && other.BarcId != barcId)
					throw new ServerPolicyException("Такая маска уже есть.");
			}

			/// <summary>
			/// Shared by the INSERT and the UPDATE, so both bind the same four named values.
			/// </summary>
			private static DataProviders.QueryParam[] Values(int barcId, string barcName, string barcMask, int prefixLen)
			{
				return new DataProviders.QueryParam[]
				{
					SADataBase.P(Table, "BARCID", barcId),
					SADataBase.P(Table, "BARCNAME", barcName),
					SADataBase.P(Table, "BARCMASK", barcMask),
					SADataBase.P(Table, "BARCPREFIXLEN", prefixLen)
				};
			}
		}
	}
}
