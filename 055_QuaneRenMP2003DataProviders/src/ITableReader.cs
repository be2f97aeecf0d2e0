using System.Data;

namespace QuaneRen.MP2003.DataProviders
{
	/// <summary>
	/// Reads a database table as a stream of record blocks.
	/// </summary>
	public interface ITableReader : ITableReadStream
	{
		/// <summary>
		/// Opens read stream on a database table.
		/// </summary>
		/// <param name="dirName">Database table name.</param>
		/// <param name="condWhere">Where clause.</param>
		/// <param name="condOrder">Order by clause.</param>
		/// <param name="saleAreaID">SaleArea ID.</param>
		/// <param name="markRecordsAsRead">Marks records as read or not.</param>
		/// <returns>DataTable of read stream schema.</returns>
		DataTable OpenReadStream(string dirName, string condWhere, string condOrder, string saleAreaID, bool markRecordsAsRead);
	}
}
