namespace QuaneRen.MP2003.DataProviders
{
	/// <summary>
	/// Interface IMPDataBaseService.
	/// </summary>
	public interface IMPDataBaseService
	{
		/// <summary>
		/// Opens database connection. Same as <c>Open()</c>.
		/// </summary>
		/// <param name="conParam">Represents parameters needed to connect to database with.</param>
		void Open(System.Collections.Hashtable conParam);

		/// <summary>
		/// Creates a database with specified properties.
		/// </summary>
		/// <param name="param">Database params set.</param>
		void CreateDatabase(System.Collections.Hashtable param);

		/// <summary>
		/// Deletes a database created with specified properties.
		/// </summary>
		/// <param name="param">Database params set.</param>
		void DeleteDatabase(System.Collections.Hashtable param);
	}
}
