using System.Data.Common;
using Npgsql;
using NpgsqlTypes;

namespace QuaneRen.MP2003.DataProviders.PostgreDataProvider
{
    /// <summary>
    /// This holds the state of one open connection. inTransaction is expected to be true only while
    /// dbTrans refers to a live transaction on dbConn.
    /// </summary>
    internal struct ConnectionParam
    {
        public bool inTransaction;
        public NpgsqlConnection dbConn;
        public NpgsqlTransaction dbTrans;
    }

    /// <summary>
    /// index is the field's position among the result columns.
    /// </summary>
    internal struct ColInfo
    {
        /// <summary>
        /// Номер поля
        /// </summary>
        public int index;
        /// <summary>
        /// признак того, что столбец является ключем
        /// </summary>
        public bool isPrimaryKey;
    }

    /// <summary>
    /// Precision and Scale are meaningful only when hasPrecision is set. As bytes, they are limited
    /// to the range 0 to 255.
    /// </summary>
    internal struct BaseColTypeInfo
    {
        /// <summary>
        /// Порядковый номер колонки в БД таблице
        /// </summary>
        public int ordinal;
        /// <summary>
        /// Имя поля
        /// </summary>
        public string fieldName;
        /// <summary>
        /// Тип колонки
        /// </summary>
        public NpgsqlDbType DataType;
        /// <summary>
        /// Имеет ли заданный тип точность и масштаб
        /// </summary>
        public bool hasPrecision;
        /// <summary>
        /// Точность
        /// </summary>
        public byte Precision;
        /// <summary>
        /// Масштаб
        /// </summary>
        public byte Scale;
        /// <summary>
        /// Максимальный размер
        /// </summary>
        public int MaxLength;
    }
}
