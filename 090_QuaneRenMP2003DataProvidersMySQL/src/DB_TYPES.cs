/*
 * Lists the MySQL binary and large-text column types as constants, so code can check a column's
 * MySqlDbType against them.
 */
using MySql.Data.MySqlClient;

namespace QuaneRen.MP2003.DataProviders.MySQL
{
	/// <summary>
	/// Column types that DataBaseWriteStream can't compare by value.
	/// </summary>
	internal sealed class DB_TYPES
	{
		/// <summary>
		/// A private constructor means the class cannot be instantiated from outside.
		/// </summary>
		private DB_TYPES()
		{
		}

		public const MySqlDbType BINARY = MySqlDbType.Binary;
		public const MySqlDbType VARBINARY = MySqlDbType.VarBinary;
		public const MySqlDbType TINYBLOB = MySqlDbType.TinyBlob;
		public const MySqlDbType BLOB = MySqlDbType.Blob;
		public const MySqlDbType MEDIUMBLOB = MySqlDbType.MediumBlob;
		public const MySqlDbType LONGBLOB = MySqlDbType.LongBlob;
		public const MySqlDbType TEXT = MySqlDbType.Text;
		public const MySqlDbType MEDIUMTEXT = MySqlDbType.MediumText;
		public const MySqlDbType LONGTEXT = MySqlDbType.LongText;
	}
}
