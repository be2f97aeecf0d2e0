using System.Data;

namespace QuaneRen.MP2003.DataProviders
{
	/// <summary>
	/// Represents stream I/O part of IMPDataBase interface for OleDb .NET DB providers.
	/// </summary>
	public interface ITableWriteStream
	{
		// Functions
		/// <summary>
		/// Closes database table write stream.
		/// </summary>
		void FinishWriting();
		
		/// <summary>
		/// Writes rows contained in passed DataTable.
		/// </summary>
		/// <param name="tableSource">Source DataTable with rows to write to database.</param>
		/// <returns>Number of rows written.</returns>
		int WriteRecords(DataTable tableSource);
		
		/// <summary>
		/// Opens database table write stream.
		/// </summary>
		/// <param name="tableSchema">Empty DataTable schema.</param>
		void OpenWriteStream(DataTable tableSchema);
		
		/// <summary>
		/// Checks if writing stream mode is currently turned on.
		/// </summary>
		/// <returns><c>true</c> if writing stream mode is on, <c>false</c> otherwise.</returns>
		bool IsWriteStreamOpened();
	}
}
