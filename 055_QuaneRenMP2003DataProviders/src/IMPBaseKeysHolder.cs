namespace QuaneRen.MP2003.DataProviders
{
	/// <summary>
	/// Represents standard Keys Holder interface.
	/// </summary>
	public interface IMPBaseKeysHolder
	{
		// Functions        
		/// <summary>
		/// Syncronizes keys information with back-end of data source being used. Used to maintain consistency with database source.
		/// </summary>
		void SyncKeys();
		
		/// <summary>
		/// Reserves primary keys to be in use.
		/// </summary>
		/// <param name="tableName">Database table to reserve keys for.</param>
		/// <param name="fieldName">Primary key field name.</param>
		/// <param name="count">Keys count to be reserved.</param>
		/// <returns>Actual keys (range) reserved.</returns>
		int[] ReservePK(string tableName, string fieldName, int count);
		
		/// <summary>
		/// Reserves primary key to be in use.
		/// </summary>
		/// <param name="tableName">Database table to reserve keys for.</param>
		/// <param name="fieldName">Primary key field name.</param>
		/// <returns>Actual key value reserved.</returns>
		int ReservePK(string tableName, string fieldName);
	}
}
