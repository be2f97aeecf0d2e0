/*
 * Backs the alternative-group window and its edit window. ExtGrpFormDomain owns four parts, each
 * loading one grid: alternative groups, product groups, products of a group, and products of an
 * alternative group. Each part converts its query result with Typed and swaps it in between
 * SourceUpdatingWasStarted and SourceUpdatingWasFinished. Each part remembers its last arguments
 * so UpdateSource can repeat the load. Writes are registered through the owner's Stage as
 * delegates that check their rules when they run, and an InterfaceNeedToUpdateSource raised on the
 * owner is passed on to all four parts. UpdateExtGrpFormDomain handles one group record and
 * registers its add, modify and restore through AddChange.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;
using QuaneRen.MP2003.SAManager.Domain.Helpers;

namespace QuaneRen.MP2003.SAManager.Domain.Helpers
{
	/// <summary>Альтернативная группа товаров точки продаж (EXTGRP): запись окна изменения.</summary>
	[Serializable]
	public class ExtGrpInfo
	{
		public int ExtGrpId;
		public string ExtGrpName;
		public byte[] ExtGrpPicture;
		/// <summary>
		/// Null for a top-level group; Read maps a database null here.
		/// </summary>
		public int? ParentExtGrpId;
		public int SareaId;
		/// <summary>
		/// Set by Read from any non-zero DELFLAG; none of the write methods read it.
		/// </summary>
		public bool Delflag;
	}
}

namespace QuaneRen.MP2003.SAManager.Domain
{
	#region Interfaces of the alternative group window

	public interface IExtGrpFormShowExtGrpDomain
	{
		DataTable Source { get; }
		string ExtGrpExtGrpIdColumnName { get; }
		string ExtGrpExtGrpNameColumnName { get; }
		string ExtGrpParentGrpIdColumnName { get; }
		string ExtGrpDelflagColumnName { get; }
		string ExtGrpSareaIdColumnName { get; }
		void LoadData();
		bool UpdateSource();
	}

	public interface IExtGrpFormUpdateExtGrpDomain
	{
		void SetGroupParent(int extGrpId, int parentExtGrpId);
		void Delete(int extGrpId);
	}

	public interface IExtGrpFormExtGrpDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IExtGrpFormShowExtGrpDomain IShowDomain { get; }
		IExtGrpFormUpdateExtGrpDomain IUpdateDomain { get; }
		IPermissions IPermissions { get; }
	}

	public interface IExtGrpFormShowGrpDomain
	{
		DataTable Source { get; }
		string GrpIdColumnName { get; }
		string GrpNameColumnName { get; }
		string ParentGrpIdColumnName { get; }
		string GrpDelflagColumnName { get; }
		void LoadData();
		bool UpdateSource();
	}

	public interface IExtGrpFormGrpDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IExtGrpFormShowGrpDomain IShowDomain { get; }
	}

	public interface IExtGrpFormShowArtDomain
	{
		DataTable Source { get; }
		string ArtIdColumnName { get; }
		string ArtCodeColumnName { get; }
		string ArtNameColumnName { get; }
		void LoadData(int grpId);
		/// <summary>Товары группы без тех, что уже в альтернативной группе extGrpId.</summary>
		void LoadDataAndSightData(int grpId, int? extGrpId);
		bool UpdateSource();
	}

	public interface IExtGrpFormArtDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IExtGrpFormShowArtDomain IShowDomain { get; }
	}

	public interface IExtGrpFormShowArtExtGrpDomain
	{
		DataTable Source { get; }
		string ArtIdColumnName { get; }
		string ArtCodeColumnName { get; }
		string ArtNameColumnName { get; }
		void LoadData(int extGrpId);
		bool UpdateSource();
	}

	public interface IExtGrpFormUpdateArtExtGrpDomain
	{
		/// <summary>Товары в группу; needSave — есть что записать (иначе все уже в группе).</summary>
		void Add(int extGrpId, int[] artIds, out bool needSave);
		/// <summary>Товары из группы; needSave — есть что записать.</summary>
		void Delete(int extGrpId, int[] artIds, out bool needSave);
	}

	public interface IExtGrpFormArtExtGrpDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IExtGrpFormShowArtExtGrpDomain IShowDomain { get; }
		IExtGrpFormUpdateArtExtGrpDomain IUpdateDomain { get; }
	}

	public interface IExtGrpFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IExtGrpFormExtGrpDomain IExtGrpDomain { get; }
		IExtGrpFormGrpDomain IGrpDomain { get; }
		IExtGrpFormArtDomain IArtDomain { get; }
		IExtGrpFormArtExtGrpDomain IArtExtGrpDomain { get; }
		IUpdateExtGrpFormDomain IUpdateExtGrpFormDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	#region Interfaces of the alternative group edit window

	public interface IUpdateExtGrpFormShowExtGrpDomain
	{
		ExtGrpInfo Source { get; }
		void LoadRecordIntoDataSet(int extGrpId);
	}

	public interface IUpdateExtGrpFormUpdateExtGrpDomain
	{
		void Add(ExtGrpInfo info);
		void Modify(ExtGrpInfo info);
		void Restore(ExtGrpInfo info);
	}

	public interface IUpdateExtGrpFormExtGrpDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateExtGrpFormShowExtGrpDomain IShowDomain { get; }
		IUpdateExtGrpFormUpdateExtGrpDomain IUpdateDomain { get; }
		/// <summary>Группа точки продаж с этим именем (удалённая тоже); нет — null.</summary>
		ExtGrpInfo GetExtGrpInfo(string extGrpName, int sareaId);
	}

	public interface IUpdateExtGrpFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateExtGrpFormExtGrpDomain IExtGrpDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	/// <summary>
	/// Окно альтернативных групп: дерево групп точек продаж (EXTGRP, и удалённые — их прячет
	/// дерево), дерево групп товаров (GRP), товары группы и товары альтернативной группы
	/// (ARTEXTGRP); перенос группы, удаление, товары в группу и из неё.
	/// </summary>
	internal class ExtGrpFormDomain : StagingDomain, IExtGrpFormDomain
	{
		private readonly ExtGrpPart extGrps;
		private readonly GrpPart grps;
		private readonly ArtPart arts;
		private readonly ArtExtGrpPart artExtGrps;

		public ExtGrpFormDomain()
			: base("EXTGRP", "GRP", "ART", "ARTEXTGRP")
		{
			// Only the alternative-group part and the link part get the owner, because only they
			// stage writes; the group and product parts only read.
			extGrps = new ExtGrpPart(this);
			grps = new GrpPart();
			arts = new ArtPart();
			artExtGrps = new ArtExtGrpPart(this);
			// Fans one request out to every part, so each raises its own event and all four grids
			// are told to refresh together.
			InterfaceNeedToUpdateSource += delegate
			{
				extGrps.RaiseInterfaceNeedToUpdateSource();
				grps.RaiseInterfaceNeedToUpdateSource();
				arts.RaiseInterfaceNeedToUpdateSource();
				artExtGrps.RaiseInterfaceNeedToUpdateSource();
			};
		}

		public IExtGrpFormExtGrpDomain IExtGrpDomain { get { return extGrps; } }
		public IExtGrpFormGrpDomain IGrpDomain { get { return grps; } }
		public IExtGrpFormArtDomain IArtDomain { get { return arts; } }
		public IExtGrpFormArtExtGrpDomain IArtExtGrpDomain { get { return artExtGrps; } }

		public IUpdateExtGrpFormDomain IUpdateExtGrpFormDomain
		{
			// Each read of this property builds a new domain with no record loaded. The caller
			// must keep the instance it got for loading, editing and Save.
			get { return new UpdateExtGrpFormDomain(); }
		}

		/// <summary>Строки запроса — в таблицу с int-ключами (окно приводит значения к int).</summary>
		internal static DataTable Typed(DataTable table, string name, params string[] intColumns)
		{
			// Columns keep their names and order; those listed in intColumns become int, and the
			// rest keep the type the query gave them.
			DataTable result = new DataTable(name);
			foreach (DataColumn column in table.Columns)
				result.Columns.Add(column.ColumnName, Array.IndexOf(intColumns, column.ColumnName) >= 0 ? typeof(int) : column.DataType);
			foreach (DataRow row in table.Rows)
			{
				DataRow copy = result.NewRow();
				// Database nulls stay DBNull. Other values in the listed columns go through
				// Convert.ToInt32, so a stored 12 of any numeric type becomes Int32 12, while a
				// non-numeric or out-of-range value throws.
				foreach (DataColumn column in table.Columns)
					copy[column.ColumnName] = row[column] == DBNull.Value ? DBNull.Value
						: (Array.IndexOf(intColumns, column.ColumnName) >= 0 ? (object)Convert.ToInt32(row[column]) : row[column]);
				result.Rows.Add(copy);
			}
			// Marks the copied rows Unchanged instead of Added, so the table shows no pending
			// edits.
			result.AcceptChanges();
			return result;
		}

		private class ExtGrpPart : PartDomain, IExtGrpFormExtGrpDomain, IExtGrpFormShowExtGrpDomain, IExtGrpFormUpdateExtGrpDomain
		{
			private readonly ExtGrpFormDomain owner;
			/// <summary>
			/// Replaced as a whole by each LoadData, never edited in place; before the first load
			/// it is an empty table with no columns.
			/// </summary>
			private DataTable source = new DataTable("EXTGRP");

			public ExtGrpPart(ExtGrpFormDomain owner)
			{
				this.owner = owner;
			}

			public IExtGrpFormShowExtGrpDomain IShowDomain { get { return this; } }
			public IExtGrpFormUpdateExtGrpDomain IUpdateDomain { get { return this; } }

			public IPermissions IPermissions
			{
				get { return new Permissions(CurrentSAUser.Instance.GetPermissions(PermissionObject.ExtGrpForm)); }
			}

			public DataTable Source { get { return source; } }
			public string ExtGrpExtGrpIdColumnName { get { return "EXTGRPID"; } }
			public string ExtGrpExtGrpNameColumnName { get { return "EXTGRPNAME"; } }
			public string ExtGrpParentGrpIdColumnName { get { return "PARENTEXTGRPID"; } }
			public string ExtGrpDelflagColumnName { get { return "DELFLAG"; } }
			public string ExtGrpSareaIdColumnName { get { return "SAREAID"; } }

			public void LoadData()
			{
				Inform("Загрузка данных...");
				// Deleted groups are loaded too, since there is no DELFLAG filter. The query runs
				// before any event, so if it throws the old source stays and no start event is
				// raised.
				DataTable table = Typed(SADataBase.Select(
					"SELECT EXTGRPID, EXTGRPNAME, PARENTEXTGRPID, DELFLAG, SAREAID FROM EXTGRP ORDER BY EXTGRPNAME, EXTGRPID"),
					"EXTGRP", "EXTGRPID", "PARENTEXTGRPID", "DELFLAG", "SAREAID");
				RaiseSourceUpdatingWasStarted();
				source = table;
				RaiseSourceUpdatingWasFinished();
			}

			public bool UpdateSource()
			{
				// Always reloads and reports true, even when no group exists.
				LoadData();
				return true;
			}

			/// <summary>Группа не переносится в свою подгруппу.</summary>
			public void SetGroupParent(int extGrpId, int parentExtGrpId)
			{
				// Permission is checked at call time; the cycle check and the update run inside
				// the staged delegate.
				CurrentSAUser.Instance.Demand(PermissionObject.ExtGrpForm, Permission.Modify);
				owner.Stage("EXTGRP", delegate
				{
					// Walks up from the proposed parent. Example: 3 is a child of 2 and 2 a child
					// of 1; SetGroupParent(1, 3) visits 3, then 2, then 1, which equals extGrpId,
					// so it throws. Moving a group under itself throws on the first step.
					int? parent = parentExtGrpId;
					// The walk ends at a group with no parent, or after 1000 steps, after which
					// the update goes through. The limit keeps a cycle already in the table from
					// looping forever.
					for (int depth = 0; parent.HasValue && depth < 1000; depth++)
					{
						if (parent.Value == extGrpId)
							throw new ServerPolicyException("Группу нельзя перенести в её подгруппу.");
						parent = SADataBase.ToNullableInt(SADataBase.Scalar(
							"SELECT PARENTEXTGRPID FROM EXTGRP WHERE EXTGRPID = :EXTGRPID", SADataBase.P("EXTGRP", "EXTGRPID", parent.Value)));
					}
					SADataBase.Execute("UPDATE EXTGRP SET PARENTEXTGRPID = :PARENTEXTGRPID WHERE EXTGRPID = :EXTGRPID",
						SADataBase.P("EXTGRP", "PARENTEXTGRPID", parentExtGrpId), SADataBase.P("EXTGRP", "EXTGRPID", extGrpId));
				});
			}

			/// <summary>Группа с действующими подгруппами не удаляется; её товары из неё выходят.</summary>
			public void Delete(int extGrpId)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.ExtGrpForm, Permission.Delete);
				owner.Stage("EXTGRP", delegate
				{
					// Only active subgroups block deletion; a group whose children are all deleted
					// can be deleted.
					int children = SADataBase.ToInt(SADataBase.Scalar(
						"SELECT COUNT(*) FROM EXTGRP WHERE PARENTEXTGRPID = :EXTGRPID AND DELFLAG = 0", SADataBase.P("EXTGRP", "EXTGRPID", extGrpId)));
					if (children > 0)
						throw new ServerPolicyException("У группы есть подгруппы: сначала удалите их.");
					// Deletion is soft: the group and all its product links get DELFLAG 1, and
					// Restore does not bring those links back.
					SADataBase.Execute("UPDATE EXTGRP SET DELFLAG = 1 WHERE EXTGRPID = :EXTGRPID", SADataBase.P("EXTGRP", "EXTGRPID", extGrpId));
					SADataBase.Execute("UPDATE ARTEXTGRP SET DELFLAG = 1 WHERE EXTGRPID = :EXTGRPID", SADataBase.P("ARTEXTGRP", "EXTGRPID", extGrpId));
				});
			}
		}

		private class GrpPart : PartDomain, IExtGrpFormGrpDomain, IExtGrpFormShowGrpDomain
		{
			private DataTable source = new DataTable("GRP");

			public IExtGrpFormShowGrpDomain IShowDomain { get { return this; } }
			public DataTable Source { get { return source; } }
			public string GrpIdColumnName { get { return "GRPID"; } }
			public string GrpNameColumnName { get { return "GRPNAME"; } }
			public string ParentGrpIdColumnName { get { return "PARENTGRPID"; } }
			public string GrpDelflagColumnName { get { return "DELFLAG"; } }

			public void LoadData()
			{
				Inform("Загрузка данных...");
				// Unlike the alternative groups, only active product groups are loaded.
				DataTable table = Typed(SADataBase.Select(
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

		private class ArtPart : PartDomain, IExtGrpFormArtDomain, IExtGrpFormShowArtDomain
		{
			private DataTable source = NewArtTable();
			/// <summary>
			/// Arguments of the last successful load, kept so UpdateSource can repeat it; all three
			/// are set only after the query succeeds.
			/// </summary>
			private int? lastGrpId;
			private int? lastExtGrpId;
			private bool lastCut;

			public IExtGrpFormShowArtDomain IShowDomain { get { return this; } }
			public DataTable Source { get { return source; } }
			public string ArtIdColumnName { get { return "ARTID"; } }
			public string ArtCodeColumnName { get { return "ARTCODE"; } }
			public string ArtNameColumnName { get { return "ARTNAME"; } }

			public void LoadData(int grpId)
			{
				Load(grpId, null, false);
			}

			public void LoadDataAndSightData(int grpId, int? extGrpId)
			{
				Load(grpId, extGrpId, true);
			}

			public bool UpdateSource()
			{
				// False until a product group has been loaded once, so the caller knows nothing
				// was refreshed.
				if (!lastGrpId.HasValue)
					return false;
				Load(lastGrpId.Value, lastExtGrpId, lastCut);
				return true;
			}

			private void Load(int grpId, int? extGrpId, bool cut)
			{
				Inform("Загрузка данных...");
				// The exclusion applies only when cut is set and an alternative group is given.
				// LoadDataAndSightData(g, null) returns the same rows as LoadData(g) but remembers
				// cut as true.
				DataTable table = cut && extGrpId.HasValue
					? SADataBase.Select(
						"SELECT a.ARTID, a.ARTCODE, a.ARTNAME FROM ART a WHERE a.GRPID = :GRPID AND a.DELFLAG = 0 AND NOT EXISTS " +
						"(SELECT 1 FROM ARTEXTGRP ae WHERE ae.ARTID = a.ARTID AND ae.EXTGRPID = :EXTGRPID AND ae.DELFLAG = 0) ORDER BY a.ARTNAME, a.ARTID",
						SADataBase.P("ART", "GRPID", grpId), SADataBase.P("ARTEXTGRP", "EXTGRPID", extGrpId.Value))
					: SADataBase.Select(
						"SELECT ARTID, ARTCODE, ARTNAME FROM ART WHERE GRPID = :GRPID AND DELFLAG = 0 ORDER BY ARTNAME, ARTID",
						SADataBase.P("ART", "GRPID", grpId));
				// ARTCODE is converted to int along with ARTID, so every active product code of
				// the group must be numeric or the load throws.
				DataTable result = Typed(table, "ART", "ARTID", "ARTCODE");
				RaiseSourceUpdatingWasStarted();
				source = result;
				lastGrpId = grpId;
				lastExtGrpId = extGrpId;
				lastCut = cut;
				RaiseSourceUpdatingWasFinished();
			}
		}

		/// <summary>
		/// Gives an empty table with the same columns and types that Typed produces for products,
		/// so Source is usable before the first load.
		/// </summary>
		internal static DataTable NewArtTable()
		{
			DataTable table = new DataTable("ART");
			table.Columns.Add("ARTID", typeof(int));
			table.Columns.Add("ARTCODE", typeof(int));
			table.Columns.Add("ARTNAME", typeof(string));
			return table;
		}

		private class ArtExtGrpPart : PartDomain, IExtGrpFormArtExtGrpDomain, IExtGrpFormShowArtExtGrpDomain, IExtGrpFormUpdateArtExtGrpDomain
		{
			private readonly ExtGrpFormDomain owner;
			private DataTable source = NewArtTable();
			private int? lastExtGrpId;

			public ArtExtGrpPart(ExtGrpFormDomain owner)
			{
				this.owner = owner;
			}

			public IExtGrpFormShowArtExtGrpDomain IShowDomain { get { return this; } }
			public IExtGrpFormUpdateArtExtGrpDomain IUpdateDomain { get { return this; } }
			public DataTable Source { get { return source; } }
			public string ArtIdColumnName { get { return "ARTID"; } }
			public string ArtCodeColumnName { get { return "ARTCODE"; } }
			public string ArtNameColumnName { get { return "ARTNAME"; } }

			public void LoadData(int extGrpId)
			{
				Inform("Загрузка данных...");
				// Lists only active links to active products; a soft-deleted product stays linked
				// in ARTEXTGRP but is not shown.
				DataTable result = Typed(SADataBase.Select(
					"SELECT a.ARTID, a.ARTCODE, a.ARTNAME FROM ART a JOIN ARTEXTGRP ae ON ae.ARTID = a.ARTID " +
					"WHERE ae.EXTGRPID = :EXTGRPID AND ae.DELFLAG = 0 AND a.DELFLAG = 0 ORDER BY a.ARTNAME, a.ARTID",
					SADataBase.P("ARTEXTGRP", "EXTGRPID", extGrpId)), "ART", "ARTID", "ARTCODE");
				RaiseSourceUpdatingWasStarted();
				source = result;
				lastExtGrpId = extGrpId;
				RaiseSourceUpdatingWasFinished();
			}

			public bool UpdateSource()
			{
				// False until LoadData has been called once.
				if (!lastExtGrpId.HasValue)
					return false;
				LoadData(lastExtGrpId.Value);
				return true;
			}

			private static bool InGroup(int extGrpId, int artId)
			{
				// True when an active link exists; soft-deleted links count as absent.
				return SADataBase.ToInt(SADataBase.Scalar(
					"SELECT COUNT(*) FROM ARTEXTGRP WHERE EXTGRPID = :EXTGRPID AND ARTID = :ARTID AND DELFLAG = 0",
					SADataBase.P("ARTEXTGRP", "EXTGRPID", extGrpId), SADataBase.P("ARTEXTGRP", "ARTID", artId))) > 0;
			}

			public void Add(int extGrpId, int[] artIds, out bool needSave)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.ExtGrpForm, Permission.Modify);
				List<int> added = new List<int>();
				// A null array is treated as empty, duplicates are dropped, and products already
				// in the group are skipped. Membership is checked now, not inside the staged
				// delegate. Example: artIds {5, 5, 8} with 8 already in the group gives added =
				// [5].
				foreach (int artId in artIds ?? new int[0])
					if (!added.Contains(artId) && !InGroup(extGrpId, artId))
						added.Add(artId);
				// With nothing left, needSave is false and nothing is staged.
				needSave = added.Count > 0;
				if (!needSave)
					return;
				owner.Stage("ARTEXTGRP", delegate
				{
					foreach (int artId in added)
					{
						QueryParam[] keys = { SADataBase.P("ARTEXTGRP", "EXTGRPID", extGrpId), SADataBase.P("ARTEXTGRP", "ARTID", artId) };
						// An old soft-deleted link is revived; only when the UPDATE touches no row
						// is a new link inserted, so this path never adds a second row for the
						// pair.
						if (SADataBase.Execute("UPDATE ARTEXTGRP SET DELFLAG = 0 WHERE EXTGRPID = :EXTGRPID AND ARTID = :ARTID", keys) == 0)
							SADataBase.Execute("INSERT INTO ARTEXTGRP (ARTID, EXTGRPID, DELFLAG) VALUES (:ARTID, :EXTGRPID, 0)", keys);
					}
				});
			}

			public void Delete(int extGrpId, int[] artIds, out bool needSave)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.ExtGrpForm, Permission.Modify);
				List<int> removed = new List<int>();
				// Same filtering as Add, but keeps only products that are in the group now.
				foreach (int artId in artIds ?? new int[0])
					if (!removed.Contains(artId) && InGroup(extGrpId, artId))
						removed.Add(artId);
				needSave = removed.Count > 0;
				if (!needSave)
					return;
				owner.Stage("ARTEXTGRP", delegate
				{
					// Removal is soft, matching the DELFLAG test in InGroup.
					foreach (int artId in removed)
						SADataBase.Execute("UPDATE ARTEXTGRP SET DELFLAG = 1 WHERE EXTGRPID = :EXTGRPID AND ARTID = :ARTID",
							SADataBase.P("ARTEXTGRP", "EXTGRPID", extGrpId), SADataBase.P("ARTEXTGRP", "ARTID", artId));
				});
			}
		}
	}

	/// <summary>
	/// Окно изменения альтернативной группы: запись, поиск по имени в точке продаж, добавление,
	/// изменение, восстановление.
	/// </summary>
	internal class UpdateExtGrpFormDomain : BaseDomain, IUpdateExtGrpFormDomain, IUpdateExtGrpFormExtGrpDomain,
		IUpdateExtGrpFormShowExtGrpDomain, IUpdateExtGrpFormUpdateExtGrpDomain
	{
		private const string Table = "EXTGRP";
		/// <summary>
		/// The record last read by LoadRecordIntoDataSet; null until then.
		/// </summary>
		private ExtGrpInfo source;

		public UpdateExtGrpFormDomain()
			: base()
		{
		}

		public IUpdateExtGrpFormExtGrpDomain IExtGrpDomain { get { return this; } }
		public IUpdateExtGrpFormShowExtGrpDomain IShowDomain { get { return this; } }
		public IUpdateExtGrpFormUpdateExtGrpDomain IUpdateDomain { get { return this; } }
		public ExtGrpInfo Source { get { return source; } }

		public void LoadRecordIntoDataSet(int extGrpId)
		{
			Inform("Загрузка данных...");
			// Reads the row whatever its DELFLAG, so a deleted group can be opened for Restore;
			// only a missing row throws.
			DataTable table = SADataBase.Select("SELECT * FROM EXTGRP WHERE EXTGRPID = :EXTGRPID", SADataBase.P(Table, "EXTGRPID", extGrpId));
			if (table.Rows.Count == 0)
				throw new ServerPolicyException("Группа не найдена: она удалена другим пользователем.");
			source = Read(table.Rows[0]);
			RaiseSourceUpdatingWasFinished();
		}

		public ExtGrpInfo GetExtGrpInfo(string extGrpName, int sareaId)
		{
			// Names match case-insensitively within one point of sale; active rows come first,
			// then the lowest id. A null name is sent as an empty string.
			DataTable table = SADataBase.Select(
				"SELECT * FROM EXTGRP WHERE SAREAID = :SAREAID AND UPPER(EXTGRPNAME) = UPPER(:EXTGRPNAME) ORDER BY DELFLAG, EXTGRPID",
				SADataBase.P(Table, "SAREAID", sareaId), SADataBase.P(Table, "EXTGRPNAME", extGrpName ?? ""));
			return table.Rows.Count == 0 ? null : Read(table.Rows[0]);
		}

		public void Add(ExtGrpInfo info)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.ExtGrpForm, Permission.Create);
			// The id is taken at once and written into the caller's object, so the window sees it
			// before Save. The delegate reads info when it runs, not at this call.
			info.ExtGrpId = SADataBase.NewId(Table, "EXTGRPID");
			AddChange(Table, delegate
			{
				// The name check runs inside the delegate, against the table at that time.
				CheckName(info);
				SADataBase.Execute(
					"INSERT INTO EXTGRP (EXTGRPID, EXTGRPNAME, EXTGRPPICTURE, PARENTEXTGRPID, SAREAID, DELFLAG) " +
					"VALUES (:EXTGRPID, :EXTGRPNAME, :EXTGRPPICTURE, :PARENTEXTGRPID, :SAREAID, 0)", Values(info));
			});
		}

		public void Modify(ExtGrpInfo info)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.ExtGrpForm, Permission.Modify);
			AddChange(Table, delegate
			{
				CheckName(info);
				// DELFLAG is left as it is, so modifying a deleted group keeps it deleted.
				SADataBase.Execute(
					"UPDATE EXTGRP SET EXTGRPNAME = :EXTGRPNAME, EXTGRPPICTURE = :EXTGRPPICTURE, PARENTEXTGRPID = :PARENTEXTGRPID, " +
					"SAREAID = :SAREAID WHERE EXTGRPID = :EXTGRPID", Values(info));
			});
		}

		/// <summary>Восстанавливается и родитель группы, если он удалён.</summary>
		public void Restore(ExtGrpInfo info)
		{
			// Restoring needs the Delete permission, the same as deleting.
			CurrentSAUser.Instance.Demand(PermissionObject.ExtGrpForm, Permission.Delete);
			AddChange(Table, delegate
			{
				CheckName(info);
				SADataBase.Execute(
					"UPDATE EXTGRP SET EXTGRPNAME = :EXTGRPNAME, EXTGRPPICTURE = :EXTGRPPICTURE, PARENTEXTGRPID = :PARENTEXTGRPID, " +
					"SAREAID = :SAREAID, DELFLAG = 0 WHERE EXTGRPID = :EXTGRPID", Values(info));
				// Example: restoring C whose parent B and grandparent A are both deleted sets
				// DELFLAG 0 on B, then on A, and stops at A's null parent. The same 1000-step
				// limit as in SetGroupParent guards against cycles.
				int? parent = info.ParentExtGrpId;
				for (int depth = 0; parent.HasValue && depth < 1000; depth++)
				{
					SADataBase.Execute("UPDATE EXTGRP SET DELFLAG = 0 WHERE EXTGRPID = :EXTGRPID", SADataBase.P(Table, "EXTGRPID", parent.Value));
					parent = SADataBase.ToNullableInt(SADataBase.Scalar(
						"SELECT PARENTEXTGRPID FROM EXTGRP WHERE EXTGRPID = :EXTGRPID", SADataBase.P(Table, "EXTGRPID", parent.Value)));
				}
			});
		}

		private void CheckName(ExtGrpInfo info)
		{
			// Deleted groups count too, so a group cannot take the name of a deleted one in the
			// same point of sale. For example, adding "drinks" where deleted group 4 is named
			// "Drinks" throws, because 4 differs from the new id.
			ExtGrpInfo other = GetExtGrpInfo(info.ExtGrpName, info.SareaId);
			if (other != null && other.ExtGrpId != info.ExtGrpId)
				throw new ServerPolicyException("В точке продаж уже есть группа с таким именем.");
		}

		private static QueryParam[] Values(ExtGrpInfo info)
		{
			return new QueryParam[]
			{
				SADataBase.P(Table, "EXTGRPID", info.ExtGrpId),
				SADataBase.P(Table, "EXTGRPNAME", info.ExtGrpName),
				SADataBase.P(Table, "EXTGRPPICTURE", info.ExtGrpPicture),
				SADataBase.P(Table, "PARENTEXTGRPID", SADataBase.Db(info.ParentExtGrpId)),
				SADataBase.P(Table, "SAREAID", info.SareaId)
			};
		}

		private static ExtGrpInfo Read(DataRow row)
		{
			ExtGrpInfo info = new ExtGrpInfo();
			info.ExtGrpId = SADataBase.ToInt(row["EXTGRPID"]);
			info.ExtGrpName = SADataBase.ToStr(row["EXTGRPNAME"]) ?? "";
			// A database null is not a byte array, so the picture comes back as null.
			info.ExtGrpPicture = row["EXTGRPPICTURE"] as byte[];
			info.ParentExtGrpId = SADataBase.ToNullableInt(row["PARENTEXTGRPID"]);
			info.SareaId = SADataBase.ToInt(row["SAREAID"]);
			info.Delflag = SADataBase.ToInt(row["DELFLAG"]) != 0;
			return info;
		}
	}
}
