using System.Data;

namespace QuaneRen.MP2003.DataProviders
{
	/// <summary>
	/// Represents stream I/O part of IMPDataBase interface for OleDb .NET DB providers.
	/// </summary>
	public interface ITableReadStream
	{
		// Functions
		/// <summary>
		/// Closes database table read stream.
		/// </summary>
		void FinishReading();
		
		/// <summary>
		/// Returns DataTable with maxRecCount of records read from table.
		/// </summary>
		/// <param name="maxRecCount">Maximum rows count to be read.</param>
		/// <param name="isEof">End of file flag of the read stream.</param>
		/// <returns>DataTable filled with resulting rows.</returns>
		DataTable ReadRecords(int maxRecCount, out bool isEof);
		
		/// <summary>
		/// Checks if reading stream mode is currently turned on.
		/// </summary>
		/// <returns><c>true</c> if reading stream mode is on, <c>false</c> otherwise.</returns>
		bool IsReadStreamOpened();
	}
}
