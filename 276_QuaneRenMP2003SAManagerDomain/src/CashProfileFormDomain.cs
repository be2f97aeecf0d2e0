/*
 * Backs the cash profile list window and the profile editor with database reads and queued writes.
 * The interfaces split each window's needs into show, delete, restore, add, modify and update
 * facets, and the internal classes implement them mostly by returning themselves.
 * CashProfileFormDomain lists CASHPROFILE rows by DELFLAG and queues soft delete and restore
 * through AddChange. UpdateCashProfileFormDomain owns five ParameterDomain instances, one per
 * key/value table, and a SysLogProfileDomain, and these hand their writes to the owner's
 * AddParameterChange rather than their own queue. Each write copies its inputs into locals at call
 * time and wraps the SQL in a delegate, so duplicate-name checks run only when that delegate runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.Domain
{
	#region Interfaces of the cash profile list window

	/// <summary>
	/// View of the list grid: the id and name column names are exposed as properties so the window
	/// binds by name, and they match the aliases selected in Load.
	/// </summary>
	public interface ICashProfileFormShowCashProfileDomain
	{
		DataTable Source { get; }
		string CashProfileIdColumnName { get; }
		string CashProfileNameColumnName { get; }
		void LoadNotDeletedData();
		void LoadDeletedData();
		/// <summary>
		/// Reloads whichever set (active or deleted) was loaded last and returns true only when the
		/// reloaded table has at least one row.
		/// </summary>
		bool UpdateSource();
	}

	public interface ICashProfileFormDeleteCashProfileDomain
	{
		void Delete(int cashProfileId);
	}

	public interface ICashProfileFormRestoreCashProfileDomain
	{
		void Restore(int cashProfileId);
	}

	/// <summary>
	/// Facade for the list window; in CashProfileFormDomain every facet property returns the same
	/// object, so they all share one Source and one change queue.
	/// </summary>
	public interface ICashProfileFormCashProfileDomain
	{
		/// <summary>
		/// Raised just before Load swaps the Source reference, paired with
		/// SourceUpdatingWasFinished just after it.
		/// </summary>
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		ICashProfileFormShowCashProfileDomain IShow { get; }
		ICashProfileFormDeleteCashProfileDomain IDelete { get; }
		ICashProfileFormRestoreCashProfileDomain IRestore { get; }
		IPermissions IPermissions { get; }
	}

	/// <summary>
	/// CashProfileFormDomain declares neither Save, Clear nor this event, so they are supplied by
	/// BaseDomain members.
	/// </summary>
	public interface ICashProfileFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		ICashProfileFormCashProfileDomain ICashProfileDomain { get; }
		/// <summary>
		/// Each read of this property builds a new editor domain with its own empty change queue.
		/// </summary>
		IUpdateCashProfileFormDomain IUpdateCashProfileFormDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	#region Interfaces of the cash profile editor

	/// <summary>
	/// Editor view of one CASHPROFILE record held as a CashProfileInfo rather than a table.
	/// </summary>
	public interface IUpdateCashProfileFormShowCashProfileDomain
	{
		CashProfileInfo Source { get; }
		void LoadRecordIntoDataSet(int cashProfileId);
	}

	public interface IUpdateCashProfileFormAddCashProfileDomain
	{
		/// <summary>
		/// The id comes from SADataBase.NewId; Add takes the id from the info it is given, so the
		/// caller sets it before calling Add.
		/// </summary>
		int GetNewCashProfileId();
		void Add(CashProfileInfo cashProfileInfo);
	}

	public interface IUpdateCashProfileFormModifyCashProfileDomain
	{
		void Modify(CashProfileInfo cashProfileInfo);
	}

	public interface IUpdateCashProfileFormCashProfileDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateCashProfileFormShowCashProfileDomain IShowDomain { get; }
		IUpdateCashProfileFormAddCashProfileDomain IAddDomain { get; }
		IUpdateCashProfileFormModifyCashProfileDomain IModifyDomain { get; }
		/// <summary>
		/// Looks up by name ignoring case and surrounding spaces, deleted profiles included.
		/// </summary>
		CashProfileInfo GetCashProfileInfo(string cashProfileName);
	}

	/// <summary>
	/// Integer parameter view; the lookup methods turn stored integer values into articles, account
	/// types and payment schemes for display.
	/// </summary>
	public interface IUpdateCashProfileFormShowCashProfilePvgDomain
	{
		DataTable Source { get; }
		string CashProfilePvgKeyColumnName { get; }
		string CashProfilePvgValueColumnName { get; }
		void LoadDataIntoDataSet(int cashProfileId);
		ArticleInformation GetArticleInformation(int artId);
		AccountType[] GetAccountTypes();
		AccountType GetAccountType(int accountTypeId);
		PaymentScheme[] GetPaymentSchemes();
		PaymentScheme GetPaymentScheme(int paymentSchemeId);
	}

	public interface IUpdateCashProfileFormUpdateCashProfilePvgDomain
	{
		/// <summary>
		/// The enum key is stored as its int value in the key column.
		/// </summary>
		void Update(int cashProfileId, CashPvg key, int value);
	}

	public interface IUpdateCashProfileFormCashProfilePvgDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateCashProfileFormShowCashProfilePvgDomain IShowDomain { get; }
		IUpdateCashProfileFormUpdateCashProfilePvgDomain IUpdateDomain { get; }
	}

	public interface IUpdateCashProfileFormShowCashProfileSPvgDomain
	{
		DataTable Source { get; }
		string CashProfileSPvgKeyColumnName { get; }
		string CashProfileSPvgValueColumnName { get; }
		void LoadDataIntoDataSet(int cashProfileId);
	}

	public interface IUpdateCashProfileFormUpdateCashProfileSPvgDomain
	{
		/// <summary>
		/// A null value removes the stored row and inserts nothing.
		/// </summary>
		void Update(int cashProfileId, CashSPvg key, string value);
	}

	public interface IUpdateCashProfileFormCashProfileSPvgDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateCashProfileFormShowCashProfileSPvgDomain IShowDomain { get; }
		IUpdateCashProfileFormUpdateCashProfileSPvgDomain IUpdateDomain { get; }
	}

	public interface IUpdateCashProfileFormShowCashProfileBPvgDomain
	{
		DataTable Source { get; }
		string CashProfileBPvgKeyColumnName { get; }
		string CashProfileBPvgValueColumnName { get; }
		void LoadDataIntoDataSet(int cashProfileId);
	}

	public interface IUpdateCashProfileFormUpdateCashProfileBPvgDomain
	{
		/// <summary>
		/// As with strings, a null array removes the row without inserting a new one.
		/// </summary>
		void Update(int cashProfileId, CashBPvg key, byte[] value);
	}

	public interface IUpdateCashProfileFormCashProfileBPvgDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateCashProfileFormShowCashProfileBPvgDomain IShowDomain { get; }
		IUpdateCashProfileFormUpdateCashProfileBPvgDomain IUpdateDomain { get; }
	}

	public interface IUpdateCashProfileFormShowCashProfileColorDomain
	{
		DataTable Source { get; }
		string CashProfileColorKeyColumnName { get; }
		string CashProfileColorValueColumnName { get; }
		void LoadDataIntoDataSet(int cashProfileId);
	}

	public interface IUpdateCashProfileFormUpdateCashProfileColorDomain
	{
		/// <summary>
		/// The colour is stored as the int from Color.ToArgb.
		/// </summary>
		void Update(int cashProfileId, UserColors key, Color value);
	}

	public interface IUpdateCashProfileFormCashProfileColorDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateCashProfileFormShowCashProfileColorDomain IShowDomain { get; }
		IUpdateCashProfileFormUpdateCashProfileColorDomain IUpdateDomain { get; }
	}

	public interface IUpdateCashProfileFormShowCashProfileKeyDomain
	{
		DataTable Source { get; }
		string CashProfileKeyKeyColumnName { get; }
		string CashProfileKeyValueColumnName { get; }
		void LoadDataIntoDataSet(int cashProfileId);
	}

	public interface IUpdateCashProfileFormUpdateCashProfileKeyDomain
	{
		void Update(int cashProfileId, FastKeys key, int value);
	}

	public interface IUpdateCashProfileFormCashProfileKeyDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateCashProfileFormShowCashProfileKeyDomain IShowDomain { get; }
		IUpdateCashProfileFormUpdateCashProfileKeyDomain IUpdateDomain { get; }
	}

	/// <summary>
	/// LoadDataIntoDataSet always fills the event list, even when no SYSLOGPROFILE row has that id.
	/// </summary>
	public interface IUpdateCashProfileFormShowSysLogProfileDomain
	{
		SysLogProfileInfo Source { get; }
		void LoadDataIntoDataSet(int sysLogProfileId);
	}

	public interface IUpdateCashProfileFormAddSysLogProfileDomain
	{
		void Add(SysLogProfileInfo sysLogProfileInfo);
	}

	public interface IUpdateCashProfileFormModifySysLogProfileDomain
	{
		void Modify(SysLogProfileInfo sysLogProfileInfo);
	}

	public interface IUpdateCashProfileFormSysLogProfileDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateCashProfileFormShowSysLogProfileDomain IShowDomain { get; }
		IUpdateCashProfileFormAddSysLogProfileDomain IAddDomain { get; }
		IUpdateCashProfileFormModifySysLogProfileDomain IModifyDomain { get; }
		/// <summary>
		/// Returns a fresh id from SADataBase.NewId, for use by Add.
		/// </summary>
		int GetLatesttSysLogProfileId();
	}

	/// <summary>
	/// Editor facade; all child facets queue into this object's changes, so one Save covers
	/// profile, parameters and log profile.
	/// </summary>
	public interface IUpdateCashProfileFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateCashProfileFormCashProfileDomain ICashProfileDomain { get; }
		IUpdateCashProfileFormCashProfilePvgDomain ICashProfilePvgDomain { get; }
		IUpdateCashProfileFormCashProfileSPvgDomain ICashProfileSPvgDomain { get; }
		IUpdateCashProfileFormCashProfileBPvgDomain ICashProfileBPvgDomain { get; }
		IUpdateCashProfileFormCashProfileColorDomain ICashProfileColorDomain { get; }
		IUpdateCashProfileFormCashProfileKeyDomain ICashProfileKeyDomain { get; }
		IUpdateCashProfileFormSysLogProfileDomain ISysLogProfileDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	/// <summary>
	/// Окно кассовых профилей: список действующих или удалённых профилей (CASHPROFILE), удаление и
	/// восстановление.
	/// </summary>
	internal class CashProfileFormDomain : BaseDomain, ICashProfileFormDomain, ICashProfileFormCashProfileDomain,
		ICashProfileFormShowCashProfileDomain, ICashProfileFormDeleteCashProfileDomain, ICashProfileFormRestoreCashProfileDomain
	{
		private const string Table = "CASHPROFILE";
		/// <summary>
		/// Starts as an empty table with no columns; Load replaces the reference each time, so a
		/// holder of the old table keeps stale rows until it rereads Source.
		/// </summary>
		private DataTable source = new DataTable(Table);
		/// <summary>
		/// False until a load says otherwise, so UpdateSource before any load shows the active
		/// profiles.
		/// </summary>
		private bool deletedAreLoaded;

		public CashProfileFormDomain()
			: base(Table)
		{
		}

		public ICashProfileFormCashProfileDomain ICashProfileDomain { get { return this; } }
		public ICashProfileFormShowCashProfileDomain IShow { get { return this; } }
		public ICashProfileFormDeleteCashProfileDomain IDelete { get { return this; } }
		public ICashProfileFormRestoreCashProfileDomain IRestore { get { return this; } }

		/// <summary>Окно изменения профиля: свой домен на каждое открытие.</summary>
		public IUpdateCashProfileFormDomain IUpdateCashProfileFormDomain
		{
			// Callers keep the returned object; a second get gives a separate domain whose queued
			// changes are not shared.
			get { return new UpdateCashProfileFormDomain(); }
		}

		public IPermissions IPermissions
		{
			// Built fresh from the current user on every read, so permission changes show on the
			// next access.
			get { return new Permissions(CurrentSAUser.Instance.GetPermissions(PermissionObject.CashProfileForm)); }
		}

		public DataTable Source { get { return source; } }
		public string CashProfileIdColumnName { get { return "CASHPROFILEID"; } }
		public string CashProfileNameColumnName { get { return "CASHPROFILENAME"; } }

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
			// Example: after the last active profile is deleted and the list reloaded, this
			// returns false.
			return source.Rows.Count != 0;
		}

		private void Load(bool deleted)
		{
			Inform("Загрузка данных...");
			// DELFLAG 1 marks deleted rows and 0 active ones; ordering by id after name keeps
			// profiles with equal names in a fixed order.
			DataTable table = SADataBase.Select(
				"SELECT CASHPROFILEID, CASHPROFILENAME FROM CASHPROFILE WHERE DELFLAG = :DELFLAG ORDER BY CASHPROFILENAME, CASHPROFILEID",
				SADataBase.P(Table, "DELFLAG", deleted ? 1 : 0));
			// Renamed so the replacement table keeps the same name as the initial one.
			table.TableName = Table;
			// Listeners are told before the reference changes and after, so a bound grid can
			// suspend binding while the table is swapped.
			RaiseSourceUpdatingWasStarted();
			source = table;
			// Set only after Select returned, so a failing select leaves both source and the flag
			// as they were.
			deletedAreLoaded = deleted;
			RaiseSourceUpdatingWasFinished();
		}

		/// <summary>Профиль действующей точки продаж не удаляется.</summary>
		public void Delete(int cashProfileId)
		{
			// Permission is checked when the method is called, before the change is queued.
			CurrentSAUser.Instance.Demand(PermissionObject.CashProfileForm, Permission.Delete);
			AddChange(Table, delegate
			{
				// Counts only active sales areas using this profile; deleted SAREA rows do not
				// block. Example: two active SAREA rows give 2 and the delete is refused.
				int sareas = SADataBase.ToInt(SADataBase.Scalar(
					"SELECT COUNT(*) FROM SAREA WHERE CASHPROFILEID = :CASHPROFILEID AND DELFLAG = 0",
					SADataBase.P("SAREA", "CASHPROFILEID", cashProfileId)));
				if (sareas > 0)
					throw new ServerPolicyException("Профиль кассы связан с действующими точками продаж и не может быть удалён.");
				// Soft delete: the row stays and Restore can bring it back.
				SADataBase.Execute("UPDATE CASHPROFILE SET DELFLAG = 1 WHERE CASHPROFILEID = :CASHPROFILEID",
					SADataBase.P(Table, "CASHPROFILEID", cashProfileId));
			});
		}

		/// <summary>Профиль не восстанавливается, если его имя уже носит действующий профиль.</summary>
		public void Restore(int cashProfileId)
		{
			// Restore is guarded by the same Delete permission as Delete.
			CurrentSAUser.Instance.Demand(PermissionObject.CashProfileForm, Permission.Delete);
			AddChange(Table, delegate
			{
				// The subquery fetches the restored profile's own name; that profile has DELFLAG
				// 1, so it never counts itself. The comparison is exact, unlike
				// GetCashProfileInfo: an active "Main " does not block restoring "Main". An
				// unknown id gives a NULL name, a count of 0 and an UPDATE that touches no row.
				int sameName = SADataBase.ToInt(SADataBase.Scalar(
					"SELECT COUNT(*) FROM CASHPROFILE c WHERE c.DELFLAG = 0 AND c.CASHPROFILENAME = " +
					"(SELECT CASHPROFILENAME FROM CASHPROFILE WHERE CASHPROFILEID = :CASHPROFILEID)",
					SADataBase.P(Table, "CASHPROFILEID", cashProfileId)));
				if (sameName > 0)
					throw new ServerPolicyException("Действующий профиль кассы с таким именем уже есть.");
				SADataBase.Execute("UPDATE CASHPROFILE SET DELFLAG = 0 WHERE CASHPROFILEID = :CASHPROFILEID",
					SADataBase.P(Table, "CASHPROFILEID", cashProfileId));
			});
		}
	}

	/// <summary>
	/// Окно изменения кассового профиля: запись CASHPROFILE, его параметры CASHPROFILEPVG (CashPvg, целые),
	/// CASHPROFILESPVG (CashSPvg, строки), CASHPROFILEBPVG (CashBPvg, двоичные), цвета CASHPROFILECOLOR,
	/// быстрые клавиши CASHPROFILEKEY и профиль журналирования SYSLOGPROFILE/SYSLOGPROFILEEVENT. Все изменения
	/// пишутся одной транзакцией при Save.
	/// </summary>
	internal class UpdateCashProfileFormDomain : BaseDomain, IUpdateCashProfileFormDomain,
		IUpdateCashProfileFormCashProfileDomain, IUpdateCashProfileFormShowCashProfileDomain,
		IUpdateCashProfileFormAddCashProfileDomain, IUpdateCashProfileFormModifyCashProfileDomain
	{
		private const string Table = "CASHPROFILE";
		/// <summary>
		/// Empty until LoadRecordIntoDataSet replaces it.
		/// </summary>
		private CashProfileInfo source = new CashProfileInfo();
		private readonly ParameterDomain pvg;
		private readonly ParameterDomain spvg;
		private readonly ParameterDomain bpvg;
		private readonly ParameterDomain color;
		private readonly ParameterDomain key;
		private readonly SysLogProfileDomain sysLog;

		/// <summary>
		/// Unlike the list domain, no table name is passed to the base constructor.
		/// </summary>
		public UpdateCashProfileFormDomain()
			: base()
		{
			// The key and value column names are also used as SQL parameter names inside
			// ParameterDomain.
			pvg = new ParameterDomain(this, "CASHPROFILEPVG", "CASHPROFILEPVGKEY", "CASHPROFILEPVGVALUE");
			spvg = new ParameterDomain(this, "CASHPROFILESPVG", "CASHPROFILESPVGKEY", "CASHPROFILESPVGVALUE");
			bpvg = new ParameterDomain(this, "CASHPROFILEBPVG", "CASHPROFILEBPVGKEY", "CASHPROFILEBPVGVALUE");
			color = new ParameterDomain(this, "CASHPROFILECOLOR", "CASHPROFILECOLORKEY", "CASHPROFILECOLORVALUE");
			key = new ParameterDomain(this, "CASHPROFILEKEY", "CASHPROFILEKEYKEY", "CASHPROFILEKEYVALUE");
			sysLog = new SysLogProfileDomain(this);
		}

		public IUpdateCashProfileFormCashProfileDomain ICashProfileDomain { get { return this; } }
		/// <summary>
		/// The same ParameterDomain class serves all five parameter facets; only the table and
		/// column names differ.
		/// </summary>
		public IUpdateCashProfileFormCashProfilePvgDomain ICashProfilePvgDomain { get { return pvg; } }
		public IUpdateCashProfileFormCashProfileSPvgDomain ICashProfileSPvgDomain { get { return spvg; } }
		public IUpdateCashProfileFormCashProfileBPvgDomain ICashProfileBPvgDomain { get { return bpvg; } }
		public IUpdateCashProfileFormCashProfileColorDomain ICashProfileColorDomain { get { return color; } }
		public IUpdateCashProfileFormCashProfileKeyDomain ICashProfileKeyDomain { get { return key; } }
		public IUpdateCashProfileFormSysLogProfileDomain ISysLogProfileDomain { get { return sysLog; } }

		public IUpdateCashProfileFormShowCashProfileDomain IShowDomain { get { return this; } }
		public IUpdateCashProfileFormAddCashProfileDomain IAddDomain { get { return this; } }
		public IUpdateCashProfileFormModifyCashProfileDomain IModifyDomain { get { return this; } }

		public CashProfileInfo Source { get { return source; } }

		/// <summary>Отложенное изменение от доменов параметров: пишется при Save вместе с профилем.</summary>
		internal void AddParameterChange(string table, Action change)
		{
			AddChange(table, change);
		}

		internal void RaiseInform(string message)
		{
			Inform(message);
		}

		public void LoadRecordIntoDataSet(int cashProfileId)
		{
			// No DELFLAG filter: a deleted profile still loads, with Delflag set to true.
			DataTable table = SADataBase.Select(
				"SELECT * FROM CASHPROFILE WHERE CASHPROFILEID = :CASHPROFILEID", SADataBase.P(Table, "CASHPROFILEID", cashProfileId));
			// A missing row throws rather than leaving the previous source in place.
			if (table.Rows.Count == 0)
				throw new ServerPolicyException("Профиль кассы не найден: он удалён другим пользователем.");
			source = ReadCashProfile(table.Rows[0]);
			RaiseSourceUpdatingWasFinished();
		}

		/// <summary>Профиль с этим именем (без учёта регистра и пробелов по краям), удалённый тоже.</summary>
		public CashProfileInfo GetCashProfileInfo(string cashProfileName)
		{
			// Active rows sort before deleted ones, then by lowest id. Example: active id 7 "Main"
			// and deleted id 3 "main " both match "MAIN", and id 7 is returned.
			DataTable table = SADataBase.Select(
				"SELECT * FROM CASHPROFILE WHERE UPPER(TRIM(CASHPROFILENAME)) = UPPER(TRIM(:CASHPROFILENAME)) ORDER BY DELFLAG, CASHPROFILEID",
				SADataBase.P(Table, "CASHPROFILENAME", cashProfileName ?? ""));
			// The returned fresh info never has RecordWasFound set to true.
			if (table.Rows.Count == 0)
				return new CashProfileInfo();
			return ReadCashProfile(table.Rows[0]);
		}

		public int GetNewCashProfileId()
		{
			return SADataBase.NewId(Table, "CASHPROFILEID");
		}

		public void Add(CashProfileInfo cashProfileInfo)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.CashProfileForm, Permission.Create);
			// Values are copied into locals now, so later edits to cashProfileInfo do not change
			// what the delegate writes.
			int id = cashProfileInfo.CashProfileId;
			string name = cashProfileInfo.CashProfileName;
			// An unset log profile is bound as null so the column is written empty.
			object sysLogProfileId = cashProfileInfo.IsSysLogProfileIdNull ? null : (object)cashProfileInfo.SysLogProfileId;
			AddChange(Table, delegate
			{
				// GetCashProfileInfo includes deleted profiles, so Add also refuses a name held
				// only by a deleted profile.
				if (GetCashProfileInfo(name).RecordWasFound)
					throw new ServerPolicyException("Профиль кассы с таким именем уже есть.");
				SADataBase.Execute(
					"INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME, SYSLOGPROFILEID, DELFLAG) " +
					"VALUES (:CASHPROFILEID, :CASHPROFILENAME, :SYSLOGPROFILEID, 0)",
					SADataBase.P(Table, "CASHPROFILEID", id),
					SADataBase.P(Table, "CASHPROFILENAME", name),
					SADataBase.P(Table, "SYSLOGPROFILEID", sysLogProfileId));
			});
		}

		public void Modify(CashProfileInfo cashProfileInfo)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.CashProfileForm, Permission.Modify);
			int id = cashProfileInfo.CashProfileId;
			string name = cashProfileInfo.CashProfileName;
			object sysLogProfileId = cashProfileInfo.IsSysLogProfileIdNull ? null : (object)cashProfileInfo.SysLogProfileId;
			AddChange(Table, delegate
			{
				CashProfileInfo other = GetCashProfileInfo(name);
				// The profile's own row is excluded. Example: renaming id 5 from "Main" to "MAIN"
				// finds id 5 itself and is allowed.
				if (other.RecordWasFound && other.CashProfileId != id)
					throw new ServerPolicyException("Профиль кассы с таким именем уже есть.");
				SADataBase.Execute(
					"UPDATE CASHPROFILE SET CASHPROFILENAME = :CASHPROFILENAME, SYSLOGPROFILEID = :SYSLOGPROFILEID " +
					"WHERE CASHPROFILEID = :CASHPROFILEID",
					SADataBase.P(Table, "CASHPROFILENAME", name),
					SADataBase.P(Table, "SYSLOGPROFILEID", sysLogProfileId),
					SADataBase.P(Table, "CASHPROFILEID", id));
			});
		}

		private static CashProfileInfo ReadCashProfile(DataRow row)
		{
			CashProfileInfo info = new CashProfileInfo();
			// Marks the info as read from the database, which GetCashProfileInfo callers test.
			info.RecordWasFound = true;
			info.CashProfileId = SADataBase.ToInt(row["CASHPROFILEID"]);
			// A null name becomes an empty string so callers never see null.
			info.CashProfileName = SADataBase.ToStr(row["CASHPROFILENAME"]) ?? "";
			info.Delflag = SADataBase.ToInt(row["DELFLAG"]) != 0;
			int? sysLogProfileId = SADataBase.ToNullableInt(row["SYSLOGPROFILEID"]);
			// When the column is null the property is left untouched.
			if (sysLogProfileId.HasValue)
				info.SysLogProfileId = sysLogProfileId.Value;
			return info;
		}

		/// <summary>
		/// Resets each child domain's own state before the owner's.
		/// </summary>
		public override void Clear()
		{
			pvg.Clear();
			spvg.Clear();
			bpvg.Clear();
			color.Clear();
			key.Clear();
			sysLog.Clear();
			base.Clear();
		}

		/// <summary>
		/// Параметры профиля одной таблицы (CASHPROFILEID, ключ, значение): чтение и запись ключа
		/// (строка заменяется; значение null удаляет параметр).
		/// </summary>
		private class ParameterDomain : BaseDomain,
			IUpdateCashProfileFormCashProfilePvgDomain, IUpdateCashProfileFormShowCashProfilePvgDomain, IUpdateCashProfileFormUpdateCashProfilePvgDomain,
			IUpdateCashProfileFormCashProfileSPvgDomain, IUpdateCashProfileFormShowCashProfileSPvgDomain, IUpdateCashProfileFormUpdateCashProfileSPvgDomain,
			IUpdateCashProfileFormCashProfileBPvgDomain, IUpdateCashProfileFormShowCashProfileBPvgDomain, IUpdateCashProfileFormUpdateCashProfileBPvgDomain,
			IUpdateCashProfileFormCashProfileColorDomain, IUpdateCashProfileFormShowCashProfileColorDomain, IUpdateCashProfileFormUpdateCashProfileColorDomain,
			IUpdateCashProfileFormCashProfileKeyDomain, IUpdateCashProfileFormShowCashProfileKeyDomain, IUpdateCashProfileFormUpdateCashProfileKeyDomain
		{
			private readonly UpdateCashProfileFormDomain owner;
			private readonly string table;
			private readonly string keyColumn;
			private readonly string valueColumn;
			/// <summary>
			/// Starts with an int key column and an object value column so binding before a load
			/// sees the expected columns; a load replaces it with the table the query returns.
			/// </summary>
			private DataTable source;
			/// <summary>
			/// Caches filled by GetAccountTypes and GetPaymentSchemes and used by the single-item
			/// lookups.
			/// </summary>
			private List<AccountType> accountTypes;
			private List<PaymentScheme> paymentSchemes;

			public ParameterDomain(UpdateCashProfileFormDomain owner, string table, string keyColumn, string valueColumn)
				: base()
			{
				this.owner = owner;
				this.table = table;
				this.keyColumn = keyColumn;
				this.valueColumn = valueColumn;
				source = new DataTable(table);
				source.Columns.Add(keyColumn, typeof(int));
				source.Columns.Add(valueColumn, typeof(object));
			}

			public DataTable Source { get { return source; } }

			/// <summary>
			/// Explicit implementations are needed because each facade interface declares
			/// IShowDomain and IUpdateDomain with its own type; all of them return this.
			/// </summary>
			IUpdateCashProfileFormShowCashProfilePvgDomain IUpdateCashProfileFormCashProfilePvgDomain.IShowDomain { get { return this; } }
			IUpdateCashProfileFormUpdateCashProfilePvgDomain IUpdateCashProfileFormCashProfilePvgDomain.IUpdateDomain { get { return this; } }
			IUpdateCashProfileFormShowCashProfileSPvgDomain IUpdateCashProfileFormCashProfileSPvgDomain.IShowDomain { get { return this; } }
			IUpdateCashProfileFormUpdateCashProfileSPvgDomain IUpdateCashProfileFormCashProfileSPvgDomain.IUpdateDomain { get { return this; } }
			IUpdateCashProfileFormShowCashProfileBPvgDomain IUpdateCashProfileFormCashProfileBPvgDomain.IShowDomain { get { return this; } }
			IUpdateCashProfileFormUpdateCashProfileBPvgDomain IUpdateCashProfileFormCashProfileBPvgDomain.IUpdateDomain { get { return this; } }
			IUpdateCashProfileFormShowCashProfileColorDomain IUpdateCashProfileFormCashProfileColorDomain.IShowDomain { get { return this; } }
			IUpdateCashProfileFormUpdateCashProfileColorDomain IUpdateCashProfileFormCashProfileColorDomain.IUpdateDomain { get { return this; } }
			IUpdateCashProfileFormShowCashProfileKeyDomain IUpdateCashProfileFormCashProfileKeyDomain.IShowDomain { get { return this; } }
			IUpdateCashProfileFormUpdateCashProfileKeyDomain IUpdateCashProfileFormCashProfileKeyDomain.IUpdateDomain { get { return this; } }

			/// <summary>
			/// Every column-name property returns the same pair given to the constructor, whichever
			/// interface it is read through.
			/// </summary>
			public string CashProfilePvgKeyColumnName { get { return keyColumn; } }
			public string CashProfilePvgValueColumnName { get { return valueColumn; } }
			public string CashProfileSPvgKeyColumnName { get { return keyColumn; } }
			public string CashProfileSPvgValueColumnName { get { return valueColumn; } }
			public string CashProfileBPvgKeyColumnName { get { return keyColumn; } }
			public string CashProfileBPvgValueColumnName { get { return valueColumn; } }
			public string CashProfileColorKeyColumnName { get { return keyColumn; } }
			public string CashProfileColorValueColumnName { get { return valueColumn; } }
			public string CashProfileKeyKeyColumnName { get { return keyColumn; } }
			public string CashProfileKeyValueColumnName { get { return valueColumn; } }

			public void LoadDataIntoDataSet(int cashProfileId)
			{
				Inform("Загрузка данных...");
				// Table and column names are joined into the SQL from constructor strings; only
				// the profile id is bound as a parameter. Only active rows are read, ordered by
				// key.
				DataTable data = SADataBase.Select(
					"SELECT " + keyColumn + ", " + valueColumn + " FROM " + table +
					" WHERE CASHPROFILEID = :CASHPROFILEID AND DELFLAG = 0 ORDER BY " + keyColumn,
					SADataBase.P(table, "CASHPROFILEID", cashProfileId));
				data.TableName = table;
				source = data;
				// Only the finished event is raised here, with no started event before the swap.
				RaiseSourceUpdatingWasFinished();
			}

			public void Update(int cashProfileId, CashPvg key, int value)
			{
				Write(cashProfileId, (int)key, value);
			}

			public void Update(int cashProfileId, CashSPvg key, string value)
			{
				Write(cashProfileId, (int)key, value);
			}

			public void Update(int cashProfileId, CashBPvg key, byte[] value)
			{
				Write(cashProfileId, (int)key, value);
			}

			/// <summary>Цвет хранится как ARGB (Color.ToArgb), так его читает окно.</summary>
			public void Update(int cashProfileId, UserColors key, Color value)
			{
				// Example: Color.Red gives ARGB 0xFFFF0000, stored as the int -65536.
				Write(cashProfileId, (int)key, value.ToArgb());
			}

			public void Update(int cashProfileId, FastKeys key, int value)
			{
				Write(cashProfileId, (int)key, value);
			}

			/// <summary>
			/// Works as delete-then-insert; the DELETE has no DELFLAG filter, so soft-deleted rows
			/// for the key go too and the insert cannot duplicate a key.
			/// </summary>
			private void Write(int cashProfileId, int key, object value)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.CashProfileForm, Permission.Modify);
				// Queued in the owner, so the parameter write is held with the profile's own
				// changes.
				owner.AddParameterChange(table, delegate
				{
					SADataBase.Execute(
						"DELETE FROM " + table + " WHERE CASHPROFILEID = :CASHPROFILEID AND " + keyColumn + " = :" + keyColumn,
						SADataBase.P(table, "CASHPROFILEID", cashProfileId),
						SADataBase.P(table, keyColumn, key));
					// Only the string and byte-array overloads can pass null; boxed ints and ARGB
					// values never do.
					if (value == null)
						return;
					SADataBase.Execute(
						"INSERT INTO " + table + " (CASHPROFILEID, " + keyColumn + ", " + valueColumn + ", DELFLAG) " +
						"VALUES (:CASHPROFILEID, :" + keyColumn + ", :" + valueColumn + ", 0)",
						SADataBase.P(table, "CASHPROFILEID", cashProfileId),
						SADataBase.P(table, keyColumn, key),
						SADataBase.P(table, valueColumn, value));
				});
			}

			public ArticleInformation GetArticleInformation(int artId)
			{
				DataTable data = SADataBase.Select("SELECT ARTID, ARTCODE, ARTNAME FROM ART WHERE ARTID = :ARTID",
					SADataBase.P("ART", "ARTID", artId));
				// Returns null when no ART row has that id; deleted articles are not filtered out.
				if (data.Rows.Count == 0)
					return null;
				DataRow row = data.Rows[0];
				return new ArticleInformation(SADataBase.ToInt(row["ARTID"]), SADataBase.ToInt(row["ARTCODE"]),
					SADataBase.ToStr(row["ARTNAME"]));
			}

			public AccountType[] GetAccountTypes()
			{
				List<AccountType> list = new List<AccountType>();
				foreach (DataRow row in SADataBase.Select(
					"SELECT ACCOUNTTYPEID, ACCOUNTTYPENAME, ACCOUNTTYPEVALUE FROM ACCOUNTTYPE WHERE DELFLAG = 0 ORDER BY ACCOUNTTYPENAME").Rows)
				{
					AccountType accountType = new AccountType();
					accountType.Id = SADataBase.ToInt(row["ACCOUNTTYPEID"]);
					accountType.Name = SADataBase.ToStr(row["ACCOUNTTYPENAME"]);
					accountType.TypeValue = SADataBase.ToInt(row["ACCOUNTTYPEVALUE"]);
					list.Add(accountType);
				}
				// Every call reloads and replaces the cache.
				accountTypes = list;
				return list.ToArray();
			}

			/// <summary>Тип счёта из списка, что дал GetAccountTypes (его выбирает список окна).</summary>
			public AccountType GetAccountType(int accountTypeId)
			{
				// Loads the cache on first use; later lookups reuse it until GetAccountTypes runs
				// again. Find returns null for an unknown id.
				if (accountTypes == null)
					GetAccountTypes();
				return accountTypes.Find(delegate(AccountType a) { return a.Id == accountTypeId; });
			}

			public PaymentScheme[] GetPaymentSchemes()
			{
				List<PaymentScheme> list = new List<PaymentScheme>();
				// Grouping by id gives one entry per scheme even if several active rows share it,
				// named by the greatest name.
				foreach (DataRow row in SADataBase.Select(
					"SELECT PAYMENTSCHEMEID, MAX(PAYMENTSCHEMENAME) AS PAYMENTSCHEMENAME FROM PAYMENTSCHEME WHERE DELFLAG = 0 GROUP BY PAYMENTSCHEMEID ORDER BY PAYMENTSCHEMEID").Rows)
				{
					PaymentScheme scheme = new PaymentScheme();
					scheme.Id = SADataBase.ToInt(row["PAYMENTSCHEMEID"]);
					scheme.Name = SADataBase.ToStr(row["PAYMENTSCHEMENAME"]);
					list.Add(scheme);
				}
				paymentSchemes = list;
				return list.ToArray();
			}

			public PaymentScheme GetPaymentScheme(int paymentSchemeId)
			{
				if (paymentSchemes == null)
					GetPaymentSchemes();
				return paymentSchemes.Find(delegate(PaymentScheme p) { return p.Id == paymentSchemeId; });
			}
		}

		/// <summary>
		/// Профиль журналирования (SYSLOGPROFILE: имя и тип) и его события (SYSLOGPROFILEEVENT: код события
		/// CashDeskEvents и признак записи).
		/// </summary>
		private class SysLogProfileDomain : BaseDomain, IUpdateCashProfileFormSysLogProfileDomain,
			IUpdateCashProfileFormShowSysLogProfileDomain, IUpdateCashProfileFormAddSysLogProfileDomain,
			IUpdateCashProfileFormModifySysLogProfileDomain
		{
			private const string ProfileTable = "SYSLOGPROFILE";
			private const string EventTable = "SYSLOGPROFILEEVENT";
			private readonly UpdateCashProfileFormDomain owner;
			private SysLogProfileInfo source;

			public SysLogProfileDomain(UpdateCashProfileFormDomain owner)
				: base()
			{
				this.owner = owner;
				source = new SysLogProfileInfo();
				// Before any load every cash desk event is listed as logged.
				source.SysLogEvents = AllEvents(null);
			}

			public IUpdateCashProfileFormShowSysLogProfileDomain IShowDomain { get { return this; } }
			public IUpdateCashProfileFormAddSysLogProfileDomain IAddDomain { get { return this; } }
			public IUpdateCashProfileFormModifySysLogProfileDomain IModifyDomain { get { return this; } }

			public SysLogProfileInfo Source { get { return source; } }

			public int GetLatesttSysLogProfileId()
			{
				return SADataBase.NewId(ProfileTable, "SYSLOGPROFILEID");
			}

			public void LoadDataIntoDataSet(int sysLogProfileId)
			{
				DataTable data = SADataBase.Select(
					"SELECT * FROM SYSLOGPROFILE WHERE SYSLOGPROFILEID = :SYSLOGPROFILEID",
					SADataBase.P(ProfileTable, "SYSLOGPROFILEID", sysLogProfileId));
				SysLogProfileInfo info = new SysLogProfileInfo();
				if (data.Rows.Count != 0)
				{
					info.RecordWasFound = true;
					info.SysLogProfileId = sysLogProfileId;
					info.SysLogProfileName = SADataBase.ToStr(data.Rows[0]["SYSLOGPROFILENAME"]) ?? "";
					info.SysLogProfileType = (SysLogProfileType)SADataBase.ToInt(data.Rows[0]["SYSLOGPROFILETYPE"]);
				}
				// The indexer overwrites, so if two rows share an EVENTCODE the last one read
				// wins.
				Dictionary<int, bool> logged = new Dictionary<int, bool>();
				foreach (DataRow row in SADataBase.Select(
					"SELECT EVENTCODE, ISLOGGED FROM SYSLOGPROFILEEVENT WHERE SYSLOGPROFILEID = :SYSLOGPROFILEID AND DELFLAG = 0",
					SADataBase.P(EventTable, "SYSLOGPROFILEID", sysLogProfileId)).Rows)
					logged[SADataBase.ToInt(row["EVENTCODE"])] = SADataBase.ToInt(row["ISLOGGED"]) != 0;
				info.SysLogEvents = AllEvents(logged);
				source = info;
				RaiseSourceUpdatingWasFinished();
			}

			/// <summary>События кассы (CashDeskEvents); без сохранённого выбора пишется каждое.</summary>
			private static List<SysLogEventInfo> AllEvents(Dictionary<int, bool> logged)
			{
				List<SysLogEventInfo> events = new List<SysLogEventInfo>();
				foreach (CashDeskEvents e in Enum.GetValues(typeof(CashDeskEvents)))
				{
					SysLogEventInfo info = new SysLogEventInfo();
					info.EventCode = (int)e;
					info.EventName = e.ToString();
					bool isLogged;
					info.IsLogged = logged == null || !logged.TryGetValue((int)e, out isLogged) || isLogged;
					events.Add(info);
				}
				return events;
			}

			public void Add(SysLogProfileInfo info)
			{
				Write(info, true);
			}

			public void Modify(SysLogProfileInfo info)
			{
				Write(info, false);
			}

			private void Write(SysLogProfileInfo info, bool isNew)
			{
				int id = info.SysLogProfileId;
				string name = info.SysLogProfileName;
				int type = (int)info.SysLogProfileType;
				// The list is copied now, so adding or removing items later does not change what
				// is written; the SysLogEventInfo objects are shared, so later edits to their
				// fields still are.
				List<SysLogEventInfo> events = new List<SysLogEventInfo>(info.SysLogEvents ?? new List<SysLogEventInfo>());
				owner.AddParameterChange(ProfileTable, delegate
				{
					// isNew picks INSERT for Add and UPDATE for Modify; both bind the same three
					// parameters.
					SADataBase.Execute(isNew
						? "INSERT INTO SYSLOGPROFILE (SYSLOGPROFILEID, SYSLOGPROFILENAME, SYSLOGPROFILETYPE, DELFLAG) " +
						  "VALUES (:SYSLOGPROFILEID, :SYSLOGPROFILENAME, :SYSLOGPROFILETYPE, 0)"
						: "UPDATE SYSLOGPROFILE SET SYSLOGPROFILENAME = :SYSLOGPROFILENAME, SYSLOGPROFILETYPE = :SYSLOGPROFILETYPE " +
						  "WHERE SYSLOGPROFILEID = :SYSLOGPROFILEID",
						SADataBase.P(ProfileTable, "SYSLOGPROFILEID", id),
						SADataBase.P(ProfileTable, "SYSLOGPROFILENAME", name),
						SADataBase.P(ProfileTable, "SYSLOGPROFILETYPE", type));
					// All event rows for the profile are removed and rewritten. An empty event
					// list leaves none, and a later load then treats every event as logged.
					SADataBase.Execute("DELETE FROM SYSLOGPROFILEEVENT WHERE SYSLOGPROFILEID = :SYSLOGPROFILEID",
						SADataBase.P(EventTable, "SYSLOGPROFILEID", id));
					foreach (SysLogEventInfo e in events)
						SADataBase.Execute(
							"INSERT INTO SYSLOGPROFILEEVENT (SYSLOGPROFILEID, EVENTCODE, ISLOGGED, DELFLAG) " +
							"VALUES (:SYSLOGPROFILEID, :EVENTCODE, :ISLOGGED, 0)",
							SADataBase.P(EventTable, "SYSLOGPROFILEID", id),
							SADataBase.P(EventTable, "EVENTCODE", e.EventCode),
							SADataBase.P(EventTable, "ISLOGGED", e.IsLogged ? 1 : 0));
				});
			}
		}
	}
}
