/*
 * Backs two windows over the NUMBERS table. The list window loads, counts, soft-deletes and
 * restores named numeric values. The edit window reads one record into a NumberInfo, looks a value
 * up by name, and adds or modifies records. Reads run immediately, while every write first demands
 * the user's permission and then queues its SQL through AddChange, so the checks inside the
 * delegate run when the change is applied. The list remembers its last query arguments so that
 * UpdateSource can repeat them.
 */
using System;
using System.Data;
using System.Windows.Forms;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>Числовое значение свойств (NUMBERS): запись окна изменения.</summary>
	[Serializable]
	public class NumberInfo
	{
		/// <summary>
		/// False on a new instance. GetNumberInfo returns such an instance when no name matches, so
		/// callers must test this flag before trusting the other fields.
		/// </summary>
		public bool RecordWasFound;
		public bool Delflag;
		public int NumberId;
		public string NumberName;
		public decimal NumberValue;
	}

	#region Interfaces of the numbers list window

	public interface INumbersFormShowNumbersDomain
	{
		DataTable Source { get; }
		string NumberIdColumnName { get; }
		string NumberNameColumnName { get; }
		string NumberValueColumnName { get; }
		int LoadData(int firstRecordsQuantity, bool deleted, string numberName);
		bool UpdateSource();
	}

	public interface INumbersFormDeleteNumbersDomain
	{
		void Delete(int numberId);
	}

	public interface INumbersFormRestoreNumbersDomain
	{
		void Restore(int numberId);
	}

	public interface INumbersFormNumbersDomain
	{
		event MethodInvoker SourceUpdatingWasStarted;
		event MethodInvoker SourceUpdatingWasFinished;
		event MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		INumbersFormShowNumbersDomain IShowDomain { get; }
		INumbersFormDeleteNumbersDomain IDeleteDomain { get; }
		INumbersFormRestoreNumbersDomain IRestoreDoamin { get; }
		IPermissions IPermissions { get; }
		int GetQuantityNotDeletedNumPropertyRecords(int numberId);
		int GetQuantityNumbersRecords(bool deleted, string numberName);
	}

	public interface INumbersFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		INumbersFormNumbersDomain INumbersDomain { get; }
		IUpdateNumbersFormDomain IUpdateNumbersFormDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	#region Interfaces of the number edit window

	public interface IUpdateNumbersFormShowNumbersDomain
	{
		NumberInfo Source { get; }
		void LoadRecordIntoDataSet(int numberId);
	}

	public interface IUpdateNumbersFormNumbersDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateNumbersFormShowNumbersDomain IShowDomain { get; }
		NumberInfo GetNumberInfo(string numberName);
		void Add(string numberName, decimal numberValue);
		void Modify(int numberId, string numberName, decimal numberValue);
	}

	public interface IUpdateNumbersFormDomain
	{
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IUpdateNumbersFormNumbersDomain INumbersDomain { get; }
		void Save();
		void Clear();
	}

	#endregion

	/// <summary>
	/// Окно числовых значений свойств: список NUMBERS (действующих или удалённых, с фильтром по
	/// началу имени и пределом числа строк), удаление и восстановление.
	/// </summary>
	internal class NumbersFormDomain : BaseDomain, INumbersFormDomain, INumbersFormNumbersDomain,
		INumbersFormShowNumbersDomain, INumbersFormDeleteNumbersDomain, INumbersFormRestoreNumbersDomain
	{
		private const string Table = "NUMBERS";
		private DataTable source = NewTable();
		/// <summary>
		/// These hold the arguments of the last LoadData. Before any load, UpdateSource reloads
		/// with quantity 1, active records and a null name, which becomes the pattern "%" and
		/// matches every name.
		/// </summary>
		private int lastQuantity = 1;
		private bool lastDeleted;
		private string lastName;

		public NumbersFormDomain()
			: base(Table)
		{
		}

		public INumbersFormNumbersDomain INumbersDomain { get { return this; } }
		public INumbersFormShowNumbersDomain IShowDomain { get { return this; } }
		public INumbersFormDeleteNumbersDomain IDeleteDomain { get { return this; } }
		public INumbersFormRestoreNumbersDomain IRestoreDoamin { get { return this; } }

		public IUpdateNumbersFormDomain IUpdateNumbersFormDomain
		{
			get { return new UpdateNumbersFormDomain(); }
		}

		public IPermissions IPermissions
		{
			get { return new Permissions(CurrentSAUser.Instance.GetPermissions(PermissionObject.NumbersForm)); }
		}

		public DataTable Source { get { return source; } }
		public string NumberIdColumnName { get { return "NUMBERID"; } }
		public string NumberNameColumnName { get { return "NUMBERNAME"; } }
		public string NumberValueColumnName { get { return "NUMBERVALUE"; } }

		/// <summary>Первые firstRecordsQuantity записей по имени; возвращает число загруженных.</summary>
		public int LoadData(int firstRecordsQuantity, bool deleted, string numberName)
		{
			Inform("Загрузка данных...");
			DataTable table = Select(deleted, numberName);
			DataTable result = NewTable();
			foreach (DataRow row in table.Rows)
			{
				// The limit is applied in memory after the full select, and a quantity of 0 or
				// less loads every row. For example, quantity 50 against 120 matches keeps the
				// first 50 by name and returns 50.
				if (firstRecordsQuantity > 0 && result.Rows.Count >= firstRecordsQuantity)
					break;
				// A null NUMBERVALUE is stored as 0, so Source never holds DBNull in the value
				// column.
				result.Rows.Add(row["NUMBERID"], row["NUMBERNAME"],
					row["NUMBERVALUE"] == DBNull.Value ? 0m : Convert.ToDecimal(row["NUMBERVALUE"]));
			}
			result.AcceptChanges();
			// The started event follows building the rows, so a failing query leaves the old
			// Source and the remembered filter in place.
			RaiseSourceUpdatingWasStarted();
			source = result;
			lastQuantity = firstRecordsQuantity;
			lastDeleted = deleted;
			lastName = numberName;
			RaiseSourceUpdatingWasFinished();
			return result.Rows.Count;
		}

		public bool UpdateSource()
		{
			LoadData(lastQuantity, lastDeleted, lastName);
			// True when the repeated load found any row; the count returned by LoadData is
			// discarded.
			return source.Rows.Count != 0;
		}

		public int GetQuantityNumbersRecords(bool deleted, string numberName)
		{
			// Counts every match without the row limit, so the result can exceed what LoadData
			// shows. For example, it returns 120 while the list holds 50. It runs the full select
			// just to count.
			return Select(deleted, numberName).Rows.Count;
		}

		public int GetQuantityNotDeletedNumPropertyRecords(int numberId)
		{
			return SADataBase.ToInt(SADataBase.Scalar(
				"SELECT COUNT(*) FROM NUMPROPERTY WHERE NUMBERID = :NUMBERID AND DELFLAG = 0",
				SADataBase.P("NUMPROPERTY", "NUMBERID", numberId)));
		}

		/// <summary>Значение, на которое ссылаются действующие свойства, не удаляется.</summary>
		public void Delete(int numberId)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.NumbersForm, Permission.Delete);
			AddChange(Table, delegate
			{
				// The usage check runs when the queued change is applied, not when Delete is
				// called.
				if (GetQuantityNotDeletedNumPropertyRecords(numberId) > 0)
					throw new ServerPolicyException("Значение используется свойствами и не может быть удалено.");
				SADataBase.Execute("UPDATE NUMBERS SET DELFLAG = 1 WHERE NUMBERID = :NUMBERID",
					SADataBase.P(Table, "NUMBERID", numberId));
			});
		}

		/// <summary>Значение не восстанавливается, если его имя уже носит действующее.</summary>
		public void Restore(int numberId)
		{
			// Restoring demands the Delete right, not Modify.
			CurrentSAUser.Instance.Demand(PermissionObject.NumbersForm, Permission.Delete);
			AddChange(Table, delegate
			{
				// Counts active rows whose name equals the restored record's name, using plain =
				// without the UPPER used by Select and GetNumberInfo. For example, restoring a
				// deleted "Weight" while an active "Weight" exists throws.
				int sameName = SADataBase.ToInt(SADataBase.Scalar(
					"SELECT COUNT(*) FROM NUMBERS n WHERE n.DELFLAG = 0 AND n.NUMBERNAME = (SELECT NUMBERNAME FROM NUMBERS WHERE NUMBERID = :NUMBERID)",
					SADataBase.P(Table, "NUMBERID", numberId)));
				if (sameName > 0)
					throw new ServerPolicyException("Действующее значение с таким именем уже есть.");
				SADataBase.Execute("UPDATE NUMBERS SET DELFLAG = 0 WHERE NUMBERID = :NUMBERID",
					SADataBase.P(Table, "NUMBERID", numberId));
			});
		}

		private static DataTable Select(bool deleted, string numberName)
		{
			// Matches names that start with numberName, case-insensitively through UPPER on both
			// sides; a null or empty name matches everything. Wildcards inside numberName, such as
			// % or _, are not escaped and act as patterns.
			return SADataBase.Select(
				"SELECT NUMBERID, NUMBERNAME, NUMBERVALUE FROM NUMBERS WHERE DELFLAG = :DELFLAG " +
				"AND UPPER(NUMBERNAME) LIKE UPPER(:NUMBERNAME) ORDER BY NUMBERNAME, NUMBERID",
				SADataBase.P(Table, "DELFLAG", deleted ? 1 : 0),
				SADataBase.P(Table, "NUMBERNAME", (numberName ?? "") + "%"));
		}

		/// <summary>Значение — decimal при любом типе поля в базе.</summary>
		private static DataTable NewTable()
		{
			// No primary key, unlike the nomenclature tables, so rows are found by position or by
			// scanning NUMBERID.
			DataTable table = new DataTable(Table);
			table.Columns.Add("NUMBERID", typeof(int));
			table.Columns.Add("NUMBERNAME", typeof(string));
			table.Columns.Add("NUMBERVALUE", typeof(decimal));
			return table;
		}
	}

	/// <summary>Окно изменения числового значения: запись, поиск по имени, добавление и изменение.</summary>
	internal class UpdateNumbersFormDomain : BaseDomain, IUpdateNumbersFormDomain, IUpdateNumbersFormNumbersDomain,
		IUpdateNumbersFormShowNumbersDomain
	{
		private const string Table = "NUMBERS";
		/// <summary>
		/// Holds RecordWasFound false until LoadRecordIntoDataSet succeeds.
		/// </summary>
		private NumberInfo source = new NumberInfo();

		public UpdateNumbersFormDomain()
			: base()
		{
		}

		public IUpdateNumbersFormNumbersDomain INumbersDomain { get { return this; } }
		public IUpdateNumbersFormShowNumbersDomain IShowDomain { get { return this; } }
		public NumberInfo Source { get { return source; } }

		public void LoadRecordIntoDataSet(int numberId)
		{
			Inform("Загрузка данных...");
			DataTable table = SADataBase.Select("SELECT * FROM NUMBERS WHERE NUMBERID = :NUMBERID",
				SADataBase.P(Table, "NUMBERID", numberId));
			// A missing row throws ServerPolicyException instead of returning an empty record.
			// Source then keeps its previous value.
			if (table.Rows.Count == 0)
				throw new ServerPolicyException("Значение не найдено: оно удалено другим пользователем.");
			source = Read(table.Rows[0]);
			RaiseSourceUpdatingWasFinished();
		}

		/// <summary>Значение с этим именем (без учёта регистра), удалённое тоже.</summary>
		public NumberInfo GetNumberInfo(string numberName)
		{
			// Ordering by DELFLAG and then NUMBERID puts an active record first when active and
			// deleted records share the name. Among records of the same kind, the lowest id wins.
			DataTable table = SADataBase.Select(
				"SELECT * FROM NUMBERS WHERE UPPER(NUMBERNAME) = UPPER(:NUMBERNAME) ORDER BY DELFLAG, NUMBERID",
				SADataBase.P(Table, "NUMBERNAME", numberName ?? ""));
			return table.Rows.Count == 0 ? new NumberInfo() : Read(table.Rows[0]);
		}

		public void Add(string numberName, decimal numberValue)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.NumbersForm, Permission.Create);
			// The id is obtained immediately, outside the queued change, and the insert runs later
			// with that id.
			int numberId = SADataBase.NewId(Table, "NUMBERID");
			AddChange(Table, delegate
			{
				SADataBase.Execute(
					"INSERT INTO NUMBERS (NUMBERID, NUMBERNAME, NUMBERVALUE, DELFLAG) VALUES (:NUMBERID, :NUMBERNAME, :NUMBERVALUE, 0)",
					SADataBase.P(Table, "NUMBERID", numberId),
					SADataBase.P(Table, "NUMBERNAME", numberName),
					SADataBase.P(Table, "NUMBERVALUE", numberValue));
			});
		}

		public void Modify(int numberId, string numberName, decimal numberValue)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.NumbersForm, Permission.Modify);
			AddChange(Table, delegate
			{
				SADataBase.Execute(
					"UPDATE NUMBERS SET NUMBERNAME = :NUMBERNAME, NUMBERVALUE = :NUMBERVALUE WHERE NUMBERID = :NUMBERID",
					SADataBase.P(Table, "NUMBERID", numberId),
					SADataBase.P(Table, "NUMBERNAME", numberName),
					SADataBase.P(Table, "NUMBERVALUE", numberValue));
			});
		}

		/// <summary>
		/// Builds a found record from a row regardless of provider types. Any nonzero DELFLAG means
		/// deleted, a null name becomes an empty string, and a null value becomes 0.
		/// </summary>
		private static NumberInfo Read(DataRow row)
		{
			NumberInfo info = new NumberInfo();
			info.RecordWasFound = true;
			info.NumberId = SADataBase.ToInt(row["NUMBERID"]);
			info.Delflag = SADataBase.ToInt(row["DELFLAG"]) != 0;
			info.NumberName = SADataBase.ToStr(row["NUMBERNAME"]) ?? "";
			info.NumberValue = row["NUMBERVALUE"] == DBNull.Value ? 0m : Convert.ToDecimal(row["NUMBERVALUE"]);
			return info;
		}
	}
}
