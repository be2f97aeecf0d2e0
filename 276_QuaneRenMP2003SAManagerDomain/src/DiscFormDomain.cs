/*
 * Backs two windows over the DISC table. The list window loads, deletes and restores discounts;
 * the edit window reads, adds and modifies a single discount. Both parts are built lazily and
 * share one staging. Delete, Restore, Add and Modify hand delegates to that staging, and Save runs
 * them and then raises the static DiscsSaved event so every open list asks its window to reload.
 * Reads go straight to the database. Until Clear runs, the static event keeps the list reachable
 * and notified.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>
	/// Скидка (DISC): запись окна изменения скидки; поля значения, условия, времени и даты — текстом
	/// (см. DiscDataConverter).
	/// </summary>
	[Serializable]
	public struct DiscInfo
	{
		/// <summary>
		/// A default value has RecordWasFound false; lookups return one when no row matches.
		/// </summary>
		public bool RecordWasFound;
		public bool Delflag;
		public int DiscId;
		public string DiscName;
		public string DiscVal;
		/// <summary>
		/// Condition, time and date may be null after reading, and the Is...Null properties tell
		/// that apart from empty; name and value are read as empty instead.
		/// </summary>
		public string DiscCond;
		public string DiscTime;
		public string DiscDate;
		public bool DiscManualInp;

		public bool IsDiscCondNull { get { return DiscCond == null; } }
		public bool IsDiscTimeNull { get { return DiscTime == null; } }
		public bool IsDiscDateNull { get { return DiscDate == null; } }
	}

	#region Interfaces of the discount list window

	public interface IDiscFormShowDiscDomain
	{
		DataView Source { get; }
		string DiscIdColumnName { get; }
		string DiscNameColumnName { get; }
		string DiscDateColumnName { get; }
		string DiscTimeColumnName { get; }
		/// <summary>
		/// Both reload Source from the database and remember their arguments for UpdateSource.
		/// </summary>
		void LoadNotDeletedData(bool overdue, int portion);
		void LoadDeletedData(bool overdue, int portion);
		bool UpdateSource();
	}

	public interface IDiscFormDeleteDiscDomain
	{
		void Delete(int discId);
	}

	public interface IDiscFormRestoreDiscDomain
	{
		void Restore(int discId);
	}

	public interface IDiscFormDiscDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IDiscFormShowDiscDomain IShow { get; }
		IDiscFormDeleteDiscDomain IDelete { get; }
		IDiscFormRestoreDiscDomain IRestore { get; }
		IPermissions IPermissions { get; }
		/// <summary>Действующие скидки групп клиентов по точкам продаж (SAREACLNTGRP) с этой скидкой.</summary>
		int GetNumberOfNotDeletedSareaClntGrpRecords(int discId);
	}

	#endregion

	#region Interfaces of the discount edit window

	public interface IUpdateDiscFormShowDiscDomain
	{
		DiscInfo? Source { get; }
		void LoadRecordIntoDataSet(int discId);
	}

	public interface IUpdateDiscFormAddDiscDomain
	{
		void Add(DiscInfo discInfo);
	}

	public interface IUpdateDiscFormModifyDiscDomain
	{
		void Modify(DiscInfo discInfo);
	}

	public interface IUpdateDiscFormDiscDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateDiscFormShowDiscDomain IShow { get; }
		IUpdateDiscFormAddDiscDomain IAdd { get; }
		IUpdateDiscFormModifyDiscDomain IModify { get; }
		/// <summary>Скидка с этим именем (без учёта регистра и пробелов по краям), удалённая тоже.</summary>
		DiscInfo GetDiscInfo(string discName);
	}

	#endregion

	/// <summary>
	/// Окно скидок (DISC) и окно изменения скидки. Список и изменения создаются при первом обращении:
	/// выбор групп клиентов (GetClntGrps) ими не пользуется. Окно изменения получает свой домен.
	/// </summary>
	internal partial class DiscFormDomain
	{
		private const string Table = "DISC";

		/// <summary>Скидки записаны: открытые списки скидок перечитываются.</summary>
		private static event Action DiscsSaved;

		/// <summary>Извещает открытые списки; ошибка одного окна не мешает остальным и записи.</summary>
		private static void Notify(Action handlers)
		{
			// Null means no list is subscribed.
			if (handlers == null)
				return;
			foreach (Action handler in handlers.GetInvocationList())
			{
				try { handler(); }
				catch (Exception ex) { QuaneRen.Globals.Log.Write(ex); }
			}
		}

		private DiscStaging staging;
		private DiscListDomain list;
		private DiscEditPart edit;

		private DiscStaging Staging
		{
			get
			{
				if (staging == null)
					staging = new DiscStaging();
				return staging;
			}
		}

		private DiscListDomain List
		{
			get
			{
				if (list == null)
					list = new DiscListDomain(Staging);
				return list;
			}
		}

		private DiscEditPart Edit
		{
			get
			{
				if (edit == null)
					edit = new DiscEditPart(Staging);
				return edit;
			}
		}

		public event InfoEventHandler NeedToUpdateDBOperationInformation
		{
			// Subscribing creates the staging if needed, so progress messages from both parts
			// arrive through this one event.
			add { Staging.NeedToUpdateDBOperationInformation += value; }
			remove { Staging.NeedToUpdateDBOperationInformation -= value; }
		}

		public IDiscFormDiscDomain IDiscDomain { get { return List; } }

		/// <summary>
		/// An explicit implementation: the edit window gets the edit part, while the public
		/// IDiscDomain gives the list.
		/// </summary>
		IUpdateDiscFormDiscDomain IUpdateDiscFormDomain.IDiscDomain { get { return Edit; } }

		/// <summary>Записывает изменения одной транзакцией; открытые списки скидок перечитываются.</summary>
		public void Save()
		{
			// If writing throws, no list is told to reload.
			Staging.Save();
			Notify(DiscsSaved);
		}

		/// <summary>Окно закрыто: несохранённое отброшено, список больше не извещается.</summary>
		public void Clear()
		{
			// Reads the fields directly, so closing never creates a part that was never used.
			if (list != null)
				list.Close();
			if (staging != null)
				staging.Clear();
		}

		private class DiscStaging : StagingDomain
		{
		}

		/// <summary>Список скидок: действующие или удалённые, закончившиеся — по флажку, не более portion.</summary>
		private class DiscListDomain : PartDomain, IDiscFormDiscDomain, IDiscFormShowDiscDomain,
			IDiscFormDeleteDiscDomain, IDiscFormRestoreDiscDomain
		{
			/// <summary>
			/// The shared staging that collects the Delete and Restore writes.
			/// </summary>
			private readonly StagingDomain owner;
			private DataView source;
			/// <summary>
			/// The settings of the last load, which UpdateSource repeats; before any load that
			/// means live, non-overdue rows with no cap.
			/// </summary>
			private bool deletedAreLoaded;
			private bool overdueAreLoaded;
			private int loadedPortion;

			public DiscListDomain(StagingDomain owner)
			{
				this.owner = owner;
				// An empty table with the window's columns gives the grid a schema before the
				// first load.
				DataTable table = new DataTable(Table);
				table.Columns.Add("DISCID", typeof(int));
				table.Columns.Add("DISCNAME", typeof(string));
				table.Columns.Add("DISCDATE", typeof(string));
				table.Columns.Add("DISCTIME", typeof(string));
				source = new DataView(table);
				DiscsSaved += OnDiscsSaved;
			}

			/// <summary>Окно перечитывает список через UpdateSource.</summary>
			private void OnDiscsSaved()
			{
				RaiseInterfaceNeedToUpdateSource();
			}

			public void Close()
			{
				DiscsSaved -= OnDiscsSaved;
			}

			public IDiscFormShowDiscDomain IShow { get { return this; } }
			public IDiscFormDeleteDiscDomain IDelete { get { return this; } }
			public IDiscFormRestoreDiscDomain IRestore { get { return this; } }

			public IPermissions IPermissions
			{
				// Built anew on each read from the current user's rights for this window.
				get { return new Permissions(CurrentSAUser.Instance.GetPermissions(PermissionObject.DiscForm)); }
			}

			public DataView Source { get { return source; } }
			public string DiscIdColumnName { get { return "DISCID"; } }
			public string DiscNameColumnName { get { return "DISCNAME"; } }
			public string DiscDateColumnName { get { return "DISCDATE"; } }
			public string DiscTimeColumnName { get { return "DISCTIME"; } }

			public void LoadNotDeletedData(bool overdue, int portion)
			{
				Load(false, overdue, portion);
			}

			public void LoadDeletedData(bool overdue, int portion)
			{
				Load(true, overdue, portion);
			}

			public bool UpdateSource()
			{
				Load(deletedAreLoaded, overdueAreLoaded, loadedPortion);
				return true;
			}

			private void Load(bool deleted, bool overdue, int portion)
			{
				Inform("Загрузка данных...");
				// Rows come sorted by name and then id, and that order decides which rows survive
				// the portion cap.
				DataTable table = SADataBase.Select(
					"SELECT DISCID, DISCNAME, DISCDATE, DISCTIME FROM DISC WHERE DELFLAG = :DELFLAG ORDER BY DISCNAME, DISCID",
					SADataBase.P(Table, "DELFLAG", deleted ? 1 : 0));
				table.TableName = Table;
				DateTime today = DateTime.Today;
				// Walks backwards so RemoveAt never shifts a row not yet visited; today is fixed
				// once for the whole pass.
				for (int i = table.Rows.Count - 1; i >= 0; i--)
				{
					if (!overdue && DiscDataConverter.IsOverdue(SADataBase.ToStr(table.Rows[i]["DISCDATE"]), today))
						table.Rows.RemoveAt(i);
				}
				// Не более portion записей (0 — без предела).
				for (int i = table.Rows.Count - 1; portion > 0 && i >= portion; i--)
					table.Rows.RemoveAt(i);
				// Trace for the cap: 10 rows with portion 3 lose indices 9 down to 3, leaving 3.
				// AcceptChanges then marks the remaining rows unchanged.
				table.AcceptChanges();
				// Source is replaced between the two events, so handlers of the first still see
				// the old view and handlers of the second see the new one.
				RaiseSourceUpdatingWasStarted();
				source = new DataView(table);
				deletedAreLoaded = deleted;
				overdueAreLoaded = overdue;
				loadedPortion = portion;
				RaiseSourceUpdatingWasFinished();
			}

			public int GetNumberOfNotDeletedSareaClntGrpRecords(int discId)
			{
				return SADataBase.ToInt(SADataBase.Scalar(
					"SELECT COUNT(*) FROM SAREACLNTGRP WHERE DISCID = :DISCID AND DELFLAG = 0",
					SADataBase.P("SAREACLNTGRP", "DISCID", discId)));
			}

			public void Delete(int discId)
			{
				// Needs the Delete right; the flag change is only staged here.
				CurrentSAUser.Instance.Demand(PermissionObject.DiscForm, Permission.Delete);
				SetDelflag(discId, 1);
			}

			public void Restore(int discId)
			{
				// Restoring needs the same Delete right as deleting.
				CurrentSAUser.Instance.Demand(PermissionObject.DiscForm, Permission.Delete);
				owner.Stage(Table, delegate
				{
					// Staged ahead of the flag change, so the name is read when the staging runs.
					// Find returns live rows first, so a live discount with this name and another
					// id stops the restore; deleted namesakes do not.
					object name = SADataBase.Scalar("SELECT DISCNAME FROM DISC WHERE DISCID = :DISCID", SADataBase.P(Table, "DISCID", discId));
					DiscInfo other = DiscEditPart.Find(SADataBase.ToStr(name));
					if (other.RecordWasFound && other.DiscId != discId && !other.Delflag)
						throw new ServerPolicyException("Скидка с таким именем уже есть.");
				});
				SetDelflag(discId, 0);
			}

			private void SetDelflag(int discId, int delflag)
			{
				owner.Stage(Table, delegate
				{
					// Deleting and restoring only flip DELFLAG; the row and its key stay.
					SADataBase.Execute("UPDATE DISC SET DELFLAG = :DELFLAG WHERE DISCID = :DISCID",
						SADataBase.P(Table, "DELFLAG", delflag), SADataBase.P(Table, "DISCID", discId));
				});
			}
		}

		/// <summary>Одна скидка окна изменения: чтение, добавление, изменение (записывает Save домена).</summary>
		private class DiscEditPart : PartDomain, IUpdateDiscFormDiscDomain, IUpdateDiscFormShowDiscDomain,
			IUpdateDiscFormAddDiscDomain, IUpdateDiscFormModifyDiscDomain
		{
			/// <summary>
			/// The shared column list; each caller appends its own WHERE clause.
			/// </summary>
			private const string Select = "SELECT DISCID, DISCNAME, DISCVAL, DISCCOND, DISCTIME, DISCDATE, DISCMANUALINP, DELFLAG FROM DISC ";
			private readonly StagingDomain owner;
			/// <summary>
			/// Null until the first LoadRecordIntoDataSet.
			/// </summary>
			private DiscInfo? source;

			public DiscEditPart(StagingDomain owner)
			{
				this.owner = owner;
			}

			public IUpdateDiscFormShowDiscDomain IShow { get { return this; } }
			public IUpdateDiscFormAddDiscDomain IAdd { get { return this; } }
			public IUpdateDiscFormModifyDiscDomain IModify { get { return this; } }
			public DiscInfo? Source { get { return source; } }

			public void LoadRecordIntoDataSet(int discId)
			{
				Inform("Загрузка данных...");
				DataTable table = SADataBase.Select(Select + "WHERE DISCID = :DISCID", SADataBase.P(Table, "DISCID", discId));
				// An unknown id yields a default DiscInfo with RecordWasFound false rather than
				// null.
				source = table.Rows.Count == 0 ? new DiscInfo() : Read(table.Rows[0]);
				RaiseSourceUpdatingWasFinished();
			}

			public DiscInfo GetDiscInfo(string discName)
			{
				return Find(discName);
			}

			internal static DiscInfo Find(string discName)
			{
				// Ordering by DELFLAG and then DISCID puts live records first, so among several
				// matches the live one with the lowest id is returned.
				DataTable table = SADataBase.Select(
					Select + "WHERE UPPER(TRIM(DISCNAME)) = UPPER(TRIM(:DISCNAME)) ORDER BY DELFLAG, DISCID",
					SADataBase.P(Table, "DISCNAME", discName ?? ""));
				return table.Rows.Count == 0 ? new DiscInfo() : Read(table.Rows[0]);
			}

			/// <summary>Новая скидка: ключ из PKHOLDER; имя уникально, в том числе среди удалённых.</summary>
			public void Add(DiscInfo discInfo)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.DiscForm, Permission.Create);
				// Ключ резервируется вне транзакции Save.
				int discId = SADataBase.NewId(Table, "DISCID");
				// The delegate captures discId, so the insert uses the key reserved above.
				owner.Stage(Table, delegate
				{
					// -1 matches no key, so any record with this name, even a deleted one, blocks
					// the insert.
					CheckName(discInfo, -1);
					List<QueryParam> values = Values(discInfo);
					values.Add(SADataBase.P(Table, "DISCID", discId));
					SADataBase.Execute(
						"INSERT INTO DISC (DISCID, DISCNAME, DISCVAL, DISCCOND, DISCTIME, DISCDATE, DISCMANUALINP, DELFLAG) " +
						"VALUES (:DISCID, :DISCNAME, :DISCVAL, :DISCCOND, :DISCTIME, :DISCDATE, :DISCMANUALINP, 0)", values.ToArray());
				});
			}

			public void Modify(DiscInfo discInfo)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.DiscForm, Permission.Modify);
				owner.Stage(Table, delegate
				{
					// Passing its own id lets the record keep its name. Because Find returns live
					// rows first, a live record passes even when a deleted namesake exists.
					CheckName(discInfo, discInfo.DiscId);
					List<QueryParam> values = Values(discInfo);
					values.Add(SADataBase.P(Table, "DISCID", discInfo.DiscId));
					SADataBase.Execute(
						"UPDATE DISC SET DISCNAME = :DISCNAME, DISCVAL = :DISCVAL, DISCCOND = :DISCCOND, DISCTIME = :DISCTIME, " +
						"DISCDATE = :DISCDATE, DISCMANUALINP = :DISCMANUALINP WHERE DISCID = :DISCID", values.ToArray());
				});
			}

			private static void CheckName(DiscInfo discInfo, int discId)
			{
				DiscInfo other = Find(discInfo.DiscName);
				if (other.RecordWasFound && other.DiscId != discId)
					throw new ServerPolicyException("Скидка с таким именем уже есть.");
			}

			private static List<QueryParam> Values(DiscInfo discInfo)
			{
				List<QueryParam> values = new List<QueryParam>();
				// The name is trimmed, matching how Find compares names. Null text fields are
				// written as empty strings, and the flag as 0 or 1.
				values.Add(SADataBase.P(Table, "DISCNAME", (discInfo.DiscName ?? "").Trim()));
				values.Add(SADataBase.P(Table, "DISCVAL", discInfo.DiscVal ?? ""));
				values.Add(SADataBase.P(Table, "DISCCOND", discInfo.DiscCond ?? ""));
				values.Add(SADataBase.P(Table, "DISCTIME", discInfo.DiscTime ?? ""));
				values.Add(SADataBase.P(Table, "DISCDATE", discInfo.DiscDate ?? ""));
				values.Add(SADataBase.P(Table, "DISCMANUALINP", discInfo.DiscManualInp ? 1 : 0));
				return values;
			}

			private static DiscInfo Read(DataRow row)
			{
				DiscInfo info = new DiscInfo();
				info.RecordWasFound = true;
				info.DiscId = SADataBase.ToInt(row["DISCID"]);
				info.DiscName = SADataBase.ToStr(row["DISCNAME"]) ?? "";
				info.DiscVal = SADataBase.ToStr(row["DISCVAL"]) ?? "";
				info.DiscCond = SADataBase.ToStr(row["DISCCOND"]);
				info.DiscTime = SADataBase.ToStr(row["DISCTIME"]);
				info.DiscDate = SADataBase.ToStr(row["DISCDATE"]);
				info.DiscManualInp = SADataBase.ToInt(row["DISCMANUALINP"]) != 0;
				info.Delflag = SADataBase.ToInt(row["DELFLAG"]) != 0;
				return info;
			}
		}
	}
}
