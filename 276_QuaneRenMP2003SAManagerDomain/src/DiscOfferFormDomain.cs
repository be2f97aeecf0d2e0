/*
 * Backs two windows over the DISCOFFER table. The list window loads, deletes and restores offers;
 * the edit window reads, adds and modifies a single offer. Both parts are built lazily on one
 * staging, their writes are staged and run by Save, and the static DiscOffersSaved event then
 * makes every open offer list reload. That event is separate from the discount event, so saving
 * offers never refreshes discount lists. The domain also hands out fresh domains: a new offer
 * domain for the edit window and a new discount domain for values and conditions, each with its
 * own staging.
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
	/// Акционная скидка (DISCOFFER): запись окна изменения акции; поля значения, условия, времени и даты —
	/// текстом, как у скидки (см. DiscDataConverter).
	/// </summary>
	[Serializable]
	public struct DiscOfferInfo
	{
		/// <summary>
		/// A default value, with RecordWasFound false, is what lookups give when no row matches.
		/// </summary>
		public bool RecordWasFound;
		public bool Delflag;
		public int DiscOfferId;
		public string DiscOfferName;
		public string DiscOfferVal;
		/// <summary>
		/// Condition, time and date may be null after reading, and the Is...Null properties tell
		/// that apart from empty; name and value are read as empty instead.
		/// </summary>
		public string DiscOfferCond;
		public string DiscOfferTime;
		public string DiscOfferDate;
		public bool DiscOfferManualInp;

		public bool IsDiscOfferCondNull { get { return DiscOfferCond == null; } }
		public bool IsDiscOfferTimeNull { get { return DiscOfferTime == null; } }
		public bool IsDiscOfferDateNull { get { return DiscOfferDate == null; } }
	}

	#region Interfaces of the discount offer list window

	public interface IDiscOfferFormShowDiscOfferDomain
	{
		DataView Source { get; }
		string DiscOfferIdColumnName { get; }
		string DiscOfferNameColumnName { get; }
		string DiscOfferDateColumnName { get; }
		string DiscOfferTimeColumnName { get; }
		/// <summary>
		/// A portion of 0 means no cap, and overdue true keeps offers whose period has ended; the
		/// arguments are remembered for UpdateSource.
		/// </summary>
		void LoadNotDeletedData(bool overdue, int portion);
		void LoadDeletedData(bool overdue, int portion);
		bool UpdateSource();
	}

	public interface IDiscOfferFormDeleteDiscOfferDomain
	{
		void Delete(int discOfferId);
	}

	public interface IDiscOfferFormRestoreDiscOfferDomain
	{
		void Restore(int discOfferId);
	}

	public interface IDiscOfferFormDiscOfferDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IDiscOfferFormShowDiscOfferDomain IShow { get; }
		IDiscOfferFormDeleteDiscOfferDomain IDelete { get; }
		IDiscOfferFormRestoreDiscOfferDomain IRestore { get; }
		IPermissions IPermissions { get; }
		/// <summary>Действующие акции точек продаж (SAREAOFFER) с этой акционной скидкой.</summary>
		int GetNumberOfNotDeletedSareaOfferRecords(int discOfferId);
	}

	public interface IDiscOfferFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IDiscOfferFormDiscOfferDomain IDiscOfferDomain { get; }
		IUpdateDiscOfferFormDomain IUpdateDiscOfferFormDomain { get; }
		/// <summary>
		/// Save runs the staged writes and refreshes open offer lists; Clear drops them and
		/// detaches the list.
		/// </summary>
		void Save();
		void Clear();
	}

	#endregion

	#region Interfaces of the discount offer edit window

	public interface IUpdateDiscOfferFormShowDiscOfferDomain
	{
		/// <summary>
		/// Never null: before any load it is a default value with RecordWasFound false.
		/// </summary>
		DiscOfferInfo Source { get; }
		void LoadRecordIntoDataSet(int discOfferId);
	}

	public interface IUpdateDiscOfferFormAddDiscOfferDomain
	{
		void Add(DiscOfferInfo discOfferInfo);
	}

	public interface IUpdateDiscOfferFormModifyDiscOfferDomain
	{
		void Modify(DiscOfferInfo discOfferInfo);
	}

	public interface IUpdateDiscOfferFormDiscOfferDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateDiscOfferFormShowDiscOfferDomain IShow { get; }
		IUpdateDiscOfferFormAddDiscOfferDomain IAdd { get; }
		IUpdateDiscOfferFormModifyDiscOfferDomain IModify { get; }
		/// <summary>Акция с этим именем (без учёта регистра и пробелов по краям), удалённая тоже.</summary>
		DiscOfferInfo GetDiscOfferInfo(string discOfferName);
	}

	public interface IUpdateDiscOfferFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateDiscOfferFormDiscOfferDomain IDiscOfferDomain { get; }
		IUpdateDiscValAndCondFormDomain IUpdateDiscValAndCondFormDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	/// <summary>
	/// Окно акционных скидок (DISCOFFER) и окно изменения акции; окно изменения получает свой домен.
	/// </summary>
	internal class DiscOfferFormDomain : IDiscOfferFormDomain, IUpdateDiscOfferFormDomain
	{
		private const string Table = "DISCOFFER";

		/// <summary>Акции записаны: открытые списки акций перечитываются.</summary>
		private static event Action DiscOffersSaved;

		/// <summary>Извещает открытые списки; ошибка одного окна не мешает остальным и записи.</summary>
		private static void Notify(Action handlers)
		{
			if (handlers == null)
				return;
			foreach (Action handler in handlers.GetInvocationList())
			{
				try { handler(); }
				catch (Exception ex) { QuaneRen.Globals.Log.Write(ex); }
			}
		}

		private DiscOfferStaging staging;
		private DiscOfferListDomain list;
		private DiscOfferEditPart edit;

		private DiscOfferStaging Staging
		{
			get
			{
				if (staging == null)
					staging = new DiscOfferStaging();
				return staging;
			}
		}

		private DiscOfferListDomain List
		{
			get
			{
				if (list == null)
					list = new DiscOfferListDomain(Staging);
				return list;
			}
		}

		private DiscOfferEditPart Edit
		{
			get
			{
				if (edit == null)
					edit = new DiscOfferEditPart(Staging);
				return edit;
			}
		}

		public event InfoEventHandler NeedToUpdateDBOperationInformation
		{
			// Adding a handler creates the staging if needed, and that staging reports progress
			// for both parts.
			add { Staging.NeedToUpdateDBOperationInformation += value; }
			remove { Staging.NeedToUpdateDBOperationInformation -= value; }
		}

		public IDiscOfferFormDiscOfferDomain IDiscOfferDomain { get { return List; } }

		/// <summary>
		/// An explicit implementation: the edit window gets the edit part, while the public
		/// IDiscOfferDomain gives the list.
		/// </summary>
		IUpdateDiscOfferFormDiscOfferDomain IUpdateDiscOfferFormDomain.IDiscOfferDomain { get { return Edit; } }

		/// <summary>
		/// Each read creates a new domain with its own staging and parts. A caller must keep the
		/// returned instance and call Save and Clear on it, because changes staged in one instance
		/// are not written by another.
		/// </summary>
		public IUpdateDiscOfferFormDomain IUpdateDiscOfferFormDomain { get { return new DiscOfferFormDomain(); } }

		/// <summary>Значения и условия акции вводятся тем же окном, что и у скидки.</summary>
		public IUpdateDiscValAndCondFormDomain IUpdateDiscValAndCondFormDomain { get { return new DiscFormDomain(); } }

		/// <summary>Записывает изменения одной транзакцией; открытые списки акций перечитываются.</summary>
		public void Save()
		{
			// A failed write throws before any list is notified.
			Staging.Save();
			Notify(DiscOffersSaved);
		}

		/// <summary>Окно закрыто: несохранённое отброшено, список больше не извещается.</summary>
		public void Clear()
		{
			// Only parts that were already created are touched.
			if (list != null)
				list.Close();
			if (staging != null)
				staging.Clear();
		}

		private class DiscOfferStaging : StagingDomain
		{
		}

		/// <summary>Список акций: действующие или удалённые, закончившиеся — по флажку, не более portion.</summary>
		private class DiscOfferListDomain : PartDomain, IDiscOfferFormDiscOfferDomain, IDiscOfferFormShowDiscOfferDomain,
			IDiscOfferFormDeleteDiscOfferDomain, IDiscOfferFormRestoreDiscOfferDomain
		{
			private readonly StagingDomain owner;
			private DataView source;
			/// <summary>
			/// The settings of the last load; UpdateSource reuses them, so before any load it reads
			/// live, current offers with no cap.
			/// </summary>
			private bool deletedAreLoaded;
			private bool overdueAreLoaded;
			private int loadedPortion;

			public DiscOfferListDomain(StagingDomain owner)
			{
				this.owner = owner;
				// An empty table with the window's columns gives the grid a schema before the
				// first load.
				DataTable table = new DataTable(Table);
				table.Columns.Add("DISCOFFERID", typeof(int));
				table.Columns.Add("DISCOFFERNAME", typeof(string));
				table.Columns.Add("DISCOFFERDATE", typeof(string));
				table.Columns.Add("DISCOFFERTIME", typeof(string));
				source = new DataView(table);
				// The static event keeps this list reachable and notified until Close.
				DiscOffersSaved += OnDiscOffersSaved;
			}

			/// <summary>Окно перечитывает список через UpdateSource.</summary>
			private void OnDiscOffersSaved()
			{
				RaiseInterfaceNeedToUpdateSource();
			}

			public void Close()
			{
				DiscOffersSaved -= OnDiscOffersSaved;
			}

			public IDiscOfferFormShowDiscOfferDomain IShow { get { return this; } }
			public IDiscOfferFormDeleteDiscOfferDomain IDelete { get { return this; } }
			public IDiscOfferFormRestoreDiscOfferDomain IRestore { get { return this; } }

			public IPermissions IPermissions
			{
				// Built anew on each read from the current user's rights for the offer window.
				get { return new Permissions(CurrentSAUser.Instance.GetPermissions(PermissionObject.DiscOfferForm)); }
			}

			public DataView Source { get { return source; } }
			public string DiscOfferIdColumnName { get { return "DISCOFFERID"; } }
			public string DiscOfferNameColumnName { get { return "DISCOFFERNAME"; } }
			public string DiscOfferDateColumnName { get { return "DISCOFFERDATE"; } }
			public string DiscOfferTimeColumnName { get { return "DISCOFFERTIME"; } }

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
				// Sorted by name and then id, which decides which rows survive the portion cap.
				DataTable table = SADataBase.Select(
					"SELECT DISCOFFERID, DISCOFFERNAME, DISCOFFERDATE, DISCOFFERTIME FROM DISCOFFER WHERE DELFLAG = :DELFLAG ORDER BY DISCOFFERNAME, DISCOFFERID",
					SADataBase.P(Table, "DELFLAG", deleted ? 1 : 0));
				table.TableName = Table;
				DateTime today = DateTime.Today;
				// Reverse order keeps the indices of unvisited rows stable during removal; today
				// is fixed once for the whole pass.
				for (int i = table.Rows.Count - 1; i >= 0; i--)
				{
					if (!overdue && DiscDataConverter.IsOverdue(SADataBase.ToStr(table.Rows[i]["DISCOFFERDATE"]), today))
						table.Rows.RemoveAt(i);
				}
				// Не более portion записей (0 — без предела).
				for (int i = table.Rows.Count - 1; portion > 0 && i >= portion; i--)
					table.Rows.RemoveAt(i);
				// For example, 8 rows left after filtering and portion 5 keep the first 5 rows;
				// AcceptChanges marks them unchanged.
				table.AcceptChanges();
				// Source is swapped between the two events, so the first event's handlers still
				// see the old view.
				RaiseSourceUpdatingWasStarted();
				source = new DataView(table);
				deletedAreLoaded = deleted;
				overdueAreLoaded = overdue;
				loadedPortion = portion;
				RaiseSourceUpdatingWasFinished();
			}

			/// <summary>
			/// The argument is matched against DISCOFFERID.
			/// </summary>
			public int GetNumberOfNotDeletedSareaOfferRecords(int discId)
			{
				return SADataBase.ToInt(SADataBase.Scalar(
					"SELECT COUNT(*) FROM SAREAOFFER WHERE DISCOFFERID = :DISCOFFERID AND DELFLAG = 0",
					SADataBase.P("SAREAOFFER", "DISCOFFERID", discId)));
			}

			public void Delete(int discId)
			{
				// Needs the Delete right; the flag change is only staged here.
				CurrentSAUser.Instance.Demand(PermissionObject.DiscOfferForm, Permission.Delete);
				SetDelflag(discId, 1);
			}

			public void Restore(int discId)
			{
				// Restoring needs the same Delete right as deleting.
				CurrentSAUser.Instance.Demand(PermissionObject.DiscOfferForm, Permission.Delete);
				owner.Stage(Table, delegate
				{
					// Staged ahead of the flag change, so the name is read when the staging runs.
					// Find lists live rows first, so a live offer with this name and another id
					// stops the restore, while deleted namesakes do not.
					object name = SADataBase.Scalar("SELECT DISCOFFERNAME FROM DISCOFFER WHERE DISCOFFERID = :DISCOFFERID", SADataBase.P(Table, "DISCOFFERID", discId));
					DiscOfferInfo other = DiscOfferEditPart.Find(SADataBase.ToStr(name));
					if (other.RecordWasFound && other.DiscOfferId != discId && !other.Delflag)
						throw new ServerPolicyException("Акция с таким именем уже есть.");
				});
				SetDelflag(discId, 0);
			}

			private void SetDelflag(int discId, int delflag)
			{
				owner.Stage(Table, delegate
				{
					// Deleting and restoring only flip DELFLAG; the row and its key stay.
					SADataBase.Execute("UPDATE DISCOFFER SET DELFLAG = :DELFLAG WHERE DISCOFFERID = :DISCOFFERID",
						SADataBase.P(Table, "DELFLAG", delflag), SADataBase.P(Table, "DISCOFFERID", discId));
				});
			}
		}

		/// <summary>Одна акция окна изменения: чтение, добавление, изменение (записывает Save домена).</summary>
		private class DiscOfferEditPart : PartDomain, IUpdateDiscOfferFormDiscOfferDomain, IUpdateDiscOfferFormShowDiscOfferDomain,
			IUpdateDiscOfferFormAddDiscOfferDomain, IUpdateDiscOfferFormModifyDiscOfferDomain
		{
			/// <summary>
			/// The shared column list; each caller appends its own WHERE clause.
			/// </summary>
			private const string Select = "SELECT DISCOFFERID, DISCOFFERNAME, DISCOFFERVAL, DISCOFFERCOND, DISCOFFERTIME, DISCOFFERDATE, DISCOFFERMANUALINP, DELFLAG FROM DISCOFFER ";
			private readonly StagingDomain owner;
			/// <summary>
			/// Holds a default value with RecordWasFound false until the first load.
			/// </summary>
			private DiscOfferInfo source;

			public DiscOfferEditPart(StagingDomain owner)
			{
				this.owner = owner;
			}

			public IUpdateDiscOfferFormShowDiscOfferDomain IShow { get { return this; } }
			public IUpdateDiscOfferFormAddDiscOfferDomain IAdd { get { return this; } }
			public IUpdateDiscOfferFormModifyDiscOfferDomain IModify { get { return this; } }
			public DiscOfferInfo Source { get { return source; } }

			public void LoadRecordIntoDataSet(int discId)
			{
				Inform("Загрузка данных...");
				DataTable table = SADataBase.Select(Select + "WHERE DISCOFFERID = :DISCOFFERID", SADataBase.P(Table, "DISCOFFERID", discId));
				// An unknown id leaves a default value with RecordWasFound false.
				source = table.Rows.Count == 0 ? new DiscOfferInfo() : Read(table.Rows[0]);
				RaiseSourceUpdatingWasFinished();
			}

			public DiscOfferInfo GetDiscOfferInfo(string discName)
			{
				return Find(discName);
			}

			internal static DiscOfferInfo Find(string discName)
			{
				// Ordering by DELFLAG and then DISCOFFERID returns the live match with the lowest
				// id before any deleted one.
				DataTable table = SADataBase.Select(
					Select + "WHERE UPPER(TRIM(DISCOFFERNAME)) = UPPER(TRIM(:DISCOFFERNAME)) ORDER BY DELFLAG, DISCOFFERID",
					SADataBase.P(Table, "DISCOFFERNAME", discName ?? ""));
				return table.Rows.Count == 0 ? new DiscOfferInfo() : Read(table.Rows[0]);
			}

			/// <summary>Новая акция: ключ из PKHOLDER; имя уникально, в том числе среди удалённых.</summary>
			public void Add(DiscOfferInfo discInfo)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.DiscOfferForm, Permission.Create);
				// Ключ резервируется вне транзакции Save.
				int discId = SADataBase.NewId(Table, "DISCOFFERID");
				// The delegate captures the key reserved above, so the insert uses it.
				owner.Stage(Table, delegate
				{
					// -1 matches no key, so any offer with this name, even a deleted one, blocks
					// the insert.
					CheckName(discInfo, -1);
					List<QueryParam> values = Values(discInfo);
					values.Add(SADataBase.P(Table, "DISCOFFERID", discId));
					SADataBase.Execute(
						"INSERT INTO DISCOFFER (DISCOFFERID, DISCOFFERNAME, DISCOFFERVAL, DISCOFFERCOND, DISCOFFERTIME, DISCOFFERDATE, DISCOFFERMANUALINP, DELFLAG) " +
						"VALUES (:DISCOFFERID, :DISCOFFERNAME, :DISCOFFERVAL, :DISCOFFERCOND, :DISCOFFERTIME, :DISCOFFERDATE, :DISCOFFERMANUALINP, 0)", values.ToArray());
				});
			}

			public void Modify(DiscOfferInfo discInfo)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.DiscOfferForm, Permission.Modify);
				owner.Stage(Table, delegate
				{
					// Passing its own id lets the offer keep its name; a name held by a different
					// offer, deleted or live, throws unless this live offer is found first.
					CheckName(discInfo, discInfo.DiscOfferId);
					List<QueryParam> values = Values(discInfo);
					values.Add(SADataBase.P(Table, "DISCOFFERID", discInfo.DiscOfferId));
					SADataBase.Execute(
						"UPDATE DISCOFFER SET DISCOFFERNAME = :DISCOFFERNAME, DISCOFFERVAL = :DISCOFFERVAL, DISCOFFERCOND = :DISCOFFERCOND, DISCOFFERTIME = :DISCOFFERTIME, " +
						"DISCOFFERDATE = :DISCOFFERDATE, DISCOFFERMANUALINP = :DISCOFFERMANUALINP WHERE DISCOFFERID = :DISCOFFERID", values.ToArray());
				});
			}

			private static void CheckName(DiscOfferInfo discInfo, int discId)
			{
				DiscOfferInfo other = Find(discInfo.DiscOfferName);
				if (other.RecordWasFound && other.DiscOfferId != discId)
					throw new ServerPolicyException("Акция с таким именем уже есть.");
			}

			private static List<QueryParam> Values(DiscOfferInfo discInfo)
			{
				List<QueryParam> values = new List<QueryParam>();
				// The name is trimmed, matching how Find compares names. Null text fields are
				// written as empty strings, and the flag as 0 or 1.
				values.Add(SADataBase.P(Table, "DISCOFFERNAME", (discInfo.DiscOfferName ?? "").Trim()));
				values.Add(SADataBase.P(Table, "DISCOFFERVAL", discInfo.DiscOfferVal ?? ""));
				values.Add(SADataBase.P(Table, "DISCOFFERCOND", discInfo.DiscOfferCond ?? ""));
				values.Add(SADataBase.P(Table, "DISCOFFERTIME", discInfo.DiscOfferTime ?? ""));
				values.Add(SADataBase.P(Table, "DISCOFFERDATE", discInfo.DiscOfferDate ?? ""));
				values.Add(SADataBase.P(Table, "DISCOFFERMANUALINP", discInfo.DiscOfferManualInp ? 1 : 0));
				return values;
			}

			private static DiscOfferInfo Read(DataRow row)
			{
				DiscOfferInfo info = new DiscOfferInfo();
				info.RecordWasFound = true;
				info.DiscOfferId = SADataBase.ToInt(row["DISCOFFERID"]);
				info.DiscOfferName = SADataBase.ToStr(row["DISCOFFERNAME"]) ?? "";
				info.DiscOfferVal = SADataBase.ToStr(row["DISCOFFERVAL"]) ?? "";
				// Condition, time and date keep null here, unlike name and value, so the Is...Null
				// properties still work.
				info.DiscOfferCond = SADataBase.ToStr(row["DISCOFFERCOND"]);
				info.DiscOfferTime = SADataBase.ToStr(row["DISCOFFERTIME"]);
				info.DiscOfferDate = SADataBase.ToStr(row["DISCOFFERDATE"]);
				info.DiscOfferManualInp = SADataBase.ToInt(row["DISCOFFERMANUALINP"]) != 0;
				info.Delflag = SADataBase.ToInt(row["DELFLAG"]) != 0;
				return info;
			}
		}
	}
}
