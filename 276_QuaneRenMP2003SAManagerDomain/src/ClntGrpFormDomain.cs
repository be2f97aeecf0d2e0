/*
 * Defines the client group record, the interfaces that the client group list window and edit
 * window program against, and the two domain classes that serve them with database reads and
 * writes. ClntGrpFormDomain loads the list of live or deleted groups into a replaceable DataTable,
 * remembers the last filter so UpdateSource can repeat it, and soft-deletes a group along with its
 * point-of-sale rows. UpdateClntGrpFormDomain creates one part object per table. Each part loads
 * its own data and raises finish events. Writes from Add, Modify, Restore and the point-of-sale
 * edits go through owner.Stage as delegates, and the permission demand is made at call time,
 * before staging.
 */
using System;
using System.Data;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>Вид группы клиентов (CLNTGRPTYPE): порядок — пунктами списка окна группы.</summary>
	public enum ClntGrpType
	{
		/// <summary>
		/// The numeric values are written to and read from CLNTGRPTYPE as integers, so renumbering
		/// them changes how stored rows are read.
		/// </summary>
		Anonymous = 0,
		Usual = 1
	}

	/// <summary>
	/// Группа клиентов (CLNTGRP): запись окна изменения группы.
	/// </summary>
	[Serializable]
	public class ClntGrpInfo
	{
		/// <summary>
		/// A null value stands for a database NULL in DISCID or BONUSID. Reading DiscId or BonusId
		/// while it is null throws InvalidOperationException from Nullable.Value, so callers check
		/// IsDiscIdNull or IsBonusIdNull first.
		/// </summary>
		private int? discId;
		private int? bonusId;

		/// <summary>
		/// Only Read sets this to true. A new instance, or the empty instance returned when a
		/// lookup finds no row, keeps it false, and CheckName relies on that.
		/// </summary>
		public bool RecordWasFound;
		public bool Delflag;
		public int ClntGrpId;
		public string ClntGrpName;
		public bool ClntGrpManual;
		public ClntGrpType ClntGrpType = ClntGrpType.Usual;

		public bool IsDiscIdNull { get { return !discId.HasValue; } }
		public int DiscId { get { return discId.Value; } set { discId = value; } }
		public void SetDiscIdNull() { discId = null; }

		public bool IsBonusIdNull { get { return !bonusId.HasValue; } }
		public int BonusId { get { return bonusId.Value; } set { bonusId = value; } }
		public void SetBonusIdNull() { bonusId = null; }

		/// <summary>
		/// These expose the raw nullable values so the parameter builder can pass NULL without
		/// going through the throwing getters.
		/// </summary>
		internal int? NullableDiscId { get { return discId; } }
		internal int? NullableBonusId { get { return bonusId; } }
	}

	#region Interfaces of the client group list window

	public interface IClntGrpFormShowClntGrpDomain
	{
		DataTable Source { get; }
		string ClntGrpIdColumnName { get; }
		string ClntGrpNameColumnName { get; }
		/// <summary>
		/// companyId is accepted but not used by the implementation below; both load methods pass
		/// only the deleted flag and onlyManual to Load.
		/// </summary>
		void LoadNotDeletedData(int companyId, bool onlyManual);
		void LoadDeletedData(int companyId, bool onlyManual);
		bool UpdateSource();
	}

	public interface IClntGrpFormDeleteClntGrpDomain
	{
		void Delete(int clntGrpId);
	}

	public interface IClntGrpFormClntGrpDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IClntGrpFormShowClntGrpDomain IShowDomain { get; }
		IClntGrpFormDeleteClntGrpDomain IDeleteDomain { get; }
		IPermissions IPermissions { get; }
		int GetNumberNotDeletedClntRecords(int clntGrpId);
	}

	/// <summary>
	/// The window calls Save and Clear on the object that collected the changes.
	/// IUpdateClntGrpFormDomain returns a fresh edit domain on every access.
	/// </summary>
	public interface IClntGrpFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IClntGrpFormClntGrpDomain IClntGrpDomain { get; }
		IUpdateClntGrpFormDomain IUpdateClntGrpFormDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	#region Interfaces of the client group edit window

	public interface IUpdateClntGrpFormShowClntGrpDomain
	{
		ClntGrpInfo Source { get; }
		void LoadDataIntoDataSet(int clntGrpId);
	}

	public interface IUpdateClntGrpFormAddClntGrpDomain
	{
		void Add(ClntGrpInfo clntGrpInfo);
	}

	public interface IUpdateClntGrpFormModifyClntGrpDomain
	{
		void Modify(ClntGrpInfo clntGrpInfo);
	}

	public interface IUpdateClntGrpFormRestoreClntGrpDomain
	{
		void Restore(ClntGrpInfo clntGrpInfo);
	}

	public interface IUpdateClntGrpFormClntGrpDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateClntGrpFormShowClntGrpDomain IShowDomain { get; }
		IUpdateClntGrpFormAddClntGrpDomain IAddDomain { get; }
		IUpdateClntGrpFormModifyClntGrpDomain IModifyDomain { get; }
		IUpdateClntGrpFormRestoreClntGrpDomain IRestoreDomain { get; }
		/// <summary>
		/// Returns an instance with RecordWasFound false when no group has the name, never null.
		/// </summary>
		ClntGrpInfo GetClntGrpInfo(string clntGrpName);
		int GetNewClntGrpId();
	}

	public interface IUpdateClntGrpFormShowDiscDomain
	{
		DataTable Source { get; }
		string DiscIdColumnName { get; }
		string DiscNameColumnName { get; }
		void LoadNotDeletedData(int defSareaClntGrpId);
	}

	public interface IUpdateClntGrpFormDiscDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateClntGrpFormShowDiscDomain IShowDomain { get; }
	}

	public interface IUpdateClntGrpFormShowBonusDomain
	{
		DataTable Source { get; }
		string BonusIdColumnName { get; }
		string BonusNameColumnName { get; }
		void LoadNotDeletedData(int defSareaClntGrpId);
	}

	public interface IUpdateClntGrpFormBonusDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateClntGrpFormShowBonusDomain IShowDomain { get; }
	}

	public interface IUpdateClntGrpFormShowSareaDomain
	{
		DataTable Source { get; }
		string SareaIdColumnName { get; }
		string SareaNameColumnName { get; }
		void LoadNotDeletedData();
	}

	public interface IUpdateClntGrpFormSareaDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateClntGrpFormShowSareaDomain IShowDomain { get; }
	}

	public interface IUpdateClntGrpFormShowSareaClntGrpDomain
	{
		DataTable Source { get; }
		string ClntGrpIdColumnName { get; }
		string SareaIdColumnName { get; }
		string DiscIdColumnName { get; }
		string BonusIdColumnName { get; }
		string DelflagColumnName { get; }
		string UpdateNumColumnName { get; }
		void LoadDataIntoDataSet(int clntGrpId);
	}

	public interface IUpdateClntGrpFormAddSareaClntGrpDomain
	{
		/// <summary>
		/// A null discId or bonusId is stored as a database NULL.
		/// </summary>
		void Add(int clntGrpId, int sareaId, int? discId, int? bonusId);
	}

	public interface IUpdateClntGrpFormDeleteSareaClntGrpDomain
	{
		void Delete(int clntGrpId, int sareaId);
	}

	public interface IUpdateClntGrpFormSareaClntGrpDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateClntGrpFormShowSareaClntGrpDomain IShowDomain { get; }
		IUpdateClntGrpFormAddSareaClntGrpDomain IAddDomain { get; }
		IUpdateClntGrpFormDeleteSareaClntGrpDomain IDeleteDomain { get; }
		/// <summary>Пустая таблица скидок и бонусов группы по точкам продаж (схема источника).</summary>
		DataTable Clone();
	}

	public interface IUpdateClntGrpFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateClntGrpFormClntGrpDomain IClntGrpDomain { get; }
		IUpdateClntGrpFormDiscDomain IDiscDomain { get; }
		IUpdateClntGrpFormBonusDomain IBonusDomain { get; }
		IUpdateClntGrpFormSareaClntGrpDomain ISareaClntGrpDomain { get; }
		IUpdateClntGrpFormSareaDomain ISareaDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	/// <summary>
	/// Окно групп клиентов: действующие или удалённые группы (CLNTGRP), только ручные по флажку,
	/// удаление. Компания профиля группы не делит: в CLNTGRP нет её поля.
	/// </summary>
	internal class ClntGrpFormDomain : BaseDomain, IClntGrpFormDomain, IClntGrpFormClntGrpDomain, IClntGrpFormShowClntGrpDomain,
		IClntGrpFormDeleteClntGrpDomain
	{
		/// <summary>
		/// The field is replaced by each Load, not filled in place. A window bound to the old table
		/// must rebind when SourceUpdatingWasFinished is raised.
		/// </summary>
		private DataTable source = new DataTable("CLNTGRP");
		/// <summary>
		/// These two flags record the filter of the last Load so UpdateSource can repeat it. Before
		/// any load both are false, which means live groups with no manual-only filter.
		/// </summary>
		private bool deletedAreLoaded;
		private bool onlyManualAreLoaded;

		/// <summary>
		/// The two columns match the Load query, so an empty but correctly shaped table can be
		/// bound before the first load.
		/// </summary>
		public ClntGrpFormDomain()
			: base("CLNTGRP")
		{
			source.Columns.Add("CLNTGRPID", typeof(int));
			source.Columns.Add("CLNTGRPNAME", typeof(string));
		}

		public IClntGrpFormClntGrpDomain IClntGrpDomain { get { return this; } }
		public IClntGrpFormShowClntGrpDomain IShowDomain { get { return this; } }
		public IClntGrpFormDeleteClntGrpDomain IDeleteDomain { get { return this; } }

		/// <summary>
		/// Each access builds a new UpdateClntGrpFormDomain with its own parts and staged changes.
		/// Callers should keep the returned object rather than read this property again.
		/// </summary>
		public IUpdateClntGrpFormDomain IUpdateClntGrpFormDomain
		{
			get { return new UpdateClntGrpFormDomain(); }
		}

		/// <summary>
		/// Permissions are fetched from the current user on every access and are not cached.
		/// </summary>
		public IPermissions IPermissions
		{
			get { return new Permissions(CurrentSAUser.Instance.GetPermissions(PermissionObject.ClntGrpForm)); }
		}

		public DataTable Source { get { return source; } }
		public string ClntGrpIdColumnName { get { return "CLNTGRPID"; } }
		public string ClntGrpNameColumnName { get { return "CLNTGRPNAME"; } }

		public void LoadNotDeletedData(int companyId, bool onlyManual)
		{
			Load(false, onlyManual);
		}

		public void LoadDeletedData(int companyId, bool onlyManual)
		{
			Load(true, onlyManual);
		}

		/// <summary>
		/// Returns false when the reloaded list is empty. For example, after LoadDeletedData with
		/// no deleted groups, UpdateSource reloads the deleted list and returns false.
		/// </summary>
		public bool UpdateSource()
		{
			Load(deletedAreLoaded, onlyManualAreLoaded);
			return source.Rows.Count != 0;
		}

		/// <summary>
		/// The onlyManual flag is sent as 1 or 0. When it is 0, the SQL condition ':CLNTGRPMANUAL =
		/// 0' is true for every row. When it is 1, only rows with CLNTGRPMANUAL = 1 pass.
		/// </summary>
		private void Load(bool deleted, bool onlyManual)
		{
			Inform("Загрузка данных...");
			DataTable table = SADataBase.Select(
				"SELECT CLNTGRPID, CLNTGRPNAME FROM CLNTGRP WHERE DELFLAG = :DELFLAG AND (:CLNTGRPMANUAL = 0 OR CLNTGRPMANUAL = 1) " +
				"ORDER BY CLNTGRPNAME, CLNTGRPID",
				SADataBase.P("CLNTGRP", "DELFLAG", deleted ? 1 : 0),
				SADataBase.P("CLNTGRP", "CLNTGRPMANUAL", onlyManual ? 1 : 0));
			table.TableName = "CLNTGRP";
			// The started event fires after the query has returned and before the field is
			// swapped. A failing query therefore raises neither event and leaves the old table and
			// flags in place.
			RaiseSourceUpdatingWasStarted();
			source = table;
			deletedAreLoaded = deleted;
			onlyManualAreLoaded = onlyManual;
			RaiseSourceUpdatingWasFinished();
		}

		/// <summary>
		/// Counts only clients whose DELFLAG is 0 in CLNT. This lets the window see whether a group
		/// still has active clients before it deletes the group.
		/// </summary>
		public int GetNumberNotDeletedClntRecords(int clntGrpId)
		{
			return SADataBase.ToInt(SADataBase.Scalar(
				"SELECT COUNT(*) FROM CLNT WHERE CLNTGRPID = :CLNTGRPID AND DELFLAG = 0",
				SADataBase.P("CLNT", "CLNTGRPID", clntGrpId)));
		}

		/// <summary>Группа удаляется вместе со своими скидками и бонусами по точкам продаж.</summary>
		public void Delete(int clntGrpId)
		{
			// The permission is checked right away, so a user without delete rights gets an
			// exception before anything is registered with AddChange.
			CurrentSAUser.Instance.Demand(PermissionObject.ClntGrpForm, Permission.Delete);
			AddChange("CLNTGRP", delegate
			{
				SADataBase.Execute("UPDATE CLNTGRP SET DELFLAG = 1 WHERE CLNTGRPID = :CLNTGRPID",
					SADataBase.P("CLNTGRP", "CLNTGRPID", clntGrpId));
				// Point-of-sale rows are flagged deleted in the same delegate as the group. Rows
				// already flagged stay flagged.
				SADataBase.Execute("UPDATE SAREACLNTGRP SET DELFLAG = 1 WHERE CLNTGRPID = :CLNTGRPID",
					SADataBase.P("SAREACLNTGRP", "CLNTGRPID", clntGrpId));
			});
		}
	}

	/// <summary>
	/// Окно изменения группы клиентов: группа, её скидка и бонус, скидки и бонусы по точкам
	/// продаж (SAREACLNTGRP); списки скидок, бонусов и точек продаж.
	/// </summary>
	internal class UpdateClntGrpFormDomain : StagingDomain, IUpdateClntGrpFormDomain
	{
		/// <summary>
		/// All parts are built once in the constructor and returned through the interface
		/// properties, so every access reaches the same part and the same loaded data.
		/// </summary>
		private readonly ClntGrpPart clntGrpPart;
		private readonly ListPart discPart;
		private readonly ListPart bonusPart;
		private readonly ListPart sareaPart;
		private readonly SareaClntGrpPart sareaClntGrpPart;

		public UpdateClntGrpFormDomain()
		{
			clntGrpPart = new ClntGrpPart(this);
			// One ListPart class serves three lookup tables. The table and column names passed
			// here are placed directly into the SQL text of ListPart.LoadNotDeletedData.
			discPart = new ListPart("DISC", "DISCID", "DISCNAME");
			bonusPart = new ListPart("BONUS", "BONUSID", "BONUSNAME");
			sareaPart = new ListPart("SAREA", "SAREAID", "SAREANAME");
			sareaClntGrpPart = new SareaClntGrpPart(this);
		}

		public IUpdateClntGrpFormClntGrpDomain IClntGrpDomain { get { return clntGrpPart; } }
		public IUpdateClntGrpFormDiscDomain IDiscDomain { get { return discPart; } }
		public IUpdateClntGrpFormBonusDomain IBonusDomain { get { return bonusPart; } }
		public IUpdateClntGrpFormSareaDomain ISareaDomain { get { return sareaPart; } }
		public IUpdateClntGrpFormSareaClntGrpDomain ISareaClntGrpDomain { get { return sareaClntGrpPart; } }

		private class ClntGrpPart : PartDomain, IUpdateClntGrpFormClntGrpDomain, IUpdateClntGrpFormShowClntGrpDomain,
			IUpdateClntGrpFormAddClntGrpDomain, IUpdateClntGrpFormModifyClntGrpDomain, IUpdateClntGrpFormRestoreClntGrpDomain
		{
			private const string Table = "CLNTGRP";
			/// <summary>
			/// The owner collects the staged write delegates of this part and of the point-of-sale
			/// part.
			/// </summary>
			private readonly StagingDomain owner;
			/// <summary>
			/// Starts as an empty record with RecordWasFound false. LoadDataIntoDataSet replaces it
			/// and never sets it to null.
			/// </summary>
			private ClntGrpInfo source = new ClntGrpInfo();

			public ClntGrpPart(StagingDomain owner)
			{
				this.owner = owner;
			}

			public IUpdateClntGrpFormShowClntGrpDomain IShowDomain { get { return this; } }
			public IUpdateClntGrpFormAddClntGrpDomain IAddDomain { get { return this; } }
			public IUpdateClntGrpFormModifyClntGrpDomain IModifyDomain { get { return this; } }
			public IUpdateClntGrpFormRestoreClntGrpDomain IRestoreDomain { get { return this; } }
			public ClntGrpInfo Source { get { return source; } }

			public void LoadDataIntoDataSet(int clntGrpId)
			{
				Inform("Загрузка данных...");
				DataTable table = SADataBase.Select("SELECT * FROM CLNTGRP WHERE CLNTGRPID = :CLNTGRPID",
					SADataBase.P(Table, "CLNTGRPID", clntGrpId));
				// When the id matches no row, the source becomes an empty record, so the window
				// can tell a missing group from a loaded one by RecordWasFound.
				source = table.Rows.Count == 0 ? new ClntGrpInfo() : Read(table.Rows[0]);
				RaiseSourceUpdatingWasFinished();
			}

			/// <summary>Группа с этим именем (без учёта регистра и пробелов по краям), удалённая тоже.</summary>
			public ClntGrpInfo GetClntGrpInfo(string clntGrpName)
			{
				// The ordering puts live rows (DELFLAG 0) before deleted ones, then lowest id
				// first. For example, with a deleted group 'Vip ' with id 3 and a live group 'VIP'
				// with id 7, a search for 'vip' returns id 7. A null name is sent as an empty
				// string.
				DataTable table = SADataBase.Select(
					"SELECT * FROM CLNTGRP WHERE UPPER(TRIM(CLNTGRPNAME)) = UPPER(TRIM(:CLNTGRPNAME)) ORDER BY DELFLAG, CLNTGRPID",
					SADataBase.P(Table, "CLNTGRPNAME", clntGrpName ?? ""));
				return table.Rows.Count == 0 ? new ClntGrpInfo() : Read(table.Rows[0]);
			}

			public int GetNewClntGrpId()
			{
				return SADataBase.NewId(Table, "CLNTGRPID");
			}

			public void Add(ClntGrpInfo info)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.ClntGrpForm, Permission.Create);
				// The name check and the INSERT run inside the staged delegate. The duplicate
				// check therefore sees the database as it is when the delegate runs, not as it was
				// when Add was called. The INSERT always writes DELFLAG as 0.
				owner.Stage(Table, delegate
				{
					CheckName(info);
					SADataBase.Execute(
						"INSERT INTO CLNTGRP (CLNTGRPID, CLNTGRPNAME, CLNTGRPMANUAL, CLNTGRPTYPE, DISCID, BONUSID, DELFLAG) " +
						"VALUES (:CLNTGRPID, :CLNTGRPNAME, :CLNTGRPMANUAL, :CLNTGRPTYPE, :DISCID, :BONUSID, 0)", Values(info));
				});
			}

			public void Modify(ClntGrpInfo info)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.ClntGrpForm, Permission.Modify);
				owner.Stage(Table, delegate
				{
					CheckName(info);
					// The Update helper always writes DELFLAG 0, so modifying a record also stores
					// it as not deleted.
					Update(info, 0);
				});
			}

			public void Restore(ClntGrpInfo info)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.ClntGrpForm, Permission.Delete);
				owner.Stage(Table, delegate
				{
					CheckName(info);
					// Restoring writes the edited fields and clears DELFLAG in one UPDATE, after
					// the same name check as Add and Modify.
					Update(info, 0);
				});
			}

			/// <summary>
			/// A group may keep its own name. Any other group with the same trimmed,
			/// case-insensitive name blocks the save, including a deleted one.
			/// </summary>
			private void CheckName(ClntGrpInfo info)
			{
				ClntGrpInfo other = GetClntGrpInfo(info.ClntGrpName);
				if (other.RecordWasFound && other.ClntGrpId != info.ClntGrpId)
					throw new ServerPolicyException("Группа клиентов с таким именем уже есть.");
			}

			private static void Update(ClntGrpInfo info, int delflag)
			{
				// Copies the shared parameter set into a list so DELFLAG can be added without
				// changing what Values returns for INSERT.
				System.Collections.Generic.List<DataProviders.QueryParam> values = new System.Collections.Generic.List<DataProviders.QueryParam>(Values(info));
				values.Add(SADataBase.P(Table, "DELFLAG", delflag));
				SADataBase.Execute(
					"UPDATE CLNTGRP SET CLNTGRPNAME = :CLNTGRPNAME, CLNTGRPMANUAL = :CLNTGRPMANUAL, CLNTGRPTYPE = :CLNTGRPTYPE, " +
					"DISCID = :DISCID, BONUSID = :BONUSID, DELFLAG = :DELFLAG WHERE CLNTGRPID = :CLNTGRPID", values.ToArray());
			}

			/// <summary>
			/// Booleans and the enum are sent as integers, and unset discount and bonus ids are
			/// sent as database NULL through SADataBase.Db. INSERT and UPDATE therefore get the
			/// same parameter names and values.
			/// </summary>
			private static DataProviders.QueryParam[] Values(ClntGrpInfo info)
			{
				return new DataProviders.QueryParam[]
				{
					SADataBase.P(Table, "CLNTGRPID", info.ClntGrpId),
					SADataBase.P(Table, "CLNTGRPNAME", info.ClntGrpName),
					SADataBase.P(Table, "CLNTGRPMANUAL", info.ClntGrpManual ? 1 : 0),
					SADataBase.P(Table, "CLNTGRPTYPE", (int)info.ClntGrpType),
					SADataBase.P(Table, "DISCID", SADataBase.Db(info.NullableDiscId)),
					SADataBase.P(Table, "BONUSID", SADataBase.Db(info.NullableBonusId))
				};
			}

			/// <summary>
			/// Builds a record from a CLNTGRP row. A NULL name becomes an empty string. DISCID and
			/// BONUSID are set only when present, so a NULL column leaves the matching IsDiscIdNull
			/// or IsBonusIdNull true.
			/// </summary>
			private static ClntGrpInfo Read(DataRow row)
			{
				ClntGrpInfo info = new ClntGrpInfo();
				info.RecordWasFound = true;
				info.ClntGrpId = SADataBase.ToInt(row["CLNTGRPID"]);
				info.ClntGrpName = SADataBase.ToStr(row["CLNTGRPNAME"]) ?? "";
				info.ClntGrpManual = SADataBase.ToInt(row["CLNTGRPMANUAL"]) != 0;
				// A NULL CLNTGRPTYPE is read as Usual, which is the same as the field default. Any
				// other integer is cast unchanged, even one that no enum member matches.
				info.ClntGrpType = row["CLNTGRPTYPE"] == DBNull.Value ? ClntGrpType.Usual : (ClntGrpType)SADataBase.ToInt(row["CLNTGRPTYPE"]);
				info.Delflag = SADataBase.ToInt(row["DELFLAG"]) != 0;
				int? discId = SADataBase.ToNullableInt(row["DISCID"]);
				if (discId.HasValue)
					info.DiscId = discId.Value;
				int? bonusId = SADataBase.ToNullableInt(row["BONUSID"]);
				if (bonusId.HasValue)
					info.BonusId = bonusId.Value;
				return info;
			}
		}

		/// <summary>Действующие записи справочника (код, имя) по имени: скидки, бонусы, точки продаж.</summary>
		private class ListPart : PartDomain, IUpdateClntGrpFormDiscDomain, IUpdateClntGrpFormShowDiscDomain,
			IUpdateClntGrpFormBonusDomain, IUpdateClntGrpFormShowBonusDomain, IUpdateClntGrpFormSareaDomain,
			IUpdateClntGrpFormShowSareaDomain
		{
			/// <summary>
			/// The three names fix which table this instance reads and which columns its Source
			/// has.
			/// </summary>
			private readonly string table;
			private readonly string idColumn;
			private readonly string nameColumn;
			private DataTable source;

			public ListPart(string table, string idColumn, string nameColumn)
			{
				this.table = table;
				this.idColumn = idColumn;
				this.nameColumn = nameColumn;
				source = new DataTable(table);
				source.Columns.Add(idColumn, typeof(int));
				source.Columns.Add(nameColumn, typeof(string));
			}

			/// <summary>
			/// Each lookup interface declares its own IShowDomain property with a different return
			/// type. Explicit implementations let one object answer all three with itself.
			/// </summary>
			IUpdateClntGrpFormShowDiscDomain IUpdateClntGrpFormDiscDomain.IShowDomain { get { return this; } }
			IUpdateClntGrpFormShowBonusDomain IUpdateClntGrpFormBonusDomain.IShowDomain { get { return this; } }
			IUpdateClntGrpFormShowSareaDomain IUpdateClntGrpFormSareaDomain.IShowDomain { get { return this; } }

			public DataTable Source { get { return source; } }
			public string DiscIdColumnName { get { return idColumn; } }
			public string DiscNameColumnName { get { return nameColumn; } }
			public string BonusIdColumnName { get { return idColumn; } }
			public string BonusNameColumnName { get { return nameColumn; } }
			public string SareaIdColumnName { get { return idColumn; } }
			public string SareaNameColumnName { get { return nameColumn; } }

			/// <summary>Все действующие записи; группа точек продаж по умолчанию их не делит.</summary>
			public void LoadNotDeletedData(int defSareaClntGrpId)
			{
				// The group id argument is ignored, and the same unfiltered list is loaded as in
				// the overload with no parameters.
				LoadNotDeletedData();
			}

			public void LoadNotDeletedData()
			{
				Inform("Загрузка данных...");
				// Reads only live rows, sorted by name and then by id, so rows with equal names
				// keep a stable order.
				DataTable loaded = SADataBase.Select(string.Format(
					"SELECT {0}, {1} FROM {2} WHERE DELFLAG = 0 ORDER BY {1}, {0}", idColumn, nameColumn, table));
				loaded.TableName = table;
				source = loaded;
				RaiseSourceUpdatingWasFinished();
			}
		}

		/// <summary>Скидка и бонус группы на точке продаж (SAREACLNTGRP).</summary>
		private class SareaClntGrpPart : PartDomain, IUpdateClntGrpFormSareaClntGrpDomain, IUpdateClntGrpFormShowSareaClntGrpDomain,
			IUpdateClntGrpFormAddSareaClntGrpDomain, IUpdateClntGrpFormDeleteSareaClntGrpDomain
		{
			private const string Table = "SAREACLNTGRP";
			/// <summary>
			/// Shared column list for both Clone and LoadDataIntoDataSet, so the empty schema table
			/// and the loaded table have the same columns.
			/// </summary>
			private const string Select = "SELECT CLNTGRPID, SAREAID, DISCID, BONUSID, DELFLAG, UPDATENUM FROM SAREACLNTGRP ";
			private readonly StagingDomain owner;
			/// <summary>
			/// Stays null until LoadDataIntoDataSet runs. Until then, every read of Source queries
			/// the database again for an empty table.
			/// </summary>
			private DataTable source;

			public SareaClntGrpPart(StagingDomain owner)
			{
				this.owner = owner;
			}

			public IUpdateClntGrpFormShowSareaClntGrpDomain IShowDomain { get { return this; } }
			public IUpdateClntGrpFormAddSareaClntGrpDomain IAddDomain { get { return this; } }
			public IUpdateClntGrpFormDeleteSareaClntGrpDomain IDeleteDomain { get { return this; } }

			/// <summary>
			/// Callers never get null. Before loading they receive a new empty table with the full
			/// schema.
			/// </summary>
			public DataTable Source { get { return source ?? Clone(); } }
			public string ClntGrpIdColumnName { get { return "CLNTGRPID"; } }
			public string SareaIdColumnName { get { return "SAREAID"; } }
			public string DiscIdColumnName { get { return "DISCID"; } }
			public string BonusIdColumnName { get { return "BONUSID"; } }
			public string DelflagColumnName { get { return "DELFLAG"; } }
			public string UpdateNumColumnName { get { return "UPDATENUM"; } }

			public DataTable Clone()
			{
				// The false condition returns no rows, but the columns and their types come from
				// the database. This yields the table shape without hard-coding it.
				DataTable table = SADataBase.Select(Select + "WHERE 1 = 0");
				table.TableName = Table;
				return table;
			}

			/// <summary>
			/// Loads deleted rows as well. The window can use the DELFLAG column to tell them
			/// apart. No finish event is raised here.
			/// </summary>
			public void LoadDataIntoDataSet(int clntGrpId)
			{
				Inform("Загрузка данных...");
				DataTable table = SADataBase.Select(Select + "WHERE CLNTGRPID = :CLNTGRPID ORDER BY SAREAID",
					SADataBase.P(Table, "CLNTGRPID", clntGrpId));
				table.TableName = Table;
				source = table;
			}

			/// <summary>Скидка и бонус группы на точке: запись добавляется или заменяется.</summary>
			public void Add(int clntGrpId, int sareaId, int? discId, int? bonusId)
			{
				owner.Stage(Table, delegate
				{
					// Deleting before inserting makes Add an upsert per group and point pair. An
					// existing row, live or soft-deleted, is physically removed and then inserted
					// again with DELFLAG 0 and the new ids, and UPDATENUM is not written.
					SADataBase.Execute("DELETE FROM SAREACLNTGRP WHERE CLNTGRPID = :CLNTGRPID AND SAREAID = :SAREAID",
						SADataBase.P(Table, "CLNTGRPID", clntGrpId), SADataBase.P(Table, "SAREAID", sareaId));
					SADataBase.Execute(
						"INSERT INTO SAREACLNTGRP (CLNTGRPID, SAREAID, DISCID, BONUSID, DELFLAG) " +
						"VALUES (:CLNTGRPID, :SAREAID, :DISCID, :BONUSID, 0)",
						SADataBase.P(Table, "CLNTGRPID", clntGrpId), SADataBase.P(Table, "SAREAID", sareaId),
						SADataBase.P(Table, "DISCID", SADataBase.Db(discId)), SADataBase.P(Table, "BONUSID", SADataBase.Db(bonusId)));
				});
			}

			public void Delete(int clntGrpId, int sareaId)
			{
				owner.Stage(Table, delegate
				{
					// This is a soft delete: the row stays and is only flagged. A later Add for
					// the same pair removes it and inserts a live row.
					SADataBase.Execute("UPDATE SAREACLNTGRP SET DELFLAG = 1 WHERE CLNTGRPID = :CLNTGRPID AND SAREAID = :SAREAID",
						SADataBase.P(Table, "CLNTGRPID", clntGrpId), SADataBase.P(Table, "SAREAID", sareaId));
				});
			}
		}
	}
}
