/*
 * Two plain value structs: one records a column's position, name, OLE DB type and size limits; the
 * other groups a connection, transaction, transaction flag and timeout.
 */
using System.Data.OleDb;

namespace QuaneRen.MP2003.DataProviders.OleDb
{
	internal struct BaseColTypeInfo
	{
		public int ordinal;
		public string fieldName;
		public OleDbType DataType;
		public bool hasPrecision;
		public byte Precision;
		public byte Scale;
		public int MaxLength;
	}

	internal struct ConnectionParam
	{
		public bool inTransaction;
		public OleDbConnection dbConn;
		public OleDbTransaction dbTrans;
		public int dbTimeout;
	}
}
