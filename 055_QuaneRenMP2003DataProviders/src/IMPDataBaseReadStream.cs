using System.Data;

namespace QuaneRen.MP2003.DataProviders
{
	/// <summary>
	/// Represents stream I/O part of IMPDataBase interface for OleDb .NET DB providers.
	/// </summary>
	public interface IMPDataBaseReadStream: ITableReader
	{
		// Functions
		/// <summary>
		/// Opens read stream based on given query.
		/// </summary>
		/// <param name="dirName">Database table name.</param>
		/// <param name="condWhere">Where clause.</param>
		/// <param name="condOrder">Order by clause.</param>
		/// <param name="saleAreaID">SaleArea ID.</param>
		/// <param name="markRecordsAsRead">Marks records as read or not.</param>
		/// <returns>DataTable of read stream schema.</returns>
		DataTable OpenReadStream(string dirName, string condWhere, string condOrder, string saleAreaID, bool markRecordsAsRead);
		
		/// <summary>
		/// Opens read stream based on given query.
		/// </summary>
		/// <param name="prepQuery">Dialect-neutral query builder.</param>
		/// <returns>DataTable of read stream schema.</returns>
		DataTable OpenReadStream(PrepQuery prepQuery);
		
		/// <summary>
		/// Opens read stream based on given query.
		/// </summary>
		/// <param name="prepQuery">Dialect-neutral query builder.</param>
		/// <param name="tableSchema">DataTable of schema to be filled.</param>
		void OpenReadStream(PrepQuery prepQuery, DataTable tableSchema);
	
	}
}
