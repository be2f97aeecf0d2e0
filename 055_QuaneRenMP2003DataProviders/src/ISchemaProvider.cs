namespace QuaneRen.MP2003.DataProviders
{
	/// <summary>
	/// Reads index and key definitions of database tables.
	/// </summary>
	public interface ISchemaProvider
	{
		/// <summary>
		/// Returns the indexes of a table.
		/// </summary>
		/// <param name="tableName">Database table name.</param>
		IndexInfo[] LoadIndexInfo(string tableName);

		/// <summary>
		/// Returns the unique or the non-unique indexes of a table.
		/// </summary>
		/// <param name="tableName">Database table name.</param>
		/// <param name="isUnique"><c>true</c> for unique indexes, <c>false</c> for the others.</param>
		IndexInfo[] LoadIndexInfo(string tableName, bool isUnique);

		/// <summary>
		/// Returns the foreign keys of a table.
		/// </summary>
		/// <param name="tableName">Database table name.</param>
		ForeignKeyInfo[] LoadForeignKeyInfo(string tableName);

		/// <summary>
		/// Returns the name of the primary key of a table, an empty string if it has none.
		/// </summary>
		/// <param name="tableName">Database table name.</param>
		string LoadPKName(string tableName);
	}
}
