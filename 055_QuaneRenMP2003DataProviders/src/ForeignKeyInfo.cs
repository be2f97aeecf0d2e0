namespace QuaneRen.MP2003.DataProviders
{
	/// <summary>
	/// Foreign key of a database table. Columns[i] refers to RefColumns[i].
	/// </summary>
	public class ForeignKeyInfo
	{
		/// <param name="name">Foreign key name.</param>
		/// <param name="refTableName">Referenced table.</param>
		/// <param name="tableName">Table the key belongs to.</param>
		/// <param name="columns">Key columns.</param>
		/// <param name="refColumns">Referenced columns, in the order of the key columns.</param>
		public ForeignKeyInfo(string name, string refTableName, string tableName, string[] columns, string[] refColumns)
		{
			this.name = name;
			this.refTableName = refTableName;
			this.tableName = tableName;
			this.columns = columns;
			this.refColumns = refColumns;
		}

		/// <summary>
		/// Foreign key name.
		/// </summary>
		public string Name
		{
			get
			{
				return name;
			}
		}

		/// <summary>
		/// Referenced table.
		/// </summary>
		public string RefTableName
		{
			get
			{
				return refTableName;
			}
		}

		/// <summary>
		/// Table the key belongs to.
		/// </summary>
		public string TableName
		{
			get
			{
				return tableName;
			}
		}

		/// <summary>
		/// Key columns.
		/// </summary>
		public string[] Columns
		{
			get
			{
				return columns;
			}
		}

		/// <summary>
		/// Referenced columns, in the order of the key columns.
		/// </summary>
		public string[] RefColumns
		{
			get
			{
				return refColumns;
			}
		}

		private string name;
		private string refTableName;
		private string tableName;
		private string[] columns;
		private string[] refColumns;
	}
}
