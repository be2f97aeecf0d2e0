/*
 * Backs a form for modifier groups: it lists them, shows a tree of live product groups, lists the
 * products in a chosen group and lists the products that carry a chosen modifier group in
 * ART.MODGRPID. ModGrpFormDomain owns four parts. Each part reads its rows into a fresh DataTable
 * and swaps it into Source between its started and finished events. Deleting a group and assigning
 * or removing products are not run on the spot but handed as delegates to owner.Stage.
 * UpdateModGrpFormDomain handles adding, renaming and restoring a single group through AddChange,
 * and checks that the name is unique when each change is applied.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>Группа модификаторов (MODGRP): запись окна изменения.</summary>
	[Serializable]
	public class ModGrpInfo
	{
		/// <summary>
		/// False on a default instance, so an object returned with this unset means no matching row
		/// was found and the other fields are empty.
		/// </summary>
		public bool RecordWasFound;
		public bool Delflag;
		public int ModGrpId;
		public string ModGrpName;
	}

	#region Interfaces of the modifier group window

	/// <summary>
	/// Read side of the modifier group list; the column name properties let the form bind to the
	/// Source columns.
	/// </summary>
	public interface IModGrpFormShowModGrpDomain
	{
		DataTable Source { get; }
		string ModGrpModGrpIdColumnName { get; }
		string ModGrpModGrpNameColumnName { get; }
		string ModGrpDelflagColumnName { get; }
		void LoadData();
		bool UpdateSource();
	}

	/// <summary>
	/// Soft delete of a modifier group.
	/// </summary>
	public interface IModGrpFormUpdateModGrpDomain
	{
		void Delete(int modGrpId);
	}

	/// <summary>
	/// Entry point for the modifier group list, with its events, read and write sides and the
	/// current user's permissions on this form.
	/// </summary>
	public interface IModGrpFormModGrpDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IModGrpFormShowModGrpDomain IShowDomain { get; }
		IModGrpFormUpdateModGrpDomain IUpdateDomain { get; }
		IPermissions IPermissions { get; }
	}

	/// <summary>
	/// Read side of the product group tree; ParentGrpIdColumnName gives the column the tree nests
	/// by.
	/// </summary>
	public interface IModGrpFormShowGrpDomain
	{
		DataTable Source { get; }
		string GrpIdColumnName { get; }
		string GrpNameColumnName { get; }
		string ParentGrpIdColumnName { get; }
		string GrpDelflagColumnName { get; }
		void LoadData();
		bool UpdateSource();
	}

	public interface IModGrpFormGrpDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IModGrpFormShowGrpDomain IShowDomain { get; }
	}

	/// <summary>
	/// Read side of the product list for one product group.
	/// </summary>
	public interface IModGrpFormShowArtDomain
	{
		DataTable Source { get; }
		string ArtIdColumnName { get; }
		string ArtCodeColumnName { get; }
		string ArtNameColumnName { get; }
		void LoadData(int grpId);
		/// <summary>Товары группы без тех, что уже в группе модификаторов modGrpId.</summary>
		void LoadDataAndSightDataFromModGrp(int grpId, int? modGrpId);
		bool UpdateSource();
	}

	public interface IModGrpFormArtDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IModGrpFormShowArtDomain IShowDomain { get; }
	}

	/// <summary>
	/// Read side of the products that carry one modifier group.
	/// </summary>
	public interface IModGrpFormShowArtModGrpDomain
	{
		DataTable Source { get; }
		string ArtIdColumnName { get; }
		string ArtCodeColumnName { get; }
		string ArtNameColumnName { get; }
		void LoadData(int modGrpId);
		bool UpdateSource();
	}

	/// <summary>
	/// Write side that sets or clears ART.MODGRPID for a batch of products.
	/// </summary>
	public interface IModGrpFormUpdateArtModGrpDomain
	{
		/// <summary>Товарам — эта группа модификаторов (ART.MODGRPID); needSave — есть что записать.</summary>
		void Add(int modGrpId, int[] artIds, out bool needSave);
		/// <summary>Товары этой группы модификаторов остаются без неё; needSave — есть что записать.</summary>
		void Delete(int modGrpId, int[] artIds, out bool needSave);
	}

	public interface IModGrpFormArtModGrpDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IModGrpFormShowArtModGrpDomain IShowDomain { get; }
		IModGrpFormUpdateArtModGrpDomain IUpdateDomain { get; }
	}

	/// <summary>
	/// Root of the form, exposing its four parts and a factory for the edit window domain.
	/// </summary>
	public interface IModGrpFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IModGrpFormModGrpDomain IModGrpDomain { get; }
		IModGrpFormGrpDomain IGrpDomain { get; }
		IModGrpFormArtDomain IArtDomain { get; }
		IModGrpFormArtModGrpDomain IArtModGrpDomain { get; }
		IUpdateModGrpFormDomain IUpdateModGrpFormDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	#region Interfaces of the modifier group edit window

	/// <summary>
	/// Loads one modifier group into Source and queues its add, rename and restore changes.
	/// </summary>
	public interface IUpdateModGrpFormModGrpDomain
	{
		ModGrpInfo Source { get; }
		/// <summary>
		/// When no row matches, it returns a fresh ModGrpInfo whose RecordWasFound is false.
		/// </summary>
		void LoadRecordIntoDataSet(int modGrpId);
		/// <summary>Группа модификаторов с этим именем (без учёта регистра), удалённая тоже.</summary>
		ModGrpInfo GetModGrpInfo(string modGrpName);
		void Add(string modGrpName);
		void Modify(int modGrpId, string modGrpName);
		void Restore(int modGrpId, string modGrpName);
	}

	/// <summary>
	/// Edit window root; callers go through IModGrpDomain and then Save or Clear on the same
	/// instance.
	/// </summary>
	public interface IUpdateModGrpFormDomain
	{
		IUpdateModGrpFormModGrpDomain IModGrpDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	/// <summary>
	/// Окно групп модификаторов: список групп (MODGRP, и удалённые — их прячет дерево), дерево
	/// групп товаров, товары группы и товары группы модификаторов (ART.MODGRPID).
	/// </summary>
	internal class ModGrpFormDomain : StagingDomain, IModGrpFormDomain
	{
		/// <summary>
		/// Every part keeps its own Source; the parent only wires them together and relays the
		/// refresh event.
		/// </summary>
		private readonly ModGrpPart modGrps;
		private readonly GrpPart grps;
		private readonly ArtPart arts;
		private readonly ArtModGrpPart artModGrps;

		/// <summary>
		/// The names passed to the base include "MODGRP" and "ART", which are the keys the parts
		/// later give to Stage.
		/// </summary>
		public ModGrpFormDomain()
			: base("MODGRP", "GRP", "ART")
		{
			modGrps = new ModGrpPart(this);
			grps = new GrpPart();
			arts = new ArtPart();
			artModGrps = new ArtModGrpPart(this);
			// A single refresh request fans out to all four parts in this order, so each one
			// raises its own InterfaceNeedToUpdateSource.
			InterfaceNeedToUpdateSource += delegate
			{
				modGrps.RaiseInterfaceNeedToUpdateSource();
				grps.RaiseInterfaceNeedToUpdateSource();
				arts.RaiseInterfaceNeedToUpdateSource();
				artModGrps.RaiseInterfaceNeedToUpdateSource();
			};
		}

		public IModGrpFormModGrpDomain IModGrpDomain { get { return modGrps; } }
		public IModGrpFormGrpDomain IGrpDomain { get { return grps; } }
		public IModGrpFormArtDomain IArtDomain { get { return arts; } }
		public IModGrpFormArtModGrpDomain IArtModGrpDomain { get { return artModGrps; } }

		public IUpdateModGrpFormDomain IUpdateModGrpFormDomain
		{
			// Each read of this property builds a new instance, so a caller must keep the returned
			// reference: changes queued on one instance are not seen by Save on another.
			get { return new UpdateModGrpFormDomain(); }
		}

		/// <summary>
		/// One object implements the composite, read and write interfaces, which is why IShowDomain
		/// and IUpdateDomain return this.
		/// </summary>
		private class ModGrpPart : PartDomain, IModGrpFormModGrpDomain, IModGrpFormShowModGrpDomain, IModGrpFormUpdateModGrpDomain
		{
			private readonly ModGrpFormDomain owner;
			private DataTable source = new DataTable("MODGRP");

			public ModGrpPart(ModGrpFormDomain owner)
			{
				this.owner = owner;
			}

			public IModGrpFormShowModGrpDomain IShowDomain { get { return this; } }
			public IModGrpFormUpdateModGrpDomain IUpdateDomain { get { return this; } }

			public IPermissions IPermissions
			{
				// The permission set is fetched again on every read and is not cached.
				get { return new Permissions(CurrentSAUser.Instance.GetPermissions(PermissionObject.ModGrpForm)); }
			}

			public DataTable Source { get { return source; } }
			public string ModGrpModGrpIdColumnName { get { return "MODGRPID"; } }
			public string ModGrpModGrpNameColumnName { get { return "MODGRPNAME"; } }
			public string ModGrpDelflagColumnName { get { return "DELFLAG"; } }

			public void LoadData()
			{
				Inform("Загрузка данных...");
				// Deleted groups are loaded too, with DELFLAG, so the form can hide them or offer
				// to restore them.
				DataTable table = ExtGrpFormDomain.Typed(SADataBase.Select(
					"SELECT MODGRPID, MODGRPNAME, DELFLAG FROM MODGRP ORDER BY MODGRPNAME, MODGRPID"), "MODGRP", "MODGRPID", "DELFLAG");
				// The query runs before the started event is raised; a failing Select therefore
				// leaves the old table in place and raises no events.
				RaiseSourceUpdatingWasStarted();
				source = table;
				RaiseSourceUpdatingWasFinished();
			}

			/// <summary>
			/// It always reloads and reports true, because the group list needs no earlier
			/// selection.
			/// </summary>
			public bool UpdateSource()
			{
				LoadData();
				return true;
			}

			/// <summary>Группа, которую носят действующие товары, не удаляется.</summary>
			public void Delete(int modGrpId)
			{
				// The permission is demanded when the call is made, before anything is staged.
				CurrentSAUser.Instance.Demand(PermissionObject.ModGrpForm, Permission.Delete);
				owner.Stage("MODGRP", delegate
				{
					// The count runs inside the staged delegate, so it reflects the products at
					// the moment Stage runs it. Products with DELFLAG other than 0 do not block
					// the delete, and a group with zero live products is only flagged, never
					// removed.
					int arts = SADataBase.ToInt(SADataBase.Scalar(
						"SELECT COUNT(*) FROM ART WHERE MODGRPID = :MODGRPID AND DELFLAG = 0", SADataBase.P("ART", "MODGRPID", modGrpId)));
					if (arts > 0)
						throw new ServerPolicyException("У группы модификаторов есть товары: сначала уберите их из группы.");
					// This is a soft delete: the row stays and only DELFLAG becomes 1.
					SADataBase.Execute("UPDATE MODGRP SET DELFLAG = 1 WHERE MODGRPID = :MODGRPID", SADataBase.P("MODGRP", "MODGRPID", modGrpId));
				});
			}
		}

		/// <summary>
		/// Product groups are read-only here and have no update side.
		/// </summary>
		private class GrpPart : PartDomain, IModGrpFormGrpDomain, IModGrpFormShowGrpDomain
		{
			private DataTable source = new DataTable("GRP");

			public IModGrpFormShowGrpDomain IShowDomain { get { return this; } }
			public DataTable Source { get { return source; } }
			public string GrpIdColumnName { get { return "GRPID"; } }
			public string GrpNameColumnName { get { return "GRPNAME"; } }
			public string ParentGrpIdColumnName { get { return "PARENTGRPID"; } }
			public string GrpDelflagColumnName { get { return "DELFLAG"; } }

			public void LoadData()
			{
				Inform("Загрузка данных...");
				// Only live groups (DELFLAG = 0) are read, so a live child whose parent is deleted
				// arrives with a PARENTGRPID that is not in the table.
				DataTable table = ExtGrpFormDomain.Typed(SADataBase.Select(
					"SELECT GRPID, GRPNAME, PARENTGRPID, DELFLAG FROM GRP WHERE DELFLAG = 0 ORDER BY GRPNAME, GRPID"),
					"GRP", "GRPID", "PARENTGRPID", "DELFLAG");
				RaiseSourceUpdatingWasStarted();
				source = table;
				RaiseSourceUpdatingWasFinished();
			}

			public bool UpdateSource()
			{
				LoadData();
				return true;
			}
		}

		private class ArtPart : PartDomain, IModGrpFormArtDomain, IModGrpFormShowArtDomain
		{
			/// <summary>
			/// The empty table starts with the shape the grid expects, so binding works before the
			/// first load.
			/// </summary>
			private DataTable source = ExtGrpFormDomain.NewArtTable();
			/// <summary>
			/// These three fields remember the last load, so UpdateSource can repeat it with the
			/// same arguments.
			/// </summary>
			private int? lastGrpId;
			private int? lastModGrpId;
			private bool lastCut;

			public IModGrpFormShowArtDomain IShowDomain { get { return this; } }
			public DataTable Source { get { return source; } }
			public string ArtIdColumnName { get { return "ARTID"; } }
			public string ArtCodeColumnName { get { return "ARTCODE"; } }
			public string ArtNameColumnName { get { return "ARTNAME"; } }

			public void LoadData(int grpId)
			{
				Load(grpId, null, false);
			}

			public void LoadDataAndSightDataFromModGrp(int grpId, int? modGrpId)
			{
				Load(grpId, modGrpId, true);
			}

			/// <summary>
			/// It returns false, and loads nothing, until some product group has been loaded.
			/// </summary>
			public bool UpdateSource()
			{
				if (!lastGrpId.HasValue)
					return false;
				Load(lastGrpId.Value, lastModGrpId, lastCut);
				return true;
			}

			/// <summary>
			/// The cut variant drops the products already in modGrpId. If cut is true but modGrpId
			/// is null, the plain query runs, yet cut is still stored as true.
			/// </summary>
			private void Load(int grpId, int? modGrpId, bool cut)
			{
				Inform("Загрузка данных...");
				// IS NULL is tested on its own because in SQL NULL <> :MODGRPID is not true, and
				// without it products that have no modifier group would vanish from the list.
				DataTable table = cut && modGrpId.HasValue
					? SADataBase.Select(
						"SELECT ARTID, ARTCODE, ARTNAME FROM ART WHERE GRPID = :GRPID AND DELFLAG = 0 " +
						"AND (MODGRPID IS NULL OR MODGRPID <> :MODGRPID) ORDER BY ARTNAME, ARTID",
						SADataBase.P("ART", "GRPID", grpId), SADataBase.P("ART", "MODGRPID", modGrpId.Value))
					: SADataBase.Select(
						"SELECT ARTID, ARTCODE, ARTNAME FROM ART WHERE GRPID = :GRPID AND DELFLAG = 0 ORDER BY ARTNAME, ARTID",
						SADataBase.P("ART", "GRPID", grpId));
				// The last-load state is written together with the swap, after the query succeeds,
				// so a failed load does not move what UpdateSource repeats.
				DataTable result = ExtGrpFormDomain.Typed(table, "ART", "ARTID", "ARTCODE");
				RaiseSourceUpdatingWasStarted();
				source = result;
				lastGrpId = grpId;
				lastModGrpId = modGrpId;
				lastCut = cut;
				RaiseSourceUpdatingWasFinished();
			}
		}

		/// <summary>
		/// Lists the products of one modifier group and changes their MODGRPID.
		/// </summary>
		private class ArtModGrpPart : PartDomain, IModGrpFormArtModGrpDomain, IModGrpFormShowArtModGrpDomain, IModGrpFormUpdateArtModGrpDomain
		{
			private readonly ModGrpFormDomain owner;
			private DataTable source = ExtGrpFormDomain.NewArtTable();
			private int? lastModGrpId;

			public ArtModGrpPart(ModGrpFormDomain owner)
			{
				this.owner = owner;
			}

			public IModGrpFormShowArtModGrpDomain IShowDomain { get { return this; } }
			public IModGrpFormUpdateArtModGrpDomain IUpdateDomain { get { return this; } }
			public DataTable Source { get { return source; } }
			public string ArtIdColumnName { get { return "ARTID"; } }
			public string ArtCodeColumnName { get { return "ARTCODE"; } }
			public string ArtNameColumnName { get { return "ARTNAME"; } }

			/// <summary>
			/// Deleted products (DELFLAG other than 0) are left out even when they still carry the
			/// group.
			/// </summary>
			public void LoadData(int modGrpId)
			{
				Inform("Загрузка данных...");
				DataTable result = ExtGrpFormDomain.Typed(SADataBase.Select(
					"SELECT ARTID, ARTCODE, ARTNAME FROM ART WHERE MODGRPID = :MODGRPID AND DELFLAG = 0 ORDER BY ARTNAME, ARTID",
					SADataBase.P("ART", "MODGRPID", modGrpId)), "ART", "ARTID", "ARTCODE");
				RaiseSourceUpdatingWasStarted();
				source = result;
				lastModGrpId = modGrpId;
				RaiseSourceUpdatingWasFinished();
			}

			/// <summary>
			/// It returns false until LoadData has been called at least once.
			/// </summary>
			public bool UpdateSource()
			{
				if (!lastModGrpId.HasValue)
					return false;
				LoadData(lastModGrpId.Value);
				return true;
			}

			/// <summary>
			/// A product whose MODGRPID is NULL gives null here. In Add, null != modGrpId is true,
			/// so that product counts as a change.
			/// </summary>
			private static int? ModGrpOf(int artId)
			{
				return SADataBase.ToNullableInt(SADataBase.Scalar("SELECT MODGRPID FROM ART WHERE ARTID = :ARTID", SADataBase.P("ART", "ARTID", artId)));
			}

			/// <summary>
			/// The current MODGRPID of each product is read at call time, one query per product,
			/// before anything is staged.
			/// </summary>
			public void Add(int modGrpId, int[] artIds, out bool needSave)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.ModGrpForm, Permission.Modify);
				List<int> changed = new List<int>();
				// A null array counts as empty. Duplicates are skipped: for example {5, 5, 7},
				// with 7 already in group 3 and modGrpId 3, gives changed = {5} and needSave =
				// true.
				foreach (int artId in artIds ?? new int[0])
					if (!changed.Contains(artId) && ModGrpOf(artId) != modGrpId)
						changed.Add(artId);
				// When needSave is false nothing is staged, so the caller can skip Save.
				needSave = changed.Count > 0;
				if (!needSave)
					return;
				// The list of ids is captured by the delegate, so Stage writes exactly the
				// products filtered above.
				owner.Stage("ART", delegate
				{
					foreach (int artId in changed)
						SADataBase.Execute("UPDATE ART SET MODGRPID = :MODGRPID WHERE ARTID = :ARTID",
							SADataBase.P("ART", "MODGRPID", modGrpId), SADataBase.P("ART", "ARTID", artId));
				});
			}

			/// <summary>
			/// The filter keeps only products that currently carry modGrpId; products in other
			/// groups, or in none, are ignored.
			/// </summary>
			public void Delete(int modGrpId, int[] artIds, out bool needSave)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.ModGrpForm, Permission.Modify);
				List<int> changed = new List<int>();
				foreach (int artId in artIds ?? new int[0])
					if (!changed.Contains(artId) && ModGrpOf(artId) == modGrpId)
						changed.Add(artId);
				needSave = changed.Count > 0;
				if (!needSave)
					return;
				owner.Stage("ART", delegate
				{
					// MODGRPID is checked again in the WHERE clause, so a product that moved to
					// another group before the staged change runs is left untouched.
					foreach (int artId in changed)
						SADataBase.Execute("UPDATE ART SET MODGRPID = NULL WHERE ARTID = :ARTID AND MODGRPID = :MODGRPID",
							SADataBase.P("ART", "ARTID", artId), SADataBase.P("ART", "MODGRPID", modGrpId));
				});
			}
		}
	}

	/// <summary>Окно изменения группы модификаторов: имя уникально среди групп.</summary>
	internal class UpdateModGrpFormDomain : BaseDomain, IUpdateModGrpFormDomain, IUpdateModGrpFormModGrpDomain
	{
		private const string Table = "MODGRP";
		/// <summary>
		/// It starts as an empty record (RecordWasFound false) until LoadRecordIntoDataSet replaces
		/// it.
		/// </summary>
		private ModGrpInfo source = new ModGrpInfo();

		public UpdateModGrpFormDomain()
			: base()
		{
		}

		public IUpdateModGrpFormModGrpDomain IModGrpDomain { get { return this; } }
		public ModGrpInfo Source { get { return source; } }

		public void LoadRecordIntoDataSet(int modGrpId)
		{
			// DELFLAG is not filtered, so a deleted group still loads, which the restore path
			// needs.
			DataTable table = SADataBase.Select("SELECT * FROM MODGRP WHERE MODGRPID = :MODGRPID", SADataBase.P(Table, "MODGRPID", modGrpId));
			if (table.Rows.Count == 0)
				throw new ServerPolicyException("Группа модификаторов не найдена: она удалена другим пользователем.");
			source = Read(table.Rows[0]);
		}

		public ModGrpInfo GetModGrpInfo(string modGrpName)
		{
			// The match ignores case and also counts deleted groups. ORDER BY DELFLAG puts a live
			// row ahead of a deleted one, and the lowest MODGRPID wins among equals. A null name
			// is sent as an empty string.
			DataTable table = SADataBase.Select(
				"SELECT * FROM MODGRP WHERE UPPER(MODGRPNAME) = UPPER(:MODGRPNAME) ORDER BY DELFLAG, MODGRPID",
				SADataBase.P(Table, "MODGRPNAME", modGrpName ?? ""));
			return table.Rows.Count == 0 ? new ModGrpInfo() : Read(table.Rows[0]);
		}

		public void Add(string modGrpName)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.ModGrpForm, Permission.Create);
			// The id is taken at call time, outside the delegate, so the delegate inserts exactly
			// this id.
			int modGrpId = SADataBase.NewId(Table, "MODGRPID");
			AddChange(Table, delegate
			{
				// The uniqueness check runs inside the change, so it sees the data at the time the
				// change is applied, not at the time it was queued.
				CheckName(modGrpId, modGrpName);
				SADataBase.Execute("INSERT INTO MODGRP (MODGRPID, MODGRPNAME, DELFLAG) VALUES (:MODGRPID, :MODGRPNAME, 0)",
					SADataBase.P(Table, "MODGRPID", modGrpId), SADataBase.P(Table, "MODGRPNAME", modGrpName));
			});
		}

		public void Modify(int modGrpId, string modGrpName)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.ModGrpForm, Permission.Modify);
			AddChange(Table, delegate
			{
				CheckName(modGrpId, modGrpName);
				SADataBase.Execute("UPDATE MODGRP SET MODGRPNAME = :MODGRPNAME WHERE MODGRPID = :MODGRPID",
					SADataBase.P(Table, "MODGRPID", modGrpId), SADataBase.P(Table, "MODGRPNAME", modGrpName));
			});
		}

		/// <summary>
		/// Restoring is gated by the Delete permission, the same one the list form demands for
		/// deleting.
		/// </summary>
		public void Restore(int modGrpId, string modGrpName)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.ModGrpForm, Permission.Delete);
			AddChange(Table, delegate
			{
				CheckName(modGrpId, modGrpName);
				SADataBase.Execute("UPDATE MODGRP SET MODGRPNAME = :MODGRPNAME, DELFLAG = 0 WHERE MODGRPID = :MODGRPID",
					SADataBase.P(Table, "MODGRPID", modGrpId), SADataBase.P(Table, "MODGRPNAME", modGrpName));
			});
		}

		private void CheckName(int modGrpId, string modGrpName)
		{
			ModGrpInfo other = GetModGrpInfo(modGrpName);
			// A match on the group's own id is allowed, so saving an unchanged name or changing
			// only its case passes. For example, if id 4 renames itself to "Sauce" while a deleted
			// id 9 is named "SAUCE", the first match is 9 and the rename throws.
			if (other.RecordWasFound && other.ModGrpId != modGrpId)
				throw new ServerPolicyException("Группа модификаторов с таким именем уже есть.");
		}

		private static ModGrpInfo Read(DataRow row)
		{
			ModGrpInfo info = new ModGrpInfo();
			info.RecordWasFound = true;
			info.ModGrpId = SADataBase.ToInt(row["MODGRPID"]);
			// The name is never null; any DELFLAG other than 0 reads as deleted.
			info.ModGrpName = SADataBase.ToStr(row["MODGRPNAME"]) ?? "";
			info.Delflag = SADataBase.ToInt(row["DELFLAG"]) != 0;
			return info;
		}
	}
}
