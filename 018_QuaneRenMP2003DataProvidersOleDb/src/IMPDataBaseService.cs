namespace QuaneRen.MP2003.DataProviders.OleDbProviders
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
	}
}
