using System.Data;
using MySql.Data.Types;
using MySql.Data.MySqlClient;

namespace QuaneRen.MP2003.DataProviders.MySQL
{
	#region Internal Structures for MySQL Queries

	/// <summary>
	/// This structure holds basic information about the columns of a MySqlDataReader
	/// </summary>
	internal struct BaseColTypeInfo
	{
		/// <summary>
		/// Position of the column in the reader's result set.
		/// </summary>
		public int ordinal;
		public string fieldName;
		public MySqlDbType DataType;
		/// <summary>
		/// Precision and Scale carry meaning only when this is true.
		/// </summary>
		public bool hasPrecision;
		public byte Precision;
		public byte Scale;
		public int MaxLength;
	}

	/// <summary>
	/// This structure holds information about which columns make up the primary key.
	/// </summary>
	internal struct ColInfo
	{
		public int index;
		public bool isPrimaryKey;
	}

	/// <summary>
	/// Holds the prepared commands and column maps used to write rows of one table back to the
	/// database.
	/// </summary>
	internal class WriteStreamData
	{
		public MySqlCommand SelectCmd;

		public MySqlCommand UpdateCmd;

		public MySqlCommand InsertCmd;

		public ColInfo[] KeyColMap;

		public ColInfo[] AllColMap;

		/// <summary>
		/// Set when some column cannot be compared by value.
		/// </summary>
		public bool HasNonComparableType;

		public DataTable DbTableSchema;

        public BaseColTypeInfo[] LocalBaseColTypeInfo;
        }

	/// <summary>
	/// This structure holds the information needed to perform queries on a MySQL database
	/// </summary>
	internal struct ConnectionParam
	{
		/// <summary>
		/// When true, dbTrans is the transaction to attach to commands run on dbConn.
		/// </summary>
		public bool inTransaction;
		public MySqlConnection dbConn;
		public MySqlTransaction dbTrans;
		public int dbTimeout;
		public string dbName;
	}
	#endregion
}
