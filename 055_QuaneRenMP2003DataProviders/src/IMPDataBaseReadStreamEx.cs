using System.Data;

namespace QuaneRen.MP2003.DataProviders
{
	/// <summary>
	/// Table read stream served by a remote server.
	/// </summary>
	public interface IMPDataBaseReadStreamEx : ITableReader
	{
		/// <summary>
		/// Location of the server the stream reads from.
		/// </summary>
		string ServerLocation { get; }

		/// <summary>
		/// Returns once more the block the last ReadRecords or OpenReadStream returned, for a
		/// client whose call timed out.
		/// </summary>
		/// <param name="isEof">End of file flag of the read stream.</param>
		/// <returns>The last block of records.</returns>
		DataTable GetLastRecords(out bool isEof);
	}
}
