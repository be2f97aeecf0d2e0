/*
 * Serves three windows over BINARYDATA. One BinaryDataFormDomain handles both the list window and
 * the choice window, and the edit window's UpdateBinaryDataFormDomain queues inserts and updates
 * through a private part. The list side loads rows of one deletion state whose name contains a
 * filter, optionally capped, and remembers those arguments so that UpdateSource can repeat the
 * load. Deletes and restores are queued with AddChange and edits with owner.Stage. The in-use and
 * unique-name checks run inside those delegates, while permission demands run at once; name
 * lookups also see deleted rows.
 */
using System;
using System.Data;
using System.Windows.Forms;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>Двоичные данные (BINARYDATA): картинка, отчёт FastReport, шаблон чека или файл.</summary>
	[Serializable]
	public class BinaryDataInfo
	{
		public bool RecordWasFound;
		public bool Delflag;
		/// <summary>
		/// -1 marks an instance that was not filled from a row.
		/// </summary>
		public int BinaryDataId = -1;
		public string BinaryDataName = "";
		/// <summary>
		/// This is null when the stored value is NULL or nothing was loaded, which is what
		/// IsBinaryDataValueNull reports.
		/// </summary>
		public byte[] BinaryDataValue;

		public bool IsBinaryDataValueNull { get { return BinaryDataValue == null; } }
	}

	#region Interfaces of the binary data list window

	public interface IBinaryDataFormShowBinaryDataDomain
	{
		DataTable Source { get; }
		string BinaryDataIdColumnName { get; }
		string BinaryDataNameColumnName { get; }
		string BinaryDataValueColumnName { get; }
		/// <summary>Загружает не больше maxRecords записей (0 — все) с именем, содержащим filter; возвращает их число.</summary>
		int LoadData(int maxRecords, bool deleted, string filter);
		bool UpdateSource();
	}

	public interface IBinaryDataFormDeleteBinaryDataDomain
	{
		void Delete(int binaryDataId);
	}

	public interface IBinaryDataFormRestoreBinaryDataDomain
	{
		void Restore(int binaryDataId);
	}

	public interface IBinaryDataFormBinaryDataDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IBinaryDataFormShowBinaryDataDomain IShowDomain { get; }
		IBinaryDataFormDeleteBinaryDataDomain IDeleteDomain { get; }
		IBinaryDataFormRestoreBinaryDataDomain IRestoreDoamin { get; }
		IPermissions IPermissions { get; }
		int GetQuantityNotDeletedBinPropertyRecords(int binaryDataId);
		int GetQuantityBinaryDataRecords(bool deleted, string filter);
	}

	public interface IBinaryDataFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IBinaryDataFormBinaryDataDomain IBinaryDataDomain { get; }
		IUpdateBinaryDataFormDomain IUpdateBinaryDataFormDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	#region Interfaces of the binary data choice window

	public interface IChooseBinaryDataFormShowBinaryDataDomain
	{
		DataTable Source { get; }
		string BinaryDataIdColumnName { get; }
		string BinaryDataNameColumnName { get; }
		string BinaryDataValueColumnName { get; }
		/// <summary>Столбец DELFLAG (smallint).</summary>
		string BinaryDataDelflagColumnName { get; }
		int LoadData(int maxRecords, bool deleted, string filter);
	}

	public interface IChooseBinaryDataFormBinaryDataDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IChooseBinaryDataFormShowBinaryDataDomain IShowDomain { get; }
		int GetQuantityOfBinaryDataRecords(bool deleted, string filter);
	}

	public interface IChooseBinaryDataFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IChooseBinaryDataFormBinaryDataDomain IBinaryDataDomain { get; }
		void Clear();
	}

	#endregion

	#region Interfaces of the binary data edit window

	public interface IUpdateBinaryDataFormShowBinaryDataDomain
	{
		BinaryDataInfo Source { get; }
		void LoadRecordIntoDataSet(int binaryDataId);
	}

	public interface IUpdateBinaryDataFormAddBinaryDataDomain
	{
		void Add(string binaryDataName, byte[] binaryDataValue);
	}

	public interface IUpdateBinaryDataFormModifyBinaryDataDomain
	{
		void Modify(int binaryDataId, string binaryDataName, byte[] binaryDataValue);
	}

	public interface IUpdateBinaryDataFormBinaryDataDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateBinaryDataFormShowBinaryDataDomain IShowDomain { get; }
		IUpdateBinaryDataFormAddBinaryDataDomain IAddDomain { get; }
		IUpdateBinaryDataFormModifyBinaryDataDomain IModifyDomain { get; }
		BinaryDataInfo GetBinaryDataInfoByBinaryDataName(string binaryDataName);
	}

	public interface IUpdateBinaryDataFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateBinaryDataFormBinaryDataDomain IBinaryDataDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	/// <summary>
	/// Окно двоичных данных и окно их выбора: действующие или удалённые записи BINARYDATA по части
	/// имени, удаление (запись, на которую не ссылаются действующие свойства BINPROPERTY) и
	/// восстановление.
	/// </summary>
	internal class BinaryDataFormDomain : BaseDomain, IBinaryDataFormDomain, IBinaryDataFormBinaryDataDomain,
		IBinaryDataFormShowBinaryDataDomain, IBinaryDataFormDeleteBinaryDataDomain, IBinaryDataFormRestoreBinaryDataDomain,
		IChooseBinaryDataFormDomain, IChooseBinaryDataFormBinaryDataDomain, IChooseBinaryDataFormShowBinaryDataDomain
	{
		private const string Table = "BINARYDATA";
		/// <summary>
		/// Starts as an empty table with the four columns the views bind to, so Source has its
		/// schema before the first load. LoadData later replaces it with the query result.
		/// </summary>
		private DataTable source;
		/// <summary>
		/// These hold the arguments of the last LoadData, which UpdateSource replays; the filter is
		/// stored already trimmed.
		/// </summary>
		private int loadedMaxRecords;
		private bool deletedAreLoaded;
		private string loadedFilter = "";

		public BinaryDataFormDomain()
			: base(Table)
		{
			source = new DataTable(Table);
			source.Columns.Add("BINARYDATAID", typeof(int));
			source.Columns.Add("BINARYDATANAME", typeof(string));
			source.Columns.Add("BINARYDATAVALUE", typeof(byte[]));
			source.Columns.Add("DELFLAG", typeof(short));
		}

		public IBinaryDataFormBinaryDataDomain IBinaryDataDomain { get { return this; } }
		/// <summary>
		/// Both window interfaces declare IBinaryDataDomain with different return types, so the
		/// choice-window one is implemented explicitly. Both return this object and share its
		/// Source.
		/// </summary>
		IChooseBinaryDataFormBinaryDataDomain IChooseBinaryDataFormDomain.IBinaryDataDomain { get { return this; } }
		public IBinaryDataFormShowBinaryDataDomain IShowDomain { get { return this; } }
		/// <summary>
		/// The same applies to IShowDomain: the list and choice windows see the same loaded table
		/// and state.
		/// </summary>
		IChooseBinaryDataFormShowBinaryDataDomain IChooseBinaryDataFormBinaryDataDomain.IShowDomain { get { return this; } }
		public IBinaryDataFormDeleteBinaryDataDomain IDeleteDomain { get { return this; } }
		public IBinaryDataFormRestoreBinaryDataDomain IRestoreDoamin { get { return this; } }

		public IUpdateBinaryDataFormDomain IUpdateBinaryDataFormDomain
		{
			// Returns a new edit domain on every access, so keep the reference, since another
			// access sees nothing staged.
			get { return new UpdateBinaryDataFormDomain(); }
		}

		public IPermissions IPermissions
		{
			get { return new Permissions(CurrentSAUser.Instance.GetPermissions(PermissionObject.BinaryData)); }
		}

		public DataTable Source { get { return source; } }
		public string BinaryDataIdColumnName { get { return "BINARYDATAID"; } }
		public string BinaryDataNameColumnName { get { return "BINARYDATANAME"; } }
		public string BinaryDataValueColumnName { get { return "BINARYDATAVALUE"; } }
		public string BinaryDataDelflagColumnName { get { return "DELFLAG"; } }

		public int LoadData(int maxRecords, bool deleted, string filter)
		{
			Inform("Загрузка данных...");
			// null becomes "", which after the % wrapping in FilterParams matches every name,
			// including NULL names through COALESCE.
			filter = filter == null ? "" : filter.Trim();
			// CAST returns DELFLAG as smallint, matching the short column in the constructor's
			// schema.
			string sql = "SELECT BINARYDATAID, BINARYDATANAME, BINARYDATAVALUE, CAST(DELFLAG AS smallint) AS DELFLAG FROM BINARYDATA " +
				"WHERE DELFLAG = :DELFLAG AND UPPER(COALESCE(BINARYDATANAME, '')) LIKE UPPER(:BINARYDATANAME) ORDER BY BINARYDATANAME, BINARYDATAID";
			// A maxRecords of 0 or less adds no LIMIT, and 50 gives at most the first 50 rows by
			// name and then id. The value is an int, so the concatenation adds only digits.
			if (maxRecords > 0)
				sql += " LIMIT " + maxRecords;
			DataTable table = SADataBase.Select(sql, FilterParams(deleted, filter));
			table.TableName = Table;
			// The query has already finished here. If it threw, source and the remembered
			// arguments keep their old values and no event is raised.
			RaiseSourceUpdatingWasStarted();
			source = table;
			loadedMaxRecords = maxRecords;
			deletedAreLoaded = deleted;
			loadedFilter = filter;
			RaiseSourceUpdatingWasFinished();
			return source.Rows.Count;
		}

		public bool UpdateSource()
		{
			// Returns false when nothing matches any more, for example after deleting the last row
			// of a filtered list.
			LoadData(loadedMaxRecords, deletedAreLoaded, loadedFilter);
			return source.Rows.Count != 0;
		}

		/// <summary>
		/// Applies the same trimmed, escaped filter as LoadData but no limit, so it gives the full
		/// count that a capped load may cut short.
		/// </summary>
		public int GetQuantityBinaryDataRecords(bool deleted, string filter)
		{
			return SADataBase.ToInt(SADataBase.Scalar(
				"SELECT COUNT(*) FROM BINARYDATA WHERE DELFLAG = :DELFLAG AND UPPER(COALESCE(BINARYDATANAME, '')) LIKE UPPER(:BINARYDATANAME)",
				FilterParams(deleted, filter == null ? "" : filter.Trim())));
		}

		/// <summary>
		/// The choice window's name for the same count.
		/// </summary>
		public int GetQuantityOfBinaryDataRecords(bool deleted, string filter)
		{
			return GetQuantityBinaryDataRecords(deleted, filter);
		}

		public int GetQuantityNotDeletedBinPropertyRecords(int binaryDataId)
		{
			// Counts active BINPROPERTY rows that refer to the record; properties with DELFLAG set
			// do not block Delete.
			return SADataBase.ToInt(SADataBase.Scalar(
				"SELECT COUNT(*) FROM BINPROPERTY WHERE BINARYDATAID = :BINARYDATAID AND DELFLAG = 0",
				SADataBase.P("BINPROPERTY", "BINARYDATAID", binaryDataId)));
		}

		public void Delete(int binaryDataId)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.BinaryData, Permission.Delete);
			AddChange(Table, delegate
			{
				// Checked when the delegate runs, so it sees the reference count at that moment.
				if (GetQuantityNotDeletedBinPropertyRecords(binaryDataId) > 0)
					throw new ServerPolicyException("Данные используются в свойствах товаров.");
				SetDelflag(binaryDataId, 1);
			});
		}

		public void Restore(int binaryDataId)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.BinaryData, Permission.Delete);
			// Restore clears the flag without any check.
			AddChange(Table, delegate { SetDelflag(binaryDataId, 0); });
		}

		private static void SetDelflag(int binaryDataId, int delflag)
		{
			SADataBase.Execute("UPDATE BINARYDATA SET DELFLAG = :DELFLAG WHERE BINARYDATAID = :BINARYDATAID",
				SADataBase.P(Table, "DELFLAG", delflag), SADataBase.P(Table, "BINARYDATAID", binaryDataId));
		}

		private static QueryParam[] FilterParams(bool deleted, string filter)
		{
			// A backslash is put before each backslash, percent sign and underscore, with
			// backslashes handled first so the added ones are not doubled again. The text is then
			// wrapped in %, so the filter "50%_a" becomes "%50\%\_a%".
			string pattern = "%" + filter.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_") + "%";
			return new QueryParam[]
			{
				SADataBase.P(Table, "DELFLAG", deleted ? 1 : 0),
				SADataBase.P(Table, "BINARYDATANAME", pattern)
			};
		}
	}

	/// <summary>Окно добавления и изменения двоичных данных; имя уникально.</summary>
	internal class UpdateBinaryDataFormDomain : StagingDomain, IUpdateBinaryDataFormDomain
	{
		/// <summary>
		/// The part holds the edit state; this owner supplies Stage, and it gets Save and Clear
		/// from StagingDomain.
		/// </summary>
		private readonly BinaryDataPart binaryDataPart;

		public UpdateBinaryDataFormDomain()
		{
			binaryDataPart = new BinaryDataPart(this);
		}

		public IUpdateBinaryDataFormBinaryDataDomain IBinaryDataDomain { get { return binaryDataPart; } }

		private class BinaryDataPart : PartDomain, IUpdateBinaryDataFormBinaryDataDomain, IUpdateBinaryDataFormShowBinaryDataDomain,
			IUpdateBinaryDataFormAddBinaryDataDomain, IUpdateBinaryDataFormModifyBinaryDataDomain
		{
			private const string Table = "BINARYDATA";
			private readonly StagingDomain owner;
			/// <summary>
			/// This is an unfound info with id -1 until LoadRecordIntoDataSet reads a row.
			/// </summary>
			private BinaryDataInfo source = new BinaryDataInfo();

			public BinaryDataPart(StagingDomain owner)
			{
				this.owner = owner;
			}

			public IUpdateBinaryDataFormShowBinaryDataDomain IShowDomain { get { return this; } }
			public IUpdateBinaryDataFormAddBinaryDataDomain IAddDomain { get { return this; } }
			public IUpdateBinaryDataFormModifyBinaryDataDomain IModifyDomain { get { return this; } }
			public BinaryDataInfo Source { get { return source; } }

			public void LoadRecordIntoDataSet(int binaryDataId)
			{
				Inform("Загрузка данных...");
				// No DELFLAG filter, so a deleted record can be opened. A missing id leaves an
				// unfound info with id -1, and SourceUpdatingWasFinished is raised either way.
				DataTable table = SADataBase.Select("SELECT * FROM BINARYDATA WHERE BINARYDATAID = :BINARYDATAID",
					SADataBase.P(Table, "BINARYDATAID", binaryDataId));
				source = table.Rows.Count == 0 ? new BinaryDataInfo() : Read(table.Rows[0]);
				RaiseSourceUpdatingWasFinished();
			}

			/// <summary>Запись с этим именем (без учёта регистра и пробелов по краям), удалённая тоже.</summary>
			public BinaryDataInfo GetBinaryDataInfoByBinaryDataName(string binaryDataName)
			{
				// Ordering by DELFLAG and then BINARYDATAID returns the active record first when
				// an active and a deleted one share a name.
				DataTable table = SADataBase.Select(
					"SELECT * FROM BINARYDATA WHERE UPPER(TRIM(BINARYDATANAME)) = UPPER(TRIM(:BINARYDATANAME)) ORDER BY DELFLAG, BINARYDATAID",
					SADataBase.P(Table, "BINARYDATANAME", binaryDataName ?? ""));
				return table.Rows.Count == 0 ? new BinaryDataInfo() : Read(table.Rows[0]);
			}

			public void Add(string binaryDataName, byte[] binaryDataValue)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.BinaryData, Permission.Create);
				// The new id is drawn now and captured by the delegate. Because CheckName compares
				// against it, any existing record with that name, deleted ones included, blocks
				// the insert.
				int id = SADataBase.NewId(Table, "BINARYDATAID");
				owner.Stage(Table, delegate
				{
					CheckName(id, binaryDataName);
					SADataBase.Execute(
						"INSERT INTO BINARYDATA (BINARYDATAID, BINARYDATANAME, BINARYDATAVALUE, DELFLAG) VALUES (:BINARYDATAID, :BINARYDATANAME, :BINARYDATAVALUE, 0)",
						SADataBase.P(Table, "BINARYDATAID", id),
						SADataBase.P(Table, "BINARYDATANAME", binaryDataName),
						SADataBase.P(Table, "BINARYDATAVALUE", binaryDataValue));
				});
			}

			public void Modify(int binaryDataId, string binaryDataName, byte[] binaryDataValue)
			{
				CurrentSAUser.Instance.Demand(PermissionObject.BinaryData, Permission.Modify);
				owner.Stage(Table, delegate
				{
					CheckName(binaryDataId, binaryDataName);
					// The name and the value are both written, so a caller changing only the name
					// must pass the current value back.
					SADataBase.Execute(
						"UPDATE BINARYDATA SET BINARYDATANAME = :BINARYDATANAME, BINARYDATAVALUE = :BINARYDATAVALUE WHERE BINARYDATAID = :BINARYDATAID",
						SADataBase.P(Table, "BINARYDATANAME", binaryDataName),
						SADataBase.P(Table, "BINARYDATAVALUE", binaryDataValue),
						SADataBase.P(Table, "BINARYDATAID", binaryDataId));
				});
			}

			private void CheckName(int binaryDataId, string binaryDataName)
			{
				BinaryDataInfo other = GetBinaryDataInfoByBinaryDataName(binaryDataName);
				// Excluding the record's own id lets Modify keep its name; for Add the id is new,
				// so every match throws.
				if (other.RecordWasFound && other.BinaryDataId != binaryDataId)
					throw new ServerPolicyException("Данные с таким именем уже есть.");
			}

			private static BinaryDataInfo Read(DataRow row)
			{
				BinaryDataInfo info = new BinaryDataInfo();
				info.RecordWasFound = true;
				info.BinaryDataId = SADataBase.ToInt(row["BINARYDATAID"]);
				info.BinaryDataName = SADataBase.ToStr(row["BINARYDATANAME"]) ?? "";
				// DBNull becomes null rather than an empty array, which is what
				// IsBinaryDataValueNull tests.
				info.BinaryDataValue = row["BINARYDATAVALUE"] == DBNull.Value ? null : (byte[])row["BINARYDATAVALUE"];
				info.Delflag = SADataBase.ToInt(row["DELFLAG"]) != 0;
				return info;
			}
		}
	}
}
