/*
 * Runs list windows over single tables that share one shape: a numeric key, edit columns, a
 * DELFLAG and, for some tables, a SAREAID sales point. One DirectoryFormDomain class is set up per
 * table through parallel arrays of columns and types, a permission object, unique columns and
 * usage-count queries, which the static factories and the profile subclass supply. Load fills
 * Source with live or deleted rows between start and finish events. Add, Modify, Delete and
 * Restore demand a right at once and hand their checks and SQL to AddChange as delegates; the
 * profile subclass also replaces a profile's SAUSERPVG rows in the same way.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;

namespace QuaneRen.MP2003.SAManager.Domain
{
	#region Interfaces of the directory windows

	/// <summary>
	/// Окно справочника (единицы, тары, отделы, принтеры, группы принтеров, группы свойств, строки,
	/// пользователи, профили): список записей, добавление, изменение, удаление, восстановление.
	/// Поля окна изменения — EditColumnNames (первое — наименование); значения передаются в том же
	/// порядке.
	/// </summary>
	public interface IDirectoryFormDomain
	{
		event System.Windows.Forms.MethodInvoker SourceUpdatingWasStarted;
		event System.Windows.Forms.MethodInvoker SourceUpdatingWasFinished;
		event System.Windows.Forms.MethodInvoker InterfaceNeedToUpdateSource;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		DataTable Source { get; }
		string IdColumnName { get; }
		string[] EditColumnNames { get; }
		/// <summary>Тип значения поля: typeof(int) или typeof(string).</summary>
		Type GetColumnType(string columnName);
		/// <summary>Выбор значения поля (ключ — ID, имя — NAME) или null, если поле вводится.</summary>
		DataTable GetChoices(string columnName);
		IPermissions IPermissions { get; }
		/// <summary>Точка продаж окна (отделы, группы принтеров); без неё список пуст.</summary>
		int? SareaId { get; set; }
		bool UsesSarea { get; }
		void LoadNotDeletedData();
		void LoadDeletedData();
		bool UpdateSource();
		/// <summary>Запись по ключу или null.</summary>
		DataRow GetRecord(int id);
		/// <summary>Ключ новой записи; запись пишет Save.</summary>
		int Add(object[] values);
		void Modify(int id, object[] values);
		void Delete(int id);
		void Restore(int id);
		void Save();
		void Clear();
	}

	public interface IUnitFormDomain : IDirectoryFormDomain { }
	public interface ITareFormDomain : IDirectoryFormDomain { }
	public interface ISDeptFormDomain : IDirectoryFormDomain { }
	public interface IPrnFormDomain : IDirectoryFormDomain { }
	public interface IPrnGrpFormDomain : IDirectoryFormDomain { }
	public interface IPropertyGrpFormDomain : IDirectoryFormDomain { }
	public interface IStringsFormDomain : IDirectoryFormDomain { }
	public interface ISaUserFormDomain : IDirectoryFormDomain { }

	/// <summary>Профили пользователей и их права (SAUSERPVG: ключ — PermissionObject, значение — флаги Permission).</summary>
	public interface ISaUserProfileFormDomain : IDirectoryFormDomain
	{
		Dictionary<int, int> GetRights(int profileId);
		void SetRights(int profileId, Dictionary<int, int> rights);
	}

	#endregion

	/// <summary>
	/// Справочник одной таблицы: ключ из PKHOLDER, наименование не повторяется среди неудалённых
	/// записей (у точки продаж — в её пределах), удаление — DELFLAG, запись, что используют другие
	/// таблицы, не удаляется.
	/// </summary>
	internal class DirectoryFormDomain : BaseDomain, IUnitFormDomain, ITareFormDomain, ISDeptFormDomain, IPrnFormDomain,
		IPrnGrpFormDomain, IPropertyGrpFormDomain, IStringsFormDomain, ISaUserFormDomain
	{
		protected readonly string table;
		private readonly string idColumn;
		/// <summary>
		/// Edit columns in window order; values arrays use the same order and length, and the first
		/// column is the sort key.
		/// </summary>
		private readonly string[] columns;
		/// <summary>
		/// Parallel to columns: types[i] is the type of columns[i].
		/// </summary>
		private readonly Type[] types;
		private readonly PermissionObject permissionObject;
		private readonly bool usesSarea;
		/// <summary>
		/// Each entry must also appear in columns, because Check finds its value by index there.
		/// </summary>
		private readonly string[] uniqueColumns;
		/// <summary>Запросы COUNT(*) по :ID, что держат запись от удаления, и их сообщения.</summary>
		private readonly string[] usedBy;
		/// <summary>
		/// Parallel to usedBy: the message at the same index is thrown when that query counts a
		/// row.
		/// </summary>
		private readonly string[] usedByMessages;
		private DataTable source;
		/// <summary>
		/// Tells whether the current Source holds deleted rows, so that UpdateSource reloads the
		/// same set.
		/// </summary>
		private bool deletedAreLoaded;
		private int? sareaId;

		public DirectoryFormDomain(string table, string idColumn, string[] columns, Type[] types, PermissionObject permissionObject,
			bool usesSarea, string[] uniqueColumns, string[] usedBy, string[] usedByMessages)
			: base(table)
		{
			this.table = table;
			this.idColumn = idColumn;
			this.columns = columns;
			this.types = types;
			this.permissionObject = permissionObject;
			this.usesSarea = usesSarea;
			this.uniqueColumns = uniqueColumns;
			this.usedBy = usedBy;
			this.usedByMessages = usedByMessages;
			// Placeholder with the key typed int and the edit columns as strings, used until the
			// first Load replaces it.
			source = new DataTable(table);
			source.Columns.Add(idColumn, typeof(int));
			foreach (string column in columns)
				source.Columns.Add(column);
		}

		public DataTable Source { get { return source; } }
		public string IdColumnName { get { return idColumn; } }
		public string[] EditColumnNames { get { return columns; } }
		public bool UsesSarea { get { return usesSarea; } }

		public int? SareaId
		{
			get { return sareaId; }
			set { sareaId = value; }
		}

		public Type GetColumnType(string columnName)
		{
			// An unknown name gives IndexOf -1 and so an IndexOutOfRangeException.
			return types[Array.IndexOf(columns, columnName)];
		}

		/// <summary>
		/// Only the profile column of users and the printer column of printer groups get choice
		/// lists, each made of live records sorted by name; any other column returns null.
		/// </summary>
		public virtual DataTable GetChoices(string columnName)
		{
			if (columnName == "SAUSERPROFILEID")
				return SADataBase.Select("SELECT SAUSERPROFILEID AS ID, SAUSERPROFILENAME AS NAME FROM SAUSERPROFILE WHERE DELFLAG = 0 ORDER BY SAUSERPROFILENAME");
			if (columnName == "PRNID")
				return SADataBase.Select("SELECT PRNID AS ID, PRNNAME AS NAME FROM PRN WHERE DELFLAG = 0 ORDER BY PRNNAME");
			return null;
		}

		public IPermissions IPermissions
		{
			get { return new Permissions(CurrentSAUser.Instance.GetPermissions(permissionObject)); }
		}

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
			// Before any load deletedAreLoaded is false, so the first refresh loads live rows; the
			// result is always true.
			Load(deletedAreLoaded);
			return true;
		}

		private void Load(bool deleted)
		{
			Inform("Загрузка данных...");
			List<DataProviders.QueryParam> pars = new List<DataProviders.QueryParam>();
			pars.Add(SADataBase.P(table, "DELFLAG", deleted ? 1 : 0));
			string where = "DELFLAG = :DELFLAG";
			if (usesSarea)
			{
				where += " AND SAREAID = :SAREAID";
				// With no sales point chosen, -1 is sent in its place instead of dropping the
				// filter.
				pars.Add(SADataBase.P(table, "SAREAID", sareaId.HasValue ? sareaId.Value : -1));
			}
			// Rows sort by the first edit column, with ties broken by key; for Unit this is SELECT
			// UNITID, UNITNAME, UNITFULLNAME FROM UNIT WHERE DELFLAG = :DELFLAG ORDER BY UNITNAME,
			// UNITID.
			DataTable table1 = SADataBase.Select("SELECT " + idColumn + ", " + string.Join(", ", columns) + " FROM " + table +
				" WHERE " + where + " ORDER BY " + columns[0] + ", " + idColumn, pars.ToArray());
			table1.TableName = table;
			// The swap happens between the two events and only after the query succeeded.
			RaiseSourceUpdatingWasStarted();
			source = table1;
			deletedAreLoaded = deleted;
			RaiseSourceUpdatingWasFinished();
		}

		public DataRow GetRecord(int id)
		{
			DataTable rows = SADataBase.Select("SELECT * FROM " + table + " WHERE " + idColumn + " = :" + idColumn,
				SADataBase.P(table, idColumn, id));
			return rows.Rows.Count == 0 ? null : rows.Rows[0];
		}

		public int Add(object[] values)
		{
			CurrentSAUser.Instance.Demand(permissionObject, Permission.Create);
			// Sales-point tables refuse a new record until a point is chosen.
			if (usesSarea && !sareaId.HasValue)
				throw new ServerPolicyException("Не выбрана точка продаж.");
			// The key is taken now, so the caller gets it back before the row is written.
			int id = SADataBase.NewId(table, idColumn);
			// The point is copied so that a later change of SareaId does not move the staged
			// record.
			int? area = sareaId;
			AddChange(table, delegate
			{
				Check(id, values, area);
				List<DataProviders.QueryParam> pars = Values(id, values);
				// For Unit the statement becomes INSERT INTO UNIT (UNITID, UNITNAME, UNITFULLNAME,
				// DELFLAG) VALUES (:UNITID, :UNITNAME, :UNITFULLNAME, 0); sales-point tables add
				// SAREAID before DELFLAG.
				string names = idColumn + ", " + string.Join(", ", columns);
				string places = ":" + idColumn + ", :" + string.Join(", :", columns);
				if (usesSarea)
				{
					names += ", SAREAID";
					places += ", :SAREAID";
					pars.Add(SADataBase.P(table, "SAREAID", area.Value));
				}
				SADataBase.Execute("INSERT INTO " + table + " (" + names + ", DELFLAG) VALUES (" + places + ", 0)", pars.ToArray());
			});
			return id;
		}

		public void Modify(int id, object[] values)
		{
			CurrentSAUser.Instance.Demand(permissionObject, Permission.Modify);
			AddChange(table, delegate
			{
				// The stored row supplies the sales point for the uniqueness check, since Modify
				// never changes SAREAID; a missing row leaves it null.
				DataRow row = GetRecord(id);
				Check(id, values, usesSarea && row != null ? SADataBase.ToNullableInt(row["SAREAID"]) : null);
				StringBuilder set = new StringBuilder();
				foreach (string column in columns)
					set.Append(set.Length == 0 ? "" : ", ").Append(column).Append(" = :").Append(column);
				// UPDATENUM is increased on every change, here and in SetDelflag.
				SADataBase.Execute("UPDATE " + table + " SET " + set + ", UPDATENUM = UPDATENUM + 1 WHERE " + idColumn + " = :" + idColumn,
					Values(id, values).ToArray());
			});
		}

		public void Delete(int id)
		{
			CurrentSAUser.Instance.Demand(permissionObject, Permission.Delete);
			AddChange(table, delegate
			{
				// Each usage query runs with the key bound as :ID. The first one that counts a
				// live row throws its message, and the flag is not set. Tables without such
				// queries are always flagged.
				for (int i = 0; i < usedBy.Length; i++)
				{
					if (SADataBase.ToInt(SADataBase.Scalar(usedBy[i], SADataBase.P(table, idColumn, "ID", id))) > 0)
						throw new ServerPolicyException(usedByMessages[i]);
				}
				SetDelflag(id, 1);
			});
		}

		public void Restore(int id)
		{
			CurrentSAUser.Instance.Demand(permissionObject, Permission.Delete);
			AddChange(table, delegate
			{
				DataRow row = GetRecord(id);
				// Uniqueness is checked again with the stored values, because a live record may
				// have taken the same name while this one was deleted; Check skips the record's
				// own key.
				object[] values = new object[columns.Length];
				for (int i = 0; i < columns.Length; i++)
					values[i] = row[columns[i]];
				Check(id, values, usesSarea ? SADataBase.ToNullableInt(row["SAREAID"]) : null);
				SetDelflag(id, 0);
			});
		}

		private void SetDelflag(int id, int delflag)
		{
			SADataBase.Execute("UPDATE " + table + " SET DELFLAG = :DELFLAG, UPDATENUM = UPDATENUM + 1 WHERE " + idColumn + " = :" + idColumn,
				SADataBase.P(table, "DELFLAG", delflag), SADataBase.P(table, idColumn, id));
		}

		private List<DataProviders.QueryParam> Values(int id, object[] values)
		{
			List<DataProviders.QueryParam> pars = new List<DataProviders.QueryParam>();
			pars.Add(SADataBase.P(table, idColumn, id));
			for (int i = 0; i < columns.Length; i++)
				pars.Add(SADataBase.P(table, columns[i], values[i] == DBNull.Value ? null : values[i]));
			return pars;
		}

		/// <summary>Значения полей uniqueColumns не повторяются среди неудалённых записей (точки продаж).</summary>
		private void Check(int id, object[] values, int? area)
		{
			foreach (string column in uniqueColumns)
			{
				object value = values[Array.IndexOf(columns, column)];
				List<DataProviders.QueryParam> pars = new List<DataProviders.QueryParam>();
				// The value is trimmed and compared without regard to case against the trimmed
				// stored values, so " Kg " clashes with a live KG; a null value becomes an empty
				// string.
				pars.Add(SADataBase.P(table, column, Convert.ToString(value).Trim()));
				pars.Add(SADataBase.P(table, idColumn, id));
				string sql = "SELECT COUNT(*) FROM " + table + " WHERE UPPER(TRIM(" + column + ")) = UPPER(:" + column + ") AND " +
					idColumn + " <> :" + idColumn + " AND DELFLAG = 0";
				if (usesSarea)
				{
					sql += " AND SAREAID = :SAREAID";
					pars.Add(SADataBase.P(table, "SAREAID", area.HasValue ? area.Value : -1));
				}
				// SAUSERPASSWORD is the only unique column with its own message; every other
				// column reports a duplicate name.
				if (SADataBase.ToInt(SADataBase.Scalar(sql, pars.ToArray())) > 0)
					throw new ServerPolicyException(column == "SAUSERPASSWORD" ? "Пользователь с таким паролем уже есть." :
						"Запись с таким наименованием уже есть.");
			}
		}

		#region The windows' directories

		/// <summary>
		/// Each factory passes parallel arrays: columns with their types, the unique columns, and
		/// usage queries with their messages.
		/// </summary>
		public static DirectoryFormDomain Unit()
		{
			return new DirectoryFormDomain("UNIT", "UNITID", new string[] { "UNITNAME", "UNITFULLNAME" },
				new Type[] { typeof(string), typeof(string) }, PermissionObject.UnitForm, false, new string[] { "UNITNAME" },
				new string[] { "SELECT COUNT(*) FROM PACK WHERE UNITID = :ID AND DELFLAG = 0" },
				new string[] { "Единицу измерения используют упаковки." });
		}

		public static DirectoryFormDomain Tare()
		{
			return new DirectoryFormDomain("TARE", "TAREID", new string[] { "TARENAME", "TAREWEIGHT" },
				new Type[] { typeof(string), typeof(int) }, PermissionObject.TareForm, false, new string[] { "TARENAME" },
				new string[] { "SELECT COUNT(*) FROM PACK WHERE TAREID = :ID AND DELFLAG = 0" },
				new string[] { "Тару используют упаковки." });
		}

		/// <summary>
		/// SDept and PrnGrp are the sales-point tables; they have no usage queries, so their
		/// records can always be deleted.
		/// </summary>
		public static DirectoryFormDomain SDept()
		{
			return new DirectoryFormDomain("SDEPT", "SDEPTID", new string[] { "SDEPTNAME" },
				new Type[] { typeof(string) }, PermissionObject.SDeptForm, true, new string[] { "SDEPTNAME" },
				new string[0], new string[0]);
		}

		public static DirectoryFormDomain Prn()
		{
			return new DirectoryFormDomain("PRN", "PRNID", new string[] { "PRNNAME", "PRNSRVNAME", "PRNSRVPORT" },
				new Type[] { typeof(string), typeof(string), typeof(int) }, PermissionObject.PrnForm, false, new string[] { "PRNNAME" },
				new string[] { "SELECT COUNT(*) FROM PRNGRP WHERE PRNID = :ID AND DELFLAG = 0" },
				new string[] { "Принтер используют группы принтеров." });
		}

		public static DirectoryFormDomain PrnGrp()
		{
			return new DirectoryFormDomain("PRNGRP", "PRNGRPID", new string[] { "PRNGRPNAME", "PRNID" },
				new Type[] { typeof(string), typeof(int) }, PermissionObject.PrnGrpForm, true, new string[] { "PRNGRPNAME" },
				new string[0], new string[0]);
		}

		public static DirectoryFormDomain PropertyGrp()
		{
			return new DirectoryFormDomain("PROPERTYGRP", "PROPERTYGRPID", new string[] { "PROPERTYGRPNAME" },
				new Type[] { typeof(string) }, PermissionObject.PropertyGrpForm, false, new string[] { "PROPERTYGRPNAME" },
				new string[] { "SELECT COUNT(*) FROM PACK WHERE PROPERTYGRPID = :ID AND DELFLAG = 0" },
				new string[] { "Группу свойств используют упаковки." });
		}

		public static DirectoryFormDomain Strings()
		{
			return new DirectoryFormDomain("STRINGS", "STRINGID", new string[] { "STRINGNAME", "STRINGVALUE" },
				new Type[] { typeof(string), typeof(string) }, PermissionObject.StringsForm, false, new string[] { "STRINGNAME" },
				new string[] { "SELECT COUNT(*) FROM STRPROPERTY WHERE STRINGID = :ID AND DELFLAG = 0" },
				new string[] { "Строку используют группы свойств." });
		}

		/// <summary>
		/// Users need unique names and unique passwords, and no usage query stops a user from being
		/// deleted.
		/// </summary>
		public static DirectoryFormDomain SaUser()
		{
			return new DirectoryFormDomain("SAUSER", "SAUSERID", new string[] { "SAUSERNAME", "SAUSERPASSWORD", "SAUSERPROFILEID" },
				new Type[] { typeof(string), typeof(string), typeof(int) }, PermissionObject.SaUserForm, false,
				new string[] { "SAUSERNAME", "SAUSERPASSWORD" }, new string[0], new string[0]);
		}

		#endregion
	}

	/// <summary>Профили пользователей: права профиля пишутся с ним одной транзакцией.</summary>
	internal class SaUserProfileFormDomain : DirectoryFormDomain, ISaUserProfileFormDomain
	{
		/// <summary>
		/// A profile that live users still point to cannot be deleted.
		/// </summary>
		public SaUserProfileFormDomain()
			: base("SAUSERPROFILE", "SAUSERPROFILEID", new string[] { "SAUSERPROFILENAME" }, new Type[] { typeof(string) },
				PermissionObject.SaUserProfileForm, false, new string[] { "SAUSERPROFILENAME" },
				new string[] { "SELECT COUNT(*) FROM SAUSER WHERE SAUSERPROFILEID = :ID AND DELFLAG = 0" },
				new string[] { "Профиль используют пользователи." })
		{
		}

		public Dictionary<int, int> GetRights(int profileId)
		{
			Dictionary<int, int> rights = new Dictionary<int, int>();
			DataTable rows = SADataBase.Select("SELECT SAUSERPVGKEY, SAUSERPVGVALUE FROM SAUSERPVG WHERE SAUSERPROFILEID = :SAUSERPROFILEID AND DELFLAG = 0",
				SADataBase.P("SAUSERPVG", "SAUSERPROFILEID", profileId));
			foreach (DataRow row in rows.Rows)
				rights[SADataBase.ToInt(row["SAUSERPVGKEY"])] = SADataBase.ToInt(row["SAUSERPVGVALUE"]);
			return rights;
		}

		public void SetRights(int profileId, Dictionary<int, int> rights)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.SaUserProfileForm, Permission.Modify);
			// Copied now so that later edits by the caller do not change what the delegate writes.
			Dictionary<int, int> copy = new Dictionary<int, int>(rights);
			AddChange("SAUSERPVG", delegate
			{
				// All of the profile's rows, flagged or not, are removed and the nonzero rights
				// are inserted again; for {5: 3, 7: 0} only the row with key 5 and value 3 is
				// written, so GetRights later returns no key 7.
				SADataBase.Execute("DELETE FROM SAUSERPVG WHERE SAUSERPROFILEID = :SAUSERPROFILEID",
					SADataBase.P("SAUSERPVG", "SAUSERPROFILEID", profileId));
				foreach (KeyValuePair<int, int> right in copy)
				{
					if (right.Value == 0)
						continue;
					SADataBase.Execute("INSERT INTO SAUSERPVG (SAUSERPROFILEID, SAUSERPVGKEY, SAUSERPVGVALUE) " +
						"VALUES (:SAUSERPROFILEID, :SAUSERPVGKEY, :SAUSERPVGVALUE)",
						SADataBase.P("SAUSERPVG", "SAUSERPROFILEID", profileId), SADataBase.P("SAUSERPVG", "SAUSERPVGKEY", right.Key),
						SADataBase.P("SAUSERPVG", "SAUSERPVGVALUE", right.Value));
				}
			});
		}
	}
}
