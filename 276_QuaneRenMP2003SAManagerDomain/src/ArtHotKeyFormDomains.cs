/*
 * Supplies the data side of four administration windows for product hot keys: the key set list,
 * the key set editor, the key list and the key editor. The records are plain holders filled from a
 * DataRow. Each window gets one facade interface whose properties return narrower interfaces,
 * which a class implements itself or hands to nested parts. List domains load live or soft-deleted
 * rows (DELFLAG 1) into a replaceable DataTable and pass deletes and restores to AddChange as
 * delegates. Editors pass inserts and updates to their owning StagingDomain through Stage.
 * Permissions are demanded when an action is requested, while name and keystroke checks run inside
 * the delegate, against the database as it is when the delegate runs.
 */
using System;
using System.Data;
using System.Windows.Forms;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;

namespace QuaneRen.MP2003.SAManager.Domain
{
	#region Records

	/// <summary>Набор товарных кнопок (ARTHOTKEYSET).</summary>
	[Serializable]
	public class ArtHotKeySetInfo
	{
		/// <summary>
		/// Set by the readers only when a row was found; a default instance has false, id -1 and an
		/// empty name.
		/// </summary>
		public bool RecordWasFound;
		public bool Delflag;
		public int ArtHotKeySetId = -1;
		public string ArtHotKeySetName = "";
	}

	/// <summary>Товарная кнопка (ARTHOTKEY): клавиша набора, за которой стоит упаковка товара.</summary>
	[Serializable]
	public class ArtHotKeyInfo
	{
		/// <summary>
		/// Null means the key has no pack. Reading PackId while IsPackIdNull is true throws
		/// InvalidOperationException from Nullable.Value.
		/// </summary>
		private int? packId;

		public bool RecordWasFound;
		public bool Delflag;
		public int ArtHotKeyId = -1;
		public int ArtHotKeySetId = -1;
		public string ArtHotKeyStroke = "";

		public bool IsPackIdNull { get { return !packId.HasValue; } }
		public int PackId { get { return packId.Value; } set { packId = value; } }
		public void SetPackIdNull() { packId = null; }
	}

	/// <summary>Упаковка товара (PACK): запись найдена и её товар.</summary>
	[Serializable]
	public class PackInfo
	{
		/// <summary>
		/// Inverted flag: it stays true until GetPackInfo fills the instance from a found row.
		/// </summary>
		public bool RecordWasNotFound = true;
		public int PackId = -1;
		public int ArtId = -1;
		public string PackName = "";
	}

	#endregion

	#region Interfaces of the hot key set list window

	public interface IArtHotKeySetFormShowArtHotKeySetDomain
	{
		/// <summary>
		/// Source is the table to bind. The column-name properties name its id and name columns, so
		/// the window does not hard-code them.
		/// </summary>
		DataTable Source { get; }
		string ArtHotKeySetIdColumnName { get; }
		string ArtHotKeySetNameColumnName { get; }
		void LoadNotDeletedData();
		void LoadDeletedData();
		/// <summary>
		/// Reloads whichever mode was loaded last and reports whether any row came back.
		/// </summary>
		bool UpdateSource();
	}

	public interface IArtHotKeySetFormDeleteArtHotKeySetDomain
	{
		void Delete(int artHotKeySetId);
	}

	public interface IArtHotKeySetFormRestoreArtHotKeySetDomain
	{
		void Restore(int artHotKeySetId);
	}

	/// <summary>
	/// Facade of the set list window. The Started and Finished events bracket each replacement of
	/// the source table.
	/// </summary>
	public interface IArtHotKeySetFormArtHotKeySetDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IArtHotKeySetFormShowArtHotKeySetDomain IShow { get; }
		IArtHotKeySetFormDeleteArtHotKeySetDomain IDelete { get; }
		IArtHotKeySetFormRestoreArtHotKeySetDomain IRestore { get; }
		IPermissions IPermissions { get; }
		/// <summary>
		/// Counts the undeleted keys in the set; Delete refuses a set while this is above zero.
		/// </summary>
		int GetNumberNotDeletedArtHotKeyRecords(int artHotKeySetId);
	}

	/// <summary>
	/// Top-level facade the set list window receives; IUpdateArtHotKeySetFormDomain opens the
	/// editor for adding or renaming a set.
	/// </summary>
	public interface IArtHotKeySetFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IArtHotKeySetFormArtHotKeySetDomain IArtHotKeySet { get; }
		IUpdateArtHotKeySetFormDomain IUpdateArtHotKeySetFormDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	#region Interfaces of the hot key set edit window

	public interface IUpdateArtHotKeySetFormShowArtHotKeySetDomain
	{
		ArtHotKeySetInfo Source { get; }
		void LoadRecordIntoDataSet(int artHotKeySetId);
	}

	public interface IUpdateArtHotKeySetFormAddArtHotKeySetDomain
	{
		void Add(string artHotKeySetName);
	}

	public interface IUpdateArtHotKeySetFormModifyArtHotKeySetDomain
	{
		void Modify(int artHotKeySetId, string artHotKeySetName);
	}

	public interface IUpdateArtHotKeySetFormArtHotKeySetDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateArtHotKeySetFormShowArtHotKeySetDomain IShow { get; }
		IUpdateArtHotKeySetFormAddArtHotKeySetDomain IAdd { get; }
		IUpdateArtHotKeySetFormModifyArtHotKeySetDomain IModify { get; }
		/// <summary>
		/// Looks up a set by name. The staged insert and rename use the same lookup to reject a
		/// duplicate name.
		/// </summary>
		ArtHotKeySetInfo GetArtHotKeySetInfo(string artHotKeySetName);
	}

	public interface IUpdateArtHotKeySetFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateArtHotKeySetFormArtHotKeySetDomain IArtHotKeySetDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	#region Interfaces of the hot key list window

	public interface IArtHotKeyFormShowArtHotKeyDomain
	{
		DataTable Source { get; }
		string ArtHotKeyIdColumnName { get; }
		string ArtHotKeyStrokeColumnName { get; }
		string ArtHotKeySetNameColumnName { get; }
		string ArtCodeColumnName { get; }
		string ArtNameColumnName { get; }
		string PackNameColumnName { get; }
		void LoadNotDeletedData();
		void LoadDeletedData();
		bool UpdateSource();
	}

	public interface IArtHotKeyFormDeleteArtHotKeyDomain
	{
		void Delete(int artHotKeyId);
	}

	public interface IArtHotKeyFormArtHotKeyDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IArtHotKeyFormShowArtHotKeyDomain IShow { get; }
		IArtHotKeyFormDeleteArtHotKeyDomain IDelete { get; }
		IPermissions IPermissions { get; }
	}

	public interface IArtHotKeyFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IArtHotKeyFormArtHotKeyDomain IArtHotKeyDomain { get; }
		IUpdateArtHotKeyFormDomain IUpdateArtHotKeyFormDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	#region Interfaces of the hot key edit window

	public interface IUpdateArtHotKeyFormShowArtHotKeyDomain
	{
		ArtHotKeyInfo Source { get; }
		void LoadRecordIntoDataSet(int artHotKeyId);
	}

	public interface IUpdateArtHotKeyFormAddArtHotKeyDomain
	{
		void Add(int artHotKeySetId, int packId, string artHotKeyStroke);
	}

	public interface IUpdateArtHotKeyFormModifyArtHotKeyDomain
	{
		void Modify(int artHotKeyId, int artHotKeySetId, int packId, string artHotKeyStroke);
	}

	public interface IUpdateArtHotKeyFormRestoreArtHotKeyDomain
	{
		void Restore(int artHotKeyId, int artHotKeySetId, int packId, string artHotKeyStroke);
	}

	public interface IUpdateArtHotKeyFormArtHotKeyDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateArtHotKeyFormShowArtHotKeyDomain IShowDomain { get; }
		IUpdateArtHotKeyFormAddArtHotKeyDomain IAddDomain { get; }
		IUpdateArtHotKeyFormModifyArtHotKeyDomain IModifyDomain { get; }
		IUpdateArtHotKeyFormRestoreArtHotKeyDomain IRestoreDomain { get; }
		/// <summary>
		/// Looks up a key by set and keystroke; the staged add, modify and restore use the same
		/// lookup to reject a clash.
		/// </summary>
		ArtHotKeyInfo GetArtHotKeyInfo(int artHotKeySetId, string artHotKeyStroke);
	}

	public interface IUpdateArtHotKeyFormShowArtDomain
	{
		ArtInfo Source { get; }
		/// <summary>
		/// Both loads consider only live products and leave Source as a new ArtInfo when nothing
		/// matches.
		/// </summary>
		void LoadNotDeletedRecordByCode(int artCode);
		void LoadNotDeletedRecordById(int artId);
	}

	public interface IUpdateArtHotKeyFormArtDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateArtHotKeyFormShowArtDomain IShow { get; }
	}

	public interface IUpdateArtHotKeyFormShowPackDomain
	{
		DataTable Source { get; }
		string PackIdColumnName { get; }
		string PackNameColumnName { get; }
		void LoadRecord(int artId);
	}

	public interface IUpdateArtHotKeyFormPackDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateArtHotKeyFormShowPackDomain IShowDomain { get; }
		/// <summary>
		/// Returns the pack with its product id and name, or a PackInfo whose RecordWasNotFound
		/// stays true.
		/// </summary>
		PackInfo GetPackInfo(int packId);
	}

	/// <summary>Наборы кнопок списком для выбора: ArtHotKeySetId и ArtHotKeySetName — имена столбцов.</summary>
	public interface IUpdateArtHotKeyFormShowArtHotKeySetDomain
	{
		DataTable Source { get; }
		string ArtHotKeySetId { get; }
		string ArtHotKeySetName { get; }
		void LoadNotDeletedRecords();
	}

	public interface IUpdateArtHotKeyFormArtHotKeySetDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateArtHotKeyFormShowArtHotKeySetDomain IShow { get; }
	}

	public interface IUpdateArtHotKeyFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateArtHotKeyFormArtHotKeyDomain IArtHotKeyDomain { get; }
		IUpdateArtHotKeyFormArtDomain IArtDomain { get; }
		IUpdateArtHotKeyFormPackDomain IPackDomain { get; }
		IUpdateArtHotKeyFormArtHotKeySetDomain IArtHotKeySetDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	/// <summary>
	/// Окно наборов товарных кнопок: действующие или удалённые наборы (ARTHOTKEYSET), удаление
	/// (набор без действующих кнопок) и восстановление.
	/// </summary>
	internal class ArtHotKeySetFormDomain : BaseDomain, IArtHotKeySetFormDomain, IArtHotKeySetFormArtHotKeySetDomain,
		IArtHotKeySetFormShowArtHotKeySetDomain, IArtHotKeySetFormDeleteArtHotKeySetDomain, IArtHotKeySetFormRestoreArtHotKeySetDomain
	{
		/// <summary>
		/// Table name used for the DataTable, the base domain and the query parameters.
		/// </summary>
		private const string Table = "ARTHOTKEYSET";
		/// <summary>
		/// Starts as an empty table with the two columns so the grid can bind before the first
		/// load. Each Load replaces the whole object, so bindings must read Source again after
		/// SourceUpdatingWasFinished.
		/// </summary>
		private DataTable source = new DataTable(Table);
		/// <summary>
		/// Remembers which mode was loaded last, so UpdateSource reloads the same mode.
		/// </summary>
		private bool deletedAreLoaded;

		public ArtHotKeySetFormDomain()
			: base(Table)
		{
			source.Columns.Add("ARTHOTKEYSETID", typeof(int));
			source.Columns.Add("ARTHOTKEYSETNAME", typeof(string));
		}

		/// <summary>
		/// All these views return this object, so they share one source table and one loaded mode.
		/// </summary>
		public IArtHotKeySetFormArtHotKeySetDomain IArtHotKeySet { get { return this; } }
		public IArtHotKeySetFormShowArtHotKeySetDomain IShow { get { return this; } }
		public IArtHotKeySetFormDeleteArtHotKeySetDomain IDelete { get { return this; } }
		public IArtHotKeySetFormRestoreArtHotKeySetDomain IRestore { get { return this; } }

		public IUpdateArtHotKeySetFormDomain IUpdateArtHotKeySetFormDomain
		{
			// Each read builds a new editor with its own staging. The caller should keep the
			// instance it got, because changes given to one editor are not seen by another.
			get { return new UpdateArtHotKeySetFormDomain(); }
		}

		public IPermissions IPermissions
		{
			// Built on every read from the current user's permissions for this window, so a change
			// to them shows on the next read.
			get { return new Permissions(CurrentSAUser.Instance.GetPermissions(PermissionObject.ArtHotKeySetForm)); }
		}

		public DataTable Source { get { return source; } }
		public string ArtHotKeySetIdColumnName { get { return "ARTHOTKEYSETID"; } }
		public string ArtHotKeySetNameColumnName { get { return "ARTHOTKEYSETNAME"; } }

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
			// Returns false when the reload came back empty, for example after the last live set
			// was deleted.
			Load(deletedAreLoaded);
			return source.Rows.Count != 0;
		}

		private void Load(bool deleted)
		{
			Inform("Загрузка данных...");
			DataTable table = SADataBase.Select(
				"SELECT ARTHOTKEYSETID, ARTHOTKEYSETNAME FROM ARTHOTKEYSET WHERE DELFLAG = :DELFLAG ORDER BY ARTHOTKEYSETNAME, ARTHOTKEYSETID",
				SADataBase.P(Table, "DELFLAG", deleted ? 1 : 0));
			table.TableName = Table;
			// Started is raised before the new table is assigned and Finished after it, so
			// listeners see the old table during Started and the new one during Finished.
			RaiseSourceUpdatingWasStarted();
			source = table;
			deletedAreLoaded = deleted;
			RaiseSourceUpdatingWasFinished();
		}

		public int GetNumberNotDeletedArtHotKeyRecords(int artHotKeySetId)
		{
			return SADataBase.ToInt(SADataBase.Scalar(
				"SELECT COUNT(*) FROM ARTHOTKEY WHERE ARTHOTKEYSETID = :ARTHOTKEYSETID AND DELFLAG = 0",
				SADataBase.P("ARTHOTKEY", "ARTHOTKEYSETID", artHotKeySetId)));
		}

		public void Delete(int artHotKeySetId)
		{
			// The permission is demanded now, but the count and update run only when the delegate
			// given to AddChange is invoked.
			CurrentSAUser.Instance.Demand(PermissionObject.ArtHotKeySetForm, Permission.Delete);
			AddChange(Table, delegate
			{
				// A set with 2 live keys is refused with ServerPolicyException; deleted keys do
				// not count.
				if (GetNumberNotDeletedArtHotKeyRecords(artHotKeySetId) > 0)
					throw new ServerPolicyException("В наборе есть действующие товарные кнопки.");
				// Soft delete: the row stays and only DELFLAG becomes 1, so Restore can bring it
				// back.
				SADataBase.Execute("UPDATE ARTHOTKEYSET SET DELFLAG = 1 WHERE ARTHOTKEYSETID = :ARTHOTKEYSETID",
					SADataBase.P(Table, "ARTHOTKEYSETID", artHotKeySetId));
			});
		}

		/// <summary>Набор восстанавливается, если его имя не занято действующим набором.</summary>
		public void Restore(int artHotKeySetId)
		{
			// Restoring requires the window's Delete permission, the same right as deleting.
			CurrentSAUser.Instance.Demand(PermissionObject.ArtHotKeySetForm, Permission.Delete);
			AddChange(Table, delegate
			{
				// Names are compared after UPPER and TRIM, and the set itself is excluded.
				// Restoring a set named ' Drinks' is refused while a live set named 'DRINKS'
				// exists.
				object other = SADataBase.Scalar(
					"SELECT COUNT(*) FROM ARTHOTKEYSET s WHERE s.DELFLAG = 0 AND s.ARTHOTKEYSETID <> :ARTHOTKEYSETID AND " +
					"UPPER(TRIM(s.ARTHOTKEYSETNAME)) = (SELECT UPPER(TRIM(r.ARTHOTKEYSETNAME)) FROM ARTHOTKEYSET r WHERE r.ARTHOTKEYSETID = :ARTHOTKEYSETID)",
					SADataBase.P(Table, "ARTHOTKEYSETID", artHotKeySetId));
				if (SADataBase.ToInt(other) > 0)
					throw new ServerPolicyException("Набор товарных кнопок с таким именем уже есть.");
				SADataBase.Execute("UPDATE ARTHOTKEYSET SET DELFLAG = 0 WHERE ARTHOTKEYSETID = :ARTHOTKEYSETID",
					SADataBase.P(Table, "ARTHOTKEYSETID", artHotKeySetId));
			});
		}
	}

	/// <summary>Окно добавления и изменения набора товарных кнопок.</summary>
	internal class UpdateArtHotKeySetFormDomain : StagingDomain, IUpdateArtHotKeySetFormDomain
	{
		/// <summary>
		/// The only part; it stages its changes on this domain, which it receives as owner.
		/// </summary>
		private readonly ArtHotKeySetPart artHotKeySetPart;

		public UpdateArtHotKeySetFormDomain()
		{
			artHotKeySetPart = new ArtHotKeySetPart(this);
		}

		public IUpdateArtHotKeySetFormArtHotKeySetDomain IArtHotKeySetDomain { get { return artHotKeySetPart; } }

		/// <summary>
		/// Implements every set interface of the editor itself and sends its writes through
		/// owner.Stage.
		/// </summary>
		private class ArtHotKeySetPart : PartDomain, IUpdateArtHotKeySetFormArtHotKeySetDomain, IUpdateArtHotKeySetFormShowArtHotKeySetDomain,
			IUpdateArtHotKeySetFormAddArtHotKeySetDomain, IUpdateArtHotKeySetFormModifyArtHotKeySetDomain
		{
			private const string Table = "ARTHOTKEYSET";
			/// <summary>
			/// The StagingDomain that collects this part's staged changes; the editor's Save and
			/// Clear come from that base.
			/// </summary>
			private readonly StagingDomain owner;
			private ArtHotKeySetInfo source = new ArtHotKeySetInfo();

			public ArtHotKeySetPart(StagingDomain owner)
			{
				this.owner = owner;
			}

			public IUpdateArtHotKeySetFormShowArtHotKeySetDomain IShow { get { return this; } }
			public IUpdateArtHotKeySetFormAddArtHotKeySetDomain IAdd { get { return this; } }
			public IUpdateArtHotKeySetFormModifyArtHotKeySetDomain IModify { get { return this; } }
			public ArtHotKeySetInfo Source { get { return source; } }

			public void LoadRecordIntoDataSet(int artHotKeySetId)
			{
				Inform("Загрузка данных...");
				DataTable table = SADataBase.Select("SELECT * FROM ARTHOTKEYSET WHERE ARTHOTKEYSETID = :ARTHOTKEYSETID",
					SADataBase.P(Table, "ARTHOTKEYSETID", artHotKeySetId));
				// An unknown id gives a fresh ArtHotKeySetInfo with RecordWasFound false rather
				// than null.
				source = table.Rows.Count == 0 ? new ArtHotKeySetInfo() : Read(table.Rows[0]);
				RaiseSourceUpdatingWasFinished();
			}

			/// <summary>Набор с этим именем (без учёта регистра и пробелов по краям), удалённый тоже.</summary>
			public ArtHotKeySetInfo GetArtHotKeySetInfo(string artHotKeySetName)
			{
				// Deleted sets are included. ORDER BY DELFLAG puts a live match first, so a
				// deleted set is returned only when no live set has the name. A null name is sent
				// as an empty string.
				DataTable table = SADataBase.Select(
					"SELECT * FROM ARTHOTKEYSET WHERE UPPER(TRIM(ARTHOTKEYSETNAME)) = UPPER(TRIM(:ARTHOTKEYSETNAME)) ORDER BY DELFLAG, ARTHOTKEYSETID",
					SADataBase.P(Table, "ARTHOTKEYSETNAME", artHotKeySetName ?? ""));
				return table.Rows.Count == 0 ? new ArtHotKeySetInfo() : Read(table.Rows[0]);
			}

			public void Add(string artHotKeySetName)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.ArtHotKeySetForm, Permission.Create);
				// The id is reserved before staging and captured by the delegate, so the insert
				// uses that id whenever it runs.
				int id = SADataBase.NewId(Table, "ARTHOTKEYSETID");
				owner.Stage(Table, delegate
				{
					// The new id matches no existing row, so any set with this name, live or
					// deleted, blocks the insert.
					CheckName(id, artHotKeySetName);
					SADataBase.Execute(
						"INSERT INTO ARTHOTKEYSET (ARTHOTKEYSETID, ARTHOTKEYSETNAME, DELFLAG) VALUES (:ARTHOTKEYSETID, :ARTHOTKEYSETNAME, 0)",
						SADataBase.P(Table, "ARTHOTKEYSETID", id),
						SADataBase.P(Table, "ARTHOTKEYSETNAME", artHotKeySetName));
				});
			}

			public void Modify(int artHotKeySetId, string artHotKeySetName)
			{
				// Renaming needs the Modify permission; the name check and update run only when
				// the staged delegate is invoked.
				CurrentSAUser.Instance.Demand(PermissionObject.ArtHotKeySetForm, Permission.Modify);
				owner.Stage(Table, delegate
				{
					// Passing the set's own id lets a rename keep the same name or change only its
					// case or spacing.
					CheckName(artHotKeySetId, artHotKeySetName);
					SADataBase.Execute(
						"UPDATE ARTHOTKEYSET SET ARTHOTKEYSETNAME = :ARTHOTKEYSETNAME WHERE ARTHOTKEYSETID = :ARTHOTKEYSETID",
						SADataBase.P(Table, "ARTHOTKEYSETNAME", artHotKeySetName),
						SADataBase.P(Table, "ARTHOTKEYSETID", artHotKeySetId));
				});
			}

			private void CheckName(int artHotKeySetId, string artHotKeySetName)
			{
				ArtHotKeySetInfo other = GetArtHotKeySetInfo(artHotKeySetName);
				// A found row with a different id is a clash; a found row with the same id is the
				// record being edited.
				if (other.RecordWasFound && other.ArtHotKeySetId != artHotKeySetId)
					throw new ServerPolicyException("Набор товарных кнопок с таким именем уже есть.");
			}

			private static ArtHotKeySetInfo Read(DataRow row)
			{
				ArtHotKeySetInfo info = new ArtHotKeySetInfo();
				info.RecordWasFound = true;
				info.ArtHotKeySetId = SADataBase.ToInt(row["ARTHOTKEYSETID"]);
				// A null name becomes an empty string, matching the default of a record that was
				// not found.
				info.ArtHotKeySetName = SADataBase.ToStr(row["ARTHOTKEYSETNAME"]) ?? "";
				info.Delflag = SADataBase.ToInt(row["DELFLAG"]) != 0;
				return info;
			}
		}
	}

	/// <summary>
	/// Окно товарных кнопок: действующие или удалённые кнопки (ARTHOTKEY) с набором, кодом и
	/// названием товара и упаковкой.
	/// </summary>
	internal class ArtHotKeyFormDomain : BaseDomain, IArtHotKeyFormDomain, IArtHotKeyFormArtHotKeyDomain,
		IArtHotKeyFormShowArtHotKeyDomain, IArtHotKeyFormDeleteArtHotKeyDomain
	{
		private const string Table = "ARTHOTKEY";
		/// <summary>
		/// Left joins keep a key whose set, pack or product row is missing, and the missing columns
		/// come back as DBNull.
		/// </summary>
		private const string Select =
			"SELECT k.ARTHOTKEYID, k.ARTHOTKEYSTROKE, s.ARTHOTKEYSETNAME, a.ARTCODE, a.ARTNAME, p.PACKNAME " +
			"FROM ARTHOTKEY k LEFT JOIN ARTHOTKEYSET s ON s.ARTHOTKEYSETID = k.ARTHOTKEYSETID " +
			"LEFT JOIN PACK p ON p.PACKID = k.PACKID LEFT JOIN ART a ON a.ARTID = p.ARTID ";
		private DataTable source;
		private bool deletedAreLoaded;

		public ArtHotKeyFormDomain()
			: base(Table, "ARTHOTKEYSET", "ART", "PACK")
		{
			// Starts empty with the six list columns so the grid can bind before the first load.
			source = new DataTable(Table);
			source.Columns.Add("ARTHOTKEYID", typeof(int));
			source.Columns.Add("ARTHOTKEYSTROKE", typeof(string));
			source.Columns.Add("ARTHOTKEYSETNAME", typeof(string));
			source.Columns.Add("ARTCODE", typeof(int));
			source.Columns.Add("ARTNAME", typeof(string));
			source.Columns.Add("PACKNAME", typeof(string));
		}

		public IArtHotKeyFormArtHotKeyDomain IArtHotKeyDomain { get { return this; } }
		public IArtHotKeyFormShowArtHotKeyDomain IShow { get { return this; } }
		public IArtHotKeyFormDeleteArtHotKeyDomain IDelete { get { return this; } }

		public IUpdateArtHotKeyFormDomain IUpdateArtHotKeyFormDomain
		{
			get { return new UpdateArtHotKeyFormDomain(); }
		}

		public IPermissions IPermissions
		{
			get { return new Permissions(CurrentSAUser.Instance.GetPermissions(PermissionObject.ArtHotKeyForm)); }
		}

		public DataTable Source { get { return source; } }
		public string ArtHotKeyIdColumnName { get { return "ARTHOTKEYID"; } }
		public string ArtHotKeyStrokeColumnName { get { return "ARTHOTKEYSTROKE"; } }
		public string ArtHotKeySetNameColumnName { get { return "ARTHOTKEYSETNAME"; } }
		public string ArtCodeColumnName { get { return "ARTCODE"; } }
		public string ArtNameColumnName { get { return "ARTNAME"; } }
		public string PackNameColumnName { get { return "PACKNAME"; } }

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
			Inform("Загрузка данных...");
			// Sorted by set name, then keystroke, then id, so the keys of one set stay together.
			DataTable table = SADataBase.Select(Select + "WHERE k.DELFLAG = :DELFLAG ORDER BY s.ARTHOTKEYSETNAME, k.ARTHOTKEYSTROKE, k.ARTHOTKEYID",
				SADataBase.P(Table, "DELFLAG", deleted ? 1 : 0));
			table.TableName = Table;
			RaiseSourceUpdatingWasStarted();
			source = table;
			deletedAreLoaded = deleted;
			RaiseSourceUpdatingWasFinished();
		}

		public void Delete(int artHotKeyId)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.ArtHotKeyForm, Permission.Delete);
			// Deleting a key has no further check; it only sets DELFLAG to 1 when the delegate
			// runs.
			AddChange(Table, delegate
			{
				SADataBase.Execute("UPDATE ARTHOTKEY SET DELFLAG = 1 WHERE ARTHOTKEYID = :ARTHOTKEYID",
					SADataBase.P(Table, "ARTHOTKEYID", artHotKeyId));
			});
		}
	}

	/// <summary>
	/// Окно добавления, изменения и восстановления товарной кнопки: кнопка, товар по коду, его
	/// упаковки и наборы кнопок.
	/// </summary>
	internal class UpdateArtHotKeyFormDomain : StagingDomain, IUpdateArtHotKeyFormDomain
	{
		private readonly ArtHotKeyPart artHotKeyPart;
		/// <summary>
		/// The product, pack and set parts only read, so they need no owner; only the key part
		/// stages changes.
		/// </summary>
		private readonly ArtPart artPart = new ArtPart();
		private readonly PackPart packPart = new PackPart();
		private readonly ArtHotKeySetListPart artHotKeySetPart = new ArtHotKeySetListPart();

		public UpdateArtHotKeyFormDomain()
		{
			// The key part needs this domain as owner, and a field initializer cannot use this, so
			// the part is built in the constructor.
			artHotKeyPart = new ArtHotKeyPart(this);
		}

		public IUpdateArtHotKeyFormArtHotKeyDomain IArtHotKeyDomain { get { return artHotKeyPart; } }
		public IUpdateArtHotKeyFormArtDomain IArtDomain { get { return artPart; } }
		public IUpdateArtHotKeyFormPackDomain IPackDomain { get { return packPart; } }
		public IUpdateArtHotKeyFormArtHotKeySetDomain IArtHotKeySetDomain { get { return artHotKeySetPart; } }

		private class ArtHotKeyPart : PartDomain, IUpdateArtHotKeyFormArtHotKeyDomain, IUpdateArtHotKeyFormShowArtHotKeyDomain,
			IUpdateArtHotKeyFormAddArtHotKeyDomain, IUpdateArtHotKeyFormModifyArtHotKeyDomain, IUpdateArtHotKeyFormRestoreArtHotKeyDomain
		{
			private const string Table = "ARTHOTKEY";
			private readonly StagingDomain owner;
			private ArtHotKeyInfo source = new ArtHotKeyInfo();

			public ArtHotKeyPart(StagingDomain owner)
			{
				this.owner = owner;
			}

			public IUpdateArtHotKeyFormShowArtHotKeyDomain IShowDomain { get { return this; } }
			public IUpdateArtHotKeyFormAddArtHotKeyDomain IAddDomain { get { return this; } }
			public IUpdateArtHotKeyFormModifyArtHotKeyDomain IModifyDomain { get { return this; } }
			public IUpdateArtHotKeyFormRestoreArtHotKeyDomain IRestoreDomain { get { return this; } }
			public ArtHotKeyInfo Source { get { return source; } }

			public void LoadRecordIntoDataSet(int artHotKeyId)
			{
				Inform("Загрузка данных...");
				DataTable table = SADataBase.Select("SELECT * FROM ARTHOTKEY WHERE ARTHOTKEYID = :ARTHOTKEYID",
					SADataBase.P(Table, "ARTHOTKEYID", artHotKeyId));
				// An unknown id gives a fresh ArtHotKeyInfo with RecordWasFound false and no pack.
				source = table.Rows.Count == 0 ? new ArtHotKeyInfo() : Read(table.Rows[0]);
				RaiseSourceUpdatingWasFinished();
			}

			/// <summary>Кнопка набора с этой клавишей (без учёта регистра), удалённая тоже.</summary>
			public ArtHotKeyInfo GetArtHotKeyInfo(int artHotKeySetId, string artHotKeyStroke)
			{
				// Matching ignores case and surrounding spaces and includes deleted keys, with
				// live ones first. Keys in other sets never clash.
				DataTable table = SADataBase.Select(
					"SELECT * FROM ARTHOTKEY WHERE ARTHOTKEYSETID = :ARTHOTKEYSETID AND " +
					"UPPER(TRIM(ARTHOTKEYSTROKE)) = UPPER(TRIM(:ARTHOTKEYSTROKE)) ORDER BY DELFLAG, ARTHOTKEYID",
					SADataBase.P(Table, "ARTHOTKEYSETID", artHotKeySetId),
					SADataBase.P(Table, "ARTHOTKEYSTROKE", artHotKeyStroke ?? ""));
				return table.Rows.Count == 0 ? new ArtHotKeyInfo() : Read(table.Rows[0]);
			}

			public void Add(int artHotKeySetId, int packId, string artHotKeyStroke)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.ArtHotKeyForm, Permission.Create);
				// The id is reserved before staging and captured by the delegate.
				int id = SADataBase.NewId(Table, "ARTHOTKEYID");
				owner.Stage(Table, delegate
				{
					// With a fresh id, any key in the same set with this keystroke blocks the add,
					// even a deleted one. Adding 'f1 ' to a set holding a deleted 'F1' with id 7
					// finds row 7 and throws; that key can be brought back with Restore instead.
					CheckStroke(id, artHotKeySetId, artHotKeyStroke);
					SADataBase.Execute(
						"INSERT INTO ARTHOTKEY (ARTHOTKEYID, ARTHOTKEYSETID, PACKID, ARTHOTKEYSTROKE, DELFLAG) " +
						"VALUES (:ARTHOTKEYID, :ARTHOTKEYSETID, :PACKID, :ARTHOTKEYSTROKE, 0)",
						Values(id, artHotKeySetId, packId, artHotKeyStroke));
				});
			}

			public void Modify(int artHotKeyId, int artHotKeySetId, int packId, string artHotKeyStroke)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.ArtHotKeyForm, Permission.Modify);
				// Modify and Restore write the same update, which also sets DELFLAG to 0. They
				// differ only in the permission demanded: Modify versus Delete.
				Update(artHotKeyId, artHotKeySetId, packId, artHotKeyStroke);
			}

			public void Restore(int artHotKeyId, int artHotKeySetId, int packId, string artHotKeyStroke)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.ArtHotKeyForm, Permission.Delete);
				Update(artHotKeyId, artHotKeySetId, packId, artHotKeyStroke);
			}

			private void Update(int artHotKeyId, int artHotKeySetId, int packId, string artHotKeyStroke)
			{
				owner.Stage(Table, delegate
				{
					// The check uses the key's own id, so a key may keep its keystroke but may not
					// take another key's keystroke in the target set.
					CheckStroke(artHotKeyId, artHotKeySetId, artHotKeyStroke);
					SADataBase.Execute(
						"UPDATE ARTHOTKEY SET ARTHOTKEYSETID = :ARTHOTKEYSETID, PACKID = :PACKID, ARTHOTKEYSTROKE = :ARTHOTKEYSTROKE, " +
						"DELFLAG = 0 WHERE ARTHOTKEYID = :ARTHOTKEYID",
						Values(artHotKeyId, artHotKeySetId, packId, artHotKeyStroke));
				});
			}

			private void CheckStroke(int artHotKeyId, int artHotKeySetId, string artHotKeyStroke)
			{
				ArtHotKeyInfo other = GetArtHotKeyInfo(artHotKeySetId, artHotKeyStroke);
				if (other.RecordWasFound && other.ArtHotKeyId != artHotKeyId)
					throw new ServerPolicyException("В наборе уже есть кнопка с этой клавишей.");
			}

			/// <summary>
			/// One parameter array serves both the insert and the update; the SQL picks the values
			/// by name.
			/// </summary>
			private static QueryParam[] Values(int artHotKeyId, int artHotKeySetId, int packId, string artHotKeyStroke)
			{
				return new QueryParam[]
				{
					SADataBase.P(Table, "ARTHOTKEYID", artHotKeyId),
					SADataBase.P(Table, "ARTHOTKEYSETID", artHotKeySetId),
					SADataBase.P(Table, "PACKID", packId),
					SADataBase.P(Table, "ARTHOTKEYSTROKE", artHotKeyStroke)
				};
			}

			private static ArtHotKeyInfo Read(DataRow row)
			{
				ArtHotKeyInfo info = new ArtHotKeyInfo();
				info.RecordWasFound = true;
				info.ArtHotKeyId = SADataBase.ToInt(row["ARTHOTKEYID"]);
				info.ArtHotKeySetId = SADataBase.ToInt(row["ARTHOTKEYSETID"]);
				info.ArtHotKeyStroke = SADataBase.ToStr(row["ARTHOTKEYSTROKE"]) ?? "";
				info.Delflag = SADataBase.ToInt(row["DELFLAG"]) != 0;
				// A null PACKID leaves the pack unset, so IsPackIdNull is true on the result.
				int? packId = SADataBase.ToNullableInt(row["PACKID"]);
				if (packId.HasValue)
					info.PackId = packId.Value;
				return info;
			}
		}

		/// <summary>Действующий товар по коду или ключу.</summary>
		private class ArtPart : PartDomain, IUpdateArtHotKeyFormArtDomain, IUpdateArtHotKeyFormShowArtDomain
		{
			private ArtInfo source = new ArtInfo();

			public IUpdateArtHotKeyFormShowArtDomain IShow { get { return this; } }
			public ArtInfo Source { get { return source; } }

			public void LoadNotDeletedRecordByCode(int artCode)
			{
				// If several live products share the code, the one with the lowest ARTID is taken.
				Load("SELECT * FROM ART WHERE ARTCODE = :ARTCODE AND DELFLAG = 0 ORDER BY ARTID", SADataBase.P("ART", "ARTCODE", artCode));
			}

			public void LoadNotDeletedRecordById(int artId)
			{
				Load("SELECT * FROM ART WHERE ARTID = :ARTID AND DELFLAG = 0", SADataBase.P("ART", "ARTID", artId));
			}

			/// <summary>
			/// Shared by both lookups. Source is replaced whole, and Finished is raised after, so
			/// listeners read the new ArtInfo.
			/// </summary>
			private void Load(string sql, QueryParam param)
			{
				Inform("Загрузка данных...");
				DataTable table = SADataBase.Select(sql, param);
				source = table.Rows.Count == 0 ? new ArtInfo() : ArtInfo.Read(table.Rows[0]);
				RaiseSourceUpdatingWasFinished();
			}
		}

		/// <summary>Действующие упаковки товара.</summary>
		private class PackPart : PartDomain, IUpdateArtHotKeyFormPackDomain, IUpdateArtHotKeyFormShowPackDomain
		{
			private DataTable source;

			public PackPart()
			{
				// Starts empty with the two columns so the pack list can bind before any product
				// is chosen.
				source = new DataTable("PACK");
				source.Columns.Add("PACKID", typeof(int));
				source.Columns.Add("PACKNAME", typeof(string));
			}

			public IUpdateArtHotKeyFormShowPackDomain IShowDomain { get { return this; } }
			public DataTable Source { get { return source; } }
			public string PackIdColumnName { get { return "PACKID"; } }
			public string PackNameColumnName { get { return "PACKNAME"; } }

			public void LoadRecord(int artId)
			{
				Inform("Загрузка данных...");
				DataTable table = SADataBase.Select(
					"SELECT PACKID, PACKNAME FROM PACK WHERE ARTID = :ARTID AND DELFLAG = 0 ORDER BY ISDEFAULT DESC, PACKNAME, PACKID",
					SADataBase.P("PACK", "ARTID", artId));
				table.TableName = "PACK";
				RaiseSourceUpdatingWasStarted();
				// Replaced between Started and Finished, the same way as the list windows' tables.
				source = table;
				RaiseSourceUpdatingWasFinished();
			}

			public PackInfo GetPackInfo(int packId)
			{
				// Unlike LoadRecord, this lookup ignores DELFLAG, so a deleted pack is still
				// found.
				DataTable table = SADataBase.Select("SELECT PACKID, ARTID, PACKNAME FROM PACK WHERE PACKID = :PACKID",
					SADataBase.P("PACK", "PACKID", packId));
				PackInfo info = new PackInfo();
				if (table.Rows.Count != 0)
				{
					info.RecordWasNotFound = false;
					info.PackId = SADataBase.ToInt(table.Rows[0]["PACKID"]);
					info.ArtId = SADataBase.ToInt(table.Rows[0]["ARTID"]);
					info.PackName = SADataBase.ToStr(table.Rows[0]["PACKNAME"]) ?? "";
				}
				return info;
			}
		}

		/// <summary>Действующие наборы кнопок по имени.</summary>
		private class ArtHotKeySetListPart : PartDomain, IUpdateArtHotKeyFormArtHotKeySetDomain, IUpdateArtHotKeyFormShowArtHotKeySetDomain
		{
			private DataTable source;

			public ArtHotKeySetListPart()
			{
				// Starts empty with the two columns. The properties ArtHotKeySetId and
				// ArtHotKeySetName return these column names, not values.
				source = new DataTable("ARTHOTKEYSET");
				source.Columns.Add("ARTHOTKEYSETID", typeof(int));
				source.Columns.Add("ARTHOTKEYSETNAME", typeof(string));
			}

			public IUpdateArtHotKeyFormShowArtHotKeySetDomain IShow { get { return this; } }
			public DataTable Source { get { return source; } }
			public string ArtHotKeySetId { get { return "ARTHOTKEYSETID"; } }
			public string ArtHotKeySetName { get { return "ARTHOTKEYSETNAME"; } }

			public void LoadNotDeletedRecords()
			{
				// Only live sets are offered for choice, ordered by name and then id.
				Inform("Загрузка данных...");
				DataTable table = SADataBase.Select(
					"SELECT ARTHOTKEYSETID, ARTHOTKEYSETNAME FROM ARTHOTKEYSET WHERE DELFLAG = 0 ORDER BY ARTHOTKEYSETNAME, ARTHOTKEYSETID");
				table.TableName = "ARTHOTKEYSET";
				// Unlike the list windows, no Started event is raised here; only Finished follows
				// the replacement.
				source = table;
				RaiseSourceUpdatingWasFinished();
			}
		}
	}
}
