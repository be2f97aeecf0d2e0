/*
 * Backs the PRNSCHEME list window and its edit window. PrnSchemeFormDomain loads either the active
 * or the deleted rows into Source, remembers which set it loaded, and soft-deletes a row by
 * setting DELFLAG to 1. UpdatePrnSchemeFormDomain reads one row into a PrnSchemeInfo and adds,
 * renames or revives rows. Permission demands run at call time, while every database write is
 * wrapped in a delegate given to AddChange, so the write and its name check happen only when that
 * delegate is invoked. Names are unique after trimming and ignoring case, with deleted rows
 * counted too.
 */
using System;
using System.Data;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>Схема принтеров (PRNSCHEME).</summary>
	[Serializable]
	public class PrnSchemeInfo
	{
		public bool RecordWasFound;
		public bool Delflag;
		/// <summary>
		/// These defaults mean "not found": Read returns them unchanged when the query has no rows,
		/// so PrnSchemeId stays -1 and the name stays empty.
		/// </summary>
		public int PrnSchemeId = -1;
		public string PrnSchemeName = "";
	}

	public interface IPrnSchemeFormShowPrnSchemeDomain
	{
		DataTable Source { get; }
		string PrnSchemeIdColumnName { get; }
		string PrnSchemeNameColumnName { get; }
		void LoadNotDeletedData();
		void LoadDeletedData();
		bool UpdateSource();
	}

	public interface IPrnSchemeFormUpdatePrnSchemeDomain
	{
		void Delete(int prnSchemeId);
	}

	public interface IPrnSchemeFormPrnSchemeDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IPrnSchemeFormShowPrnSchemeDomain IShowDomain { get; }
		IPrnSchemeFormUpdatePrnSchemeDomain IUpdateDomain { get; }
		IPermissions IPermissions { get; }
	}

	public interface IPrnSchemeFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IPrnSchemeFormPrnSchemeDomain IPrnSchemeDomain { get; }
		IUpdatePrnSchemeFormDomain IUpdatePrnSchemeFormDomain { get; }
		void Save();
		void Clear();
	}

	/// <summary>Окно добавления, изменения и восстановления схемы принтеров: имя схемы уникально.</summary>
	public interface IUpdatePrnSchemeFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		PrnSchemeInfo GetPrnSchemeInfo(int prnSchemeId);
		/// <summary>Схема с этим именем (без учёта регистра и пробелов по краям), удалённая тоже.</summary>
		PrnSchemeInfo GetPrnSchemeInfo(string prnSchemeName);
		void Add(string prnSchemeName);
		void Modify(int prnSchemeId, string prnSchemeName);
		void Restore(int prnSchemeId, string prnSchemeName);
		void Save();
		void Clear();
	}

	/// <summary>Окно схем принтеров: действующие или удалённые схемы (PRNSCHEME), удаление.</summary>
	internal class PrnSchemeFormDomain : BaseDomain, IPrnSchemeFormDomain, IPrnSchemeFormPrnSchemeDomain,
		IPrnSchemeFormShowPrnSchemeDomain, IPrnSchemeFormUpdatePrnSchemeDomain
	{
		private const string Table = "PRNSCHEME";
		private DataTable source = new DataTable(Table);
		/// <summary>
		/// Records which set the last Load brought in; UpdateSource repeats that choice, so a
		/// refresh after viewing deleted schemes shows the deleted ones again.
		/// </summary>
		private bool deletedAreLoaded;

		public PrnSchemeFormDomain()
			: base(Table)
		{
			// Gives the initial table its two columns before any load, so a view bound at start
			// already finds PRNSCHEMEID and PRNSCHEMENAME.
			source.Columns.Add("PRNSCHEMEID", typeof(int));
			source.Columns.Add("PRNSCHEMENAME", typeof(string));
		}

		public IPrnSchemeFormPrnSchemeDomain IPrnSchemeDomain { get { return this; } }
		public IPrnSchemeFormShowPrnSchemeDomain IShowDomain { get { return this; } }
		public IPrnSchemeFormUpdatePrnSchemeDomain IUpdateDomain { get { return this; } }

		public IUpdatePrnSchemeFormDomain IUpdatePrnSchemeFormDomain
		{
			// Each read constructs a new edit domain rather than returning a shared one.
			get { return new UpdatePrnSchemeFormDomain(); }
		}

		public IPermissions IPermissions
		{
			// Permissions are fetched anew on every read, so they reflect the current user at that
			// moment.
			get { return new Permissions(CurrentSAUser.Instance.GetPermissions(PermissionObject.PrnSchemeForm)); }
		}

		public DataTable Source { get { return source; } }
		public string PrnSchemeIdColumnName { get { return "PRNSCHEMEID"; } }
		public string PrnSchemeNameColumnName { get { return "PRNSCHEMENAME"; } }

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
			// Returns true whatever the row count, unlike the SAREA and FIRM list domains, which
			// report an empty result as false.
			return true;
		}

		private void Load(bool deleted)
		{
			Inform("Загрузка данных...");
			DataTable table = SADataBase.Select(
				"SELECT PRNSCHEMEID, PRNSCHEMENAME FROM PRNSCHEME WHERE DELFLAG = :DELFLAG ORDER BY PRNSCHEMENAME, PRNSCHEMEID",
				SADataBase.P(Table, "DELFLAG", deleted ? 1 : 0));
			table.TableName = Table;
			RaiseSourceUpdatingWasStarted();
			source = table;
			deletedAreLoaded = deleted;
			RaiseSourceUpdatingWasFinished();
		}

		public void Delete(int prnSchemeId)
		{
			// The demand runs immediately and throws before anything reaches AddChange; only the
			// soft-delete UPDATE waits inside the delegate.
			CurrentSAUser.Instance.Demand(PermissionObject.PrnSchemeForm, Permission.Delete);
			AddChange(Table, delegate
			{
				SADataBase.Execute("UPDATE PRNSCHEME SET DELFLAG = 1 WHERE PRNSCHEMEID = :PRNSCHEMEID",
					SADataBase.P(Table, "PRNSCHEMEID", prnSchemeId));
			});
		}
	}

	internal class UpdatePrnSchemeFormDomain : BaseDomain, IUpdatePrnSchemeFormDomain
	{
		private const string Table = "PRNSCHEME";

		public PrnSchemeInfo GetPrnSchemeInfo(int prnSchemeId)
		{
			return Read(SADataBase.Select("SELECT * FROM PRNSCHEME WHERE PRNSCHEMEID = :PRNSCHEMEID",
				SADataBase.P(Table, "PRNSCHEMEID", prnSchemeId)));
		}

		public PrnSchemeInfo GetPrnSchemeInfo(string prnSchemeName)
		{
			// A null name is sent as an empty string. Rows sort active first, then by id, and Read
			// keeps only the first row: if "Laser" exists as deleted id 4 and as active id 9, the
			// result is id 9.
			return Read(SADataBase.Select(
				"SELECT * FROM PRNSCHEME WHERE UPPER(TRIM(PRNSCHEMENAME)) = UPPER(TRIM(:PRNSCHEMENAME)) ORDER BY DELFLAG, PRNSCHEMEID",
				SADataBase.P(Table, "PRNSCHEMENAME", prnSchemeName ?? "")));
		}

		public void Add(string prnSchemeName)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.PrnSchemeForm, Permission.Create);
			// The id is taken now, outside the delegate, so it is fixed at the time of Add even
			// though the INSERT runs only when the delegate does.
			int id = SADataBase.NewId(Table, "PRNSCHEMEID");
			AddChange(Table, delegate
			{
				CheckName(id, prnSchemeName);
				SADataBase.Execute("INSERT INTO PRNSCHEME (PRNSCHEMEID, PRNSCHEMENAME, DELFLAG) VALUES (:PRNSCHEMEID, :PRNSCHEMENAME, 0)",
					SADataBase.P(Table, "PRNSCHEMEID", id), SADataBase.P(Table, "PRNSCHEMENAME", prnSchemeName));
			});
		}

		public void Modify(int prnSchemeId, string prnSchemeName)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.PrnSchemeForm, Permission.Modify);
			Update(prnSchemeId, prnSchemeName);
		}

		public void Restore(int prnSchemeId, string prnSchemeName)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.PrnSchemeForm, Permission.Delete);
			Update(prnSchemeId, prnSchemeName);
		}

		/// <summary>
		/// Modify and Restore differ only in the permission they demand. This UPDATE also sets
		/// DELFLAG to 0, so modifying a deleted scheme revives it as well.
		/// </summary>
		private void Update(int prnSchemeId, string prnSchemeName)
		{
			AddChange(Table, delegate
			{
				CheckName(prnSchemeId, prnSchemeName);
				SADataBase.Execute("UPDATE PRNSCHEME SET PRNSCHEMENAME = :PRNSCHEMENAME, DELFLAG = 0 WHERE PRNSCHEMEID = :PRNSCHEMEID",
					SADataBase.P(Table, "PRNSCHEMENAME", prnSchemeName), SADataBase.P(Table, "PRNSCHEMEID", prnSchemeId));
			});
		}

		private void CheckName(int prnSchemeId, string prnSchemeName)
		{
			// Runs inside the delegates, so it sees the table as it is when the write happens.
			// Renaming id 3 to " laser" while id 7 is "LASER" finds id 7 and throws; renaming id 3
			// to its own name in another case finds id 3 and passes.
			PrnSchemeInfo other = GetPrnSchemeInfo(prnSchemeName);
			if (other.RecordWasFound && other.PrnSchemeId != prnSchemeId)
				throw new ServerPolicyException("Схема принтеров с таким именем уже есть.");
		}

		private static PrnSchemeInfo Read(DataTable table)
		{
			PrnSchemeInfo info = new PrnSchemeInfo();
			if (table.Rows.Count == 0)
				return info;
			DataRow row = table.Rows[0];
			info.RecordWasFound = true;
			info.PrnSchemeId = SADataBase.ToInt(row["PRNSCHEMEID"]);
			info.PrnSchemeName = SADataBase.ToStr(row["PRNSCHEMENAME"]) ?? "";
			// Any nonzero DELFLAG counts as deleted, matching the 1 that Delete writes.
			info.Delflag = SADataBase.ToInt(row["DELFLAG"]) != 0;
			return info;
		}
	}
}
