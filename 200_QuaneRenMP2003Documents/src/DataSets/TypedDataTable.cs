using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace QuaneRen.MP2003.Documents.DataSets
{
	/// <summary>
	/// Основа типизированных таблиц наборов данных документов: таблица с именем таблицы базы,
	/// строки своего типа, поиск по первичному ключу.
	/// </summary>
	[Serializable]
	public abstract class TypedDataTable<TRow> : DataTable, IEnumerable<TRow> where TRow : DataRow
	{
		protected TypedDataTable(string tableName) : base(tableName)
		{
		}

		/// <summary>
		/// Добавляет столбец; значение по умолчанию - то, что даёт база (DBNull, если нет).
		/// </summary>
		protected DataColumn AddColumn(string name, Type type, object defaultValue)
		{
			DataColumn column = new DataColumn(name, type);
			if (defaultValue != null)
				column.DefaultValue = defaultValue;
			Columns.Add(column);
			return column;
		}

		public int Count
		{
			get { return Rows.Count; }
		}

		public TRow this[int index]
		{
			get { return (TRow)Rows[index]; }
		}

		protected TRow FindByKey(params object[] keys)
		{
			return (TRow)Rows.Find(keys);
		}

		protected abstract TRow CreateRow(DataRowBuilder builder);

		protected override Type GetRowType()
		{
			return typeof(TRow);
		}

		protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
		{
			return CreateRow(builder);
		}

		public IEnumerator<TRow> GetEnumerator()
		{
			foreach (DataRow row in Rows)
				yield return (TRow)row;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return Rows.GetEnumerator();
		}
	}

	/// <summary>
	/// Основа типизированных строк: чтение значения столбца с проверкой на DBNull.
	/// </summary>
	public abstract class TypedDataRow : DataRow
	{
		protected TypedDataRow(DataRowBuilder builder) : base(builder)
		{
		}

		protected T GetValue<T>(DataColumn column)
		{
			object value = this[column];
			if (value is DBNull)
				throw new StrongTypingException(string.Format(
					"The value for column '{0}' in table '{1}' is DBNull.", column.ColumnName, Table.TableName));
			return (T)value;
		}

		protected void SetValue(DataColumn column, object value)
		{
			this[column] = value ?? (object)DBNull.Value;
		}
	}
}
