using System.Data.OleDb;

namespace QuaneRen.MP2003.DataProviders.OleDbProviders.DBFProvider
{
    /// <summary>
    /// Structure used to hold connection objects, timeout values, etc.
    /// </summary>
    internal struct ConnectionParam
    {
        public bool inTransaction;
        /// <summary>
        /// Both are mutable value-type structs, so copying a ConnectionParam copies these
        /// references and the flag, not the connection itself.
        /// </summary>
        public OleDbConnection dbConn;
        public OleDbTransaction dbTrans;
        public int dbTimeout;
    } //end: ConnectionParam

    /// <summary>Structure used for column mappings</summary>
    internal struct ColInfo
    {
        /// <summary>
        /// Defaults to 0 when unset, which is also a valid first position.
        /// </summary>
        public int index;
        public bool isPrimaryKey;
    } //end: ColInfo
}
