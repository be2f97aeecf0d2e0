/*
 * Generic gate over three discount tables that share one column layout, where each column name is
 * the table name followed by a suffix. Subclasses pass the table name, whether it has a MANUALINP
 * column, and the permission object to demand, and they expose typed list methods. Reads fill the
 * raw string *Data properties; writes take the *Field properties through Fields. Update and Delete
 * increase UPDATENUM by one, and every write reports the table as modified.
 */
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.Domain.Gates
{
	/// <summary>
	/// Таблица скидок (DISC, DISCOFFER, BONUS): поля ИМЯ+ID, NAME, COND, DATE, TIME, VAL, MANUALINP
	/// (у BONUS ручного ввода нет); ключ выдаёт PKHOLDER; удаление — DELFLAG.
	/// </summary>
	public abstract class DiscountTableGate<T> where T : DiscountObject, new()
	{
		/// <summary>
		/// The table name, which is also the prefix of every column except DELFLAG and UPDATENUM.
		/// </summary>
		private readonly string table;
		/// <summary>
		/// False for BONUS: MANUALINP is then neither read, inserted nor updated.
		/// </summary>
		private readonly bool hasManualInput;
		private readonly PermissionObject permissionObject;

		protected DiscountTableGate(string table, bool hasManualInput, PermissionObject permissionObject)
		{
			this.table = table;
			this.hasManualInput = hasManualInput;
			this.permissionObject = permissionObject;
		}

		/// <summary>
		/// For example, "DISC" with "NAME" gives "DISCNAME".
		/// </summary>
		private string Column(string suffix)
		{
			return table + suffix;
		}

		/// <summary>Скидки (удалённые или действующие); фильтр — часть наименования без учёта регистра.</summary>
		protected List<T> GetObjects(bool deleted, string nameFilter)
		{
			string sql = "SELECT * FROM " + table + " WHERE DELFLAG = :DELFLAG";
			List<QueryParam> pars = new List<QueryParam>();
			pars.Add(SADataBase.P(table, "DELFLAG", deleted ? 1 : 0));
			// An empty or null filter adds no condition, so every row with the chosen DELFLAG is
			// returned.
			if (!string.IsNullOrEmpty(nameFilter))
			{
				// Both sides are upper-cased and the filter is wrapped in %, so "sale" becomes
				// "%SALE%" and matches "Summer Sale".
				sql += " AND UPPER(" + Column("NAME") + ") LIKE :NAMEFILTER";
				// This four-argument form names the parameter NAMEFILTER separately from the NAME
				// column it describes.
				pars.Add(SADataBase.P(table, Column("NAME"), "NAMEFILTER", "%" + nameFilter.ToUpperInvariant() + "%"));
			}
			sql += " ORDER BY " + Column("NAME") + ", " + Column("ID");
			DataTable rows = SADataBase.Select(sql, pars.ToArray());
			List<T> result = new List<T>();
			foreach (DataRow row in rows.Rows)
			{
				T item = new T();
				item.Id = SADataBase.ToInt(row[Column("ID")]);
				item.Name = SADataBase.ToStr(row[Column("NAME")]);
				item.ConditionData = SADataBase.ToStr(row[Column("COND")]);
				item.DateData = SADataBase.ToStr(row[Column("DATE")]);
				item.TimeData = SADataBase.ToStr(row[Column("TIME")]);
				item.ValueData = SADataBase.ToStr(row[Column("VAL")]);
				// Without the column this is always false, and the && skips reading a column the
				// table lacks.
				item.ManualInputData = hasManualInput && SADataBase.ToInt(row[Column("MANUALINP")]) != 0;
				item.IsDeleted = SADataBase.ToInt(row["DELFLAG"]) != 0;
				result.Add(item);
			}
			return result;
		}

		public void Add(T item)
		{
			CurrentSAUser.Instance.Demand(permissionObject, Permission.Create);
			// Fields runs before NewId, so if building a parameter throws, no key has been
			// requested yet.
			List<QueryParam> pars = Fields(item);
			item.Id = SADataBase.NewId(table, Column("ID"));
			pars.Add(SADataBase.P(table, Column("ID"), item.Id));
			string columns = Column("ID") + ", " + Column("NAME") + ", " + Column("COND") + ", " + Column("DATE") + ", " +
				Column("TIME") + ", " + Column("VAL") + (hasManualInput ? ", " + Column("MANUALINP") : string.Empty);
			string values = ":" + Column("ID") + ", :" + Column("NAME") + ", :" + Column("COND") + ", :" + Column("DATE") + ", :" +
				Column("TIME") + ", :" + Column("VAL") + (hasManualInput ? ", :" + Column("MANUALINP") : string.Empty);
			// A new row starts with DELFLAG 0 and UPDATENUM 1; every later Update or Delete adds
			// one.
			SADataBase.Execute("INSERT INTO " + table + " (" + columns + ", DELFLAG, UPDATENUM) VALUES (" + values + ", 0, 1)", pars.ToArray());
			item.IsDeleted = false;
			ModificationManager.TableModified(table);
		}

		public void Modify(T item)
		{
			CurrentSAUser.Instance.Demand(permissionObject, Permission.Modify);
			Update(item, 0);
		}

		public void Delete(T item)
		{
			CurrentSAUser.Instance.Demand(permissionObject, Permission.Delete);
			SADataBase.Execute("UPDATE " + table + " SET DELFLAG = 1, UPDATENUM = UPDATENUM + 1 WHERE " + Column("ID") + " = :" + Column("ID"),
				SADataBase.P(table, Column("ID"), item.Id));
			item.IsDeleted = true;
			ModificationManager.TableModified(table);
		}

		public void Restore(T item)
		{
			CurrentSAUser.Instance.Demand(permissionObject, Permission.Delete);
			// Restore runs the same Update as Modify with flag 0, rewriting every field and
			// clearing DELFLAG, but it needs the Delete right.
			Update(item, 0);
		}

		private void Update(T item, int delFlag)
		{
			List<QueryParam> pars = Fields(item);
			pars.Add(SADataBase.P(table, "DELFLAG", delFlag));
			// The ID parameter goes only into the WHERE clause; the key itself is never rewritten.
			pars.Add(SADataBase.P(table, Column("ID"), item.Id));
			SADataBase.Execute("UPDATE " + table + " SET " + Column("NAME") + " = :" + Column("NAME") + ", " +
				Column("COND") + " = :" + Column("COND") + ", " + Column("DATE") + " = :" + Column("DATE") + ", " +
				Column("TIME") + " = :" + Column("TIME") + ", " + Column("VAL") + " = :" + Column("VAL") +
				(hasManualInput ? ", " + Column("MANUALINP") + " = :" + Column("MANUALINP") : string.Empty) +
				", DELFLAG = :DELFLAG, UPDATENUM = UPDATENUM + 1 WHERE " + Column("ID") + " = :" + Column("ID"), pars.ToArray());
			item.IsDeleted = delFlag != 0;
			ModificationManager.TableModified(table);
		}

		// Поля собираются до записи: ошибка формата (тип значения, который касса не читает) — до изменения базы.
		private List<QueryParam> Fields(T item)
		{
			List<QueryParam> pars = new List<QueryParam>();
			pars.Add(SADataBase.P(table, Column("NAME"), item.Name));
			pars.Add(SADataBase.P(table, Column("COND"), item.ConditionField));
			pars.Add(SADataBase.P(table, Column("DATE"), item.DateField));
			pars.Add(SADataBase.P(table, Column("TIME"), item.TimeField));
			pars.Add(SADataBase.P(table, Column("VAL"), item.ValueField));
			if (hasManualInput)
				pars.Add(SADataBase.P(table, Column("MANUALINP"), item.IsManualInput ? 1 : 0));
			return pars;
		}
	}

	/// <summary>Скидки клиентов (DISC).</summary>
	public class DiscGate : DiscountTableGate<Disc>
	{
		/// <summary>
		/// Client discounts: table DISC, with manual input, under the Discount permission.
		/// </summary>
		public DiscGate() : base("DISC", true, PermissionObject.Discount) { }

		public List<Disc> GetDiscObjects(bool deleted, string nameFilter)
		{
			return GetObjects(deleted, nameFilter);
		}
	}

	/// <summary>Скидки товаров, акции (DISCOFFER).</summary>
	public class DiscOfferGate : DiscountTableGate<DiscOffer>
	{
		/// <summary>
		/// Product offers: table DISCOFFER, with manual input, under the SpecialOffer permission.
		/// </summary>
		public DiscOfferGate() : base("DISCOFFER", true, PermissionObject.SpecialOffer) { }

		public List<DiscOffer> GetDiscOfferObjects(bool deleted, string nameFilter)
		{
			return GetObjects(deleted, nameFilter);
		}
	}

	/// <summary>Бонусы клиентов (BONUS).</summary>
	public class BonusGate : DiscountTableGate<Bonus>
	{
		/// <summary>
		/// Bonuses: table BONUS, without manual input, under the Bonus permission.
		/// </summary>
		public BonusGate() : base("BONUS", false, PermissionObject.Bonus) { }

		public List<Bonus> GetBonusObjects(bool deleted)
		{
			// Bonuses take no name filter, so every bonus with the chosen DELFLAG is returned.
			return GetObjects(deleted, null);
		}
	}
}
