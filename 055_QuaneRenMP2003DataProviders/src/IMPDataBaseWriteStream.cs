using System.Data;
using System.Collections;

namespace QuaneRen.MP2003.DataProviders
{
	/// <summary>
	/// Represents stream I/O part of IMPDataBase interface for OleDb .NET DB providers.
	/// </summary>
	public interface IMPDataBaseWriteStream : ITableWriteStream
	{
		// Functions

		/// <summary>
		/// Writes rows contained in passed DataTable
		/// </summary>
		/// <param name="tableSource">Source DataTable with rows to write to database.</param>
		/// <param name="fieldsToIgnore">Collection of field names to be ignored while saving.</param>
		/// <returns>Number of rows written.</returns>
		int WriteRecords(DataTable tableSource, Hashtable fieldsToIgnore);
		
		/// <summary>
		/// Writes rows contained in passed DataTable
		/// </summary>
		/// <param name="tableSource">Source DataTable with rows to write to database.</param>
		/// <param name="fieldsToIgnore">Collection of field names to be ignored while saving.</param>
		/// <param name="proceedDelflag">Flag to proceed rows with DELFLAG=1.</param>
		/// <returns>Number of rows written.</returns>
		int WriteRecords(DataTable tableSource, Hashtable fieldsToIgnore, bool proceedDelflag);
	}
}
