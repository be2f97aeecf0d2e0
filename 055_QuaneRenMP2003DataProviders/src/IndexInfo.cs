namespace QuaneRen.MP2003.DataProviders
{
	/// <summary>
	/// Index of a database table.
	/// </summary>
	public class IndexInfo
	{
		/// <param name="tableName">Table the index belongs to.</param>
		/// <param name="indexName">Index name.</param>
		/// <param name="isUnique">Whether the index is unique.</param>
		/// <param name="columns">Indexed columns in index order.</param>
		public IndexInfo(string tableName, string indexName, bool isUnique, string[] columns)
		{
			this.tableName = tableName;
			this.indexName = indexName;
			this.isUnique = isUnique;
			this.columns = columns;
		}

		/// <summary>
		/// Table the index belongs to.
		/// </summary>
		public string TableName
		{
			get
			{
				return tableName;
			}
		}

		/// <summary>
		/// Index name.
		/// </summary>
		public string IndexName
		{
			get
			{
				return indexName;
			}
		}

		/// <summary>
		/// Whether the index is unique.
		/// </summary>
		public bool IsUnique
		{
			get
			{
				return isUnique;
			}
		}

		/// <summary>
		/// Indexed columns in index order.
		/// </summary>
		public string[] Columns
		{
			get
			{
				return columns;
			}
		}

		private string tableName;
		private string indexName;
		private bool isUnique;
		private string[] columns;
	}
}
