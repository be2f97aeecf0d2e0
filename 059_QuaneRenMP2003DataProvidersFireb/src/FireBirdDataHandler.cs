using FirebirdSql.Data.FirebirdClient;

namespace QuaneRen.MP2003.DataProviders.FirebirdDataProvider
{
	#region Internal Structures for Firebird Queries

	/// <summary>
	/// This structure holds basic information about the columns of a Firebird table
	/// </summary>
	internal struct BaseColTypeInfo
	{
		public int ordinal;
		public string fieldName;
		public FbDbType DataType;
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
	/// This structure holds the information needed to perform queries on a Firebird database
	/// </summary>
	internal struct ConnectionParam
	{
		public bool inTransaction;
		public FbConnection dbConn;
		public FbTransaction dbTrans;
	}
	#endregion
}
