/*
 * Static helpers shared by the DBF OLE DB provider. They create commands bound to the caller's
 * connection, timeout and optional transaction, and format OleDbException text for logging and for
 * MPDbException. They also read a table's schema to test for DELFLAG or UPDATENUM columns, build
 * select text for a directory (using per-area templates for some tables), mark rows as read,
 * convert strings between code pages, check an input schema against a database schema, and expand
 * named parameters into literal SQL text. Methods that reach the database catch only
 * OleDbException, log it, and rethrow it wrapped in MPDbException.
 */
using System;
using System.Collections;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders.OleDbProviders;
using QuaneRen.Globals;


namespace QuaneRen.MP2003.DataProviders.OleDbProviders.DBFProvider
{
	/// <summary>
	/// This class contains methods for working with FoxPro databases
	/// </summary>
	internal sealed class DbfOleDBHelper
	{
		internal const int StringMaxLength = 254;

		/// <summary>
		/// Формирует информацию об ошибке
		/// </summary>
		/// <param name="e">Ошибка</param>
		/// <returns>Сама ошибка в строковом формате</returns>
		public static string FormatError(OleDbException e)
		{
			// Three labelled lines (type, message, source), each ending in a newline.
			string errInfo = "ExceptionType: " + e.GetType().ToString() + Environment.NewLine + 
							 "Message: " + e.Message + Environment.NewLine + 
							 "Source: " + e.Source + Environment.NewLine;
			return errInfo;
		}

		/// <summary>
		/// Формирует информацию об ошибке
		/// </summary>
		/// <param name="e">Ошибка</param>
		/// <param name="userInfo">Дополнительная информация</param>
		/// <returns>Сама ошибка в строковом формате</returns>
		public static string FormatError(OleDbException e, string userInfo)
		{
			// The same three lines followed by the caller's text. WriteRecords passes the output
			// of GetQueryForLog here.
			string errInfo = "ExceptionType: " + e.GetType().ToString() + Environment.NewLine + 
							 "Message: " + e.Message + Environment.NewLine + 
							 "Source: " + e.Source + Environment.NewLine +
							 "Additional Info: " + userInfo;
			return errInfo;
		}

		/// <summary>
		/// Метод ставит в соответствующей таблице БД отметки о том,
		/// что указанные записи прочитаны.
		/// Для каждой записи указанной таблицы ставится в соотвествии с ПК
		/// значение UpdateNum равное 1.
		/// UpdateNum соответствует тому, что внешняя БД прочитала соответствующую запись.
		/// </summary>
		/// <param name="sourceTable">Таблича прочитанных записей, из которой берутся
		/// ПК для другой таблицы, с последующим проставлением меток</param>
		/// <param name="cnParam">Параметры соединения с БД</param>
		/// <returns>Ничего</returns>
		public static void MarkRecordsAsRead(DataTable sourceTable, ConnectionParam cnParam)
		{
			OleDbCommand cmd = null;
			try
			{
				// One command is reused for every row and joins the caller's transaction when
				// cnParam.inTransaction is set.
				cmd = CreateNewCommand(cnParam);
				DataColumn[] pk = sourceTable.PrimaryKey;
				// Если таблица не имеет ПК, то мы не можем связать обрабатываемую
				// запись двух таблиц, и следовательно
				// поставить в таблице требуемую отметку.
				if (pk.Length == 0)
				{
					// A source table without a primary key throws before any update runs.
					string errMessage = String.Format(CultureStrings.ErrMarkRead, sourceTable.TableName);
					Log.Write(errMessage, Log.MessageType.Error);
					throw new MPDbException(errMessage);
				}
				// The source table's name is used as the database table name. For example, keys ID
				// and CODE give "update T set UPDATENUM=1 where ID=? and CODE=?".
				string queryHead = "update " + sourceTable.TableName + " set UPDATENUM=1 where ";
				StringBuilder query = new StringBuilder(queryHead);
				bool delimiter = false;
				DataRowCollection rows = sourceTable.Rows;
				foreach (DataRow row in rows)
				{
					// The builder is reset to the header for each row before the key conditions
					// are appended.
					query.Length = 0;
					query.Append(queryHead);
					delimiter = false;
					// Формируем запрос
					for (int i = 0; i < pk.Length; i++)
					{
						if (delimiter)
							query.Append(" and ");
						delimiter = true;
						query.Append(pk[i].ColumnName);
						query.Append("=?");
					}
					cmd.CommandText = query.ToString();
					cmd.Parameters.Clear();
					for (int i = 0; i < pk.Length; i++)
					{
						// String keys are trimmed, and any other key goes through Convert.ToInt32.
						// A DBNull key therefore throws InvalidCastException, which is not an
						// OleDbException and so escapes unwrapped.
						object val = row[pk[i].Ordinal];
						if (val is string)
							cmd.Parameters.Add(new OleDbParameter("?", (object)((string)val).Trim()));
						else
							cmd.Parameters.Add(new OleDbParameter("?", (object)Convert.ToInt32(val)));
					}
					// A key that matches no database row updates nothing and raises no error. An
					// empty source table executes nothing.
					cmd.ExecuteNonQuery();
				}
			}
			catch (OleDbException oleDbEx)
			{
				string errInfo = FormatError(oleDbEx);
				Log.Write(oleDbEx);
				throw new MPDbException(errInfo, oleDbEx);
			}
		}

		/// <summary>
		/// Формирует запрос SQL по имени каталога.
		/// Используется только для FoxPro.
		/// </summary>
		/// <param name="dirName">имя каталога.</param>
		/// <param name="condWhere">Условие where без ключевого слова вставляется в часть where of, если
		/// какое-то условие задано</param>
		/// <param name="condOrder">Условие order без ключевого слова вставляется в часть order of, если
		/// какое-то условие задано</param>
		/// <param name="saleAreaID">Код торговой точки </param>
		/// <returns>Запрос SQL</returns>
		public static string GetDirBuildQuery(string dirName, string condWhere, string condOrder, string saleAreaID)
		{
			// dirName is upper-cased before the SAreaQueries lookup, so only upper-case keys in
			// that table can match. A null argument throws when Trim is called.
			dirName = dirName.ToUpper().Trim();
			condWhere = condWhere.Trim();
			condOrder = condOrder.Trim();
			saleAreaID = saleAreaID.Trim();

			bool isSaleArea = false;
			// An empty area code or "0" means no area restriction.
			if (saleAreaID.Length > 0 && saleAreaID != "0")
				isSaleArea = true;
			

			string queryText = "";
			// уровни выбора нестандартные и загружаются из 
			// базы данных
			if (isSaleArea && SAreaQueries.ContainsKey(dirName))
			{
				// The template's {0} is replaced by the area code, and any extra condition is
				// joined with " and " rather than " where ".
				queryText = Convert.ToString(SAreaQueries[dirName]);
				queryText = String.Format(queryText, saleAreaID);
				if (condWhere.Trim().Length != 0)
					queryText += String.Format(" and ({0}) ", condWhere);
			}
			else
			// уровни выбора загружаются без ограничений
			{
				// For example, dirName " goods ", condWhere "A=1" and condOrder "B" give "select *
				// from GOODS where (A=1) order by B".
				queryText = "select * from " + dirName;
				if (condWhere.Length != 0)
					queryText = queryText + " where (" + condWhere + ")";
			}

			// The order clause is appended in both branches.
			if (condOrder.Length != 0)
				queryText = queryText + " order by " + condOrder;
			return queryText;
		}

		/// <summary>
		/// Метод проверяет наличие поля DelFlag в таблице
		/// </summary>
		/// <param name="dirName">Имя таблицы</param>
		/// <param name="cnParam">Параметры соединения с БД</param>
		/// <returns>Опредление присутствия поля DelFlag</returns>
		public static bool HasDelFlag(string dirName, ConnectionParam cnParam)
		{
			try
			{
					// Only the schema is read, and the column name is matched case-insensitively.
					// HasUpdateNum below does the same for UPDATENUM.
					OleDbCommand cmd = CreateNewCommand(cnParam);
					cmd.CommandText = "select * from " + dirName;
					DataTable table = new DataTable();
					OleDbDataAdapter adapter = new OleDbDataAdapter(cmd);	
					adapter.FillSchema(table, SchemaType.Source);
					adapter = null;
					foreach (DataColumn column in table.Columns)
						if (String.Compare(column.ColumnName, "delflag", true) == 0)
							return true;
					return false;
			}
			catch (OleDbException oleDbEx)
			{
				string errInfo = FormatError(oleDbEx);
				Log.Write(oleDbEx);
				throw new MPDbException(errInfo, oleDbEx);
			}
		}

		/// <summary>
		/// Метод проверяет наличие поля UpdateNum в таблице
		/// </summary>
		/// <param name="dirName">Имя таблицы</param>
		/// <param name="cnParam">Параметры соединения с БД</param>
		/// <returns>Опредление присутствия поля UpdateNum</returns>
		public static bool HasUpdateNum(string dirName, ConnectionParam cnParam)
		{
			try
			{
					OleDbCommand cmd = CreateNewCommand(cnParam);
					cmd.CommandText = "select * from " + dirName;
					DataTable table = new DataTable();
					OleDbDataAdapter adapter = new OleDbDataAdapter(cmd);	
					adapter.FillSchema(table, SchemaType.Source);
					adapter = null;
					foreach (DataColumn column in table.Columns)
						if (String.Compare(column.ColumnName, "updatenum", true) == 0)
							return true;
					return false;
			}
			catch (OleDbException oleDbEx)
			{
				string errInfo = FormatError(oleDbEx);
				Log.Write(oleDbEx);
				throw new MPDbException(errInfo, oleDbEx);
			}
		}

		/// <summary>
		/// Представляет sql-запросы для заполнения справочников для 
		/// нескольким уровней просмотра, в которых при запросах 
		/// к серверу БД нельзя использовать имена таблиц или 
		/// имента таблиц должны быть заключены в ".".
		/// Используется при запросах к внешним БД.
		/// Тэг {0} в запросах заменяются на код уровня просмотра соответствующей
		/// внешней БД
		/// </summary>
		private static readonly Hashtable SAreaQueries = DBConst.GetSAreaQueries();

		/// <summary>
		/// Создает новую команду с заданными параметрами подключения
		/// </summary>
		/// <param name="cnParam">Параметры подключения</param>
		/// <returns></returns>
		public static OleDbCommand CreateNewCommand(ConnectionParam cnParam)
		{
			try
			{
				// The transaction is attached only when inTransaction is true; otherwise the
				// command runs outside any transaction.
				OleDbCommand cmd = cnParam.dbConn.CreateCommand();
				cmd.CommandTimeout = cnParam.dbTimeout;
				if (cnParam.inTransaction)
					cmd.Transaction = cnParam.dbTrans;
				return cmd;
			}
			catch (OleDbException oleDbEx)
			{
				string errInfo = FormatError(oleDbEx);
				Log.Write(oleDbEx);
				throw new MPDbException(errInfo, oleDbEx);
			}
		}

		
		/// <summary>
		/// Формирует запрос к базе данных, который был последним выполнен, вместе
		/// со всей доступной информацией для отладки
		/// </summary>
		/// <param name="cmd">Объект-команда, содержащий информацию о запросе</param>
		/// <returns>Текст запроса</returns>
		public static string GetQueryForLog(OleDbCommand cmd)
		{
			// Only the command text is logged, not the parameter values.
			StringBuilder queryText = new StringBuilder("SQL statement: " + cmd.CommandText);
			return queryText.ToString();
		}

		/// <summary>
		/// Обрабатывает значение будущего SQL-запроса таким образом, чтобы при компиляции
		/// данного запроса на сервере SQL он имел правильный вид
		/// </summary>
		/// <param name="val">обрабатываемое значение</param>
		/// <returns>Обработанное значение</returns>
		public static string NormalizeValue(string val)
		{
			// The first and last characters are kept and every single quote between them is
			// doubled. For example, 'O'Neil' becomes 'O''Neil'. A trimmed value shorter than two
			// characters is returned as is.
			val = val.Trim();
			if (val.Length < 2)
				return val;
			val = val.Substring(0, 1) +
				  val.Substring(1, val.Length - 2).Replace("'", "''") +
				  val.Substring(val.Length - 1, 1);
			return val;
		}


		/// <summary>
		/// Метод обрабатывает ствроку данных, в которой присутствует 
		/// символ (') заменяя его на (''), что является правильным
		/// для формирования запроса
		/// </summary>
		/// <param name="val">обрабатываемое значение</param>
		/// <returns>Обработанное значение</returns>
		public static string NormalizeString(string val)
		{
			if (val.Length == 0)
				return val;
			
			// Every single quote is doubled, so O'Neil becomes O''Neil.
			val = val.Substring(0, val.Length).Replace("'", "''");
			return val;
			
		}

		/// <summary>
		/// Метод конвертирует данные из одной кодовой страницы ("ANSI" таблица кодировки)
		/// в другую
		/// </summary>
		/// <param name="sourceString">Строка для конвертирования</param>
		/// <param name="pageSource">Страница кодировки, из обторой идет конвертация</param>
		/// <param name="pageToConvert">Страница кодировки, в которую идет конвертация</param>
		/// <returns>Строка после конвертации</returns>
		public static string ConvertCodePage(string sourceString, DBConst.CodePages pageSource, DBConst.CodePages pageToConvert)
		{
			// Encodes with the source page and decodes the same bytes with the target page, so
			// each byte is reread under the target page.
			System.Text.Encoding enc1 = System.Text.Encoding.GetEncoding((int)pageSource);
			System.Text.Encoding enc2 = System.Text.Encoding.GetEncoding((int)pageToConvert);
			byte[] sourceBytes = enc1.GetBytes(sourceString);
			return enc2.GetString(sourceBytes);
		}

		/// <summary>
		/// Метод конвертирует все строковые значения [string] таблицы из одной кодовой страницы ("ANSI"
		/// таблица кодировки) в другую
		/// </summary>
		/// <param name="table">Таблица для конвертирования</param>
		/// <param name="pageSource">Страница кодировки, из обторой идет конвертация</param>
		/// <param name="pageToConvert">Страница кодировки, в которую идет конвертация</param>
		/// <returns>Таблица после конвертации</returns>
		public static DataTable ConvertCodePage(DataTable table, DBConst.CodePages pageSource, DBConst.CodePages pageToConvert)
		{
			// The table is changed in place and the same instance is returned. Read-only columns
			// are made writable and left that way. DBNull and non-string values are skipped.
			System.Text.Encoding enc1 = System.Text.Encoding.GetEncoding((int)pageSource);
			System.Text.Encoding enc2 = System.Text.Encoding.GetEncoding((int)pageToConvert);
			byte[] sourceBytes;
			foreach (DataRow row in table.Rows)
			{
				for (int i = 0; i < table.Columns.Count; i++)
				{
					if (table.Columns[i].ReadOnly == true)
					{
						table.Columns[i].ReadOnly = false;
					}
					// Конвертируем только значения типа string
					System.Object strValue = row[i] as string;
					if (strValue != null)
					{	
						sourceBytes = enc1.GetBytes((string)row[i]);
						row[i] = enc2.GetString(sourceBytes);
					}
				}
			}
			return table;
		}

		/// <summary>
		/// Удостоверяется, что структура переданной таблицы соответствует таблице в БД
		/// </summary>
		/// <param name="dbTableSchema">Таблица, взятая из БД</param>
		/// <param name="inputDirSchema">Входная таблица</param>
		public static void CheckSchema(
			DataTable dbTableSchema, 
			DataTable inputDirSchema)
		{
			// The table name comparison is case-sensitive. With equal column counts, finding every
			// database column in the input means both tables hold the same column names.
			if (dbTableSchema.Columns.Count != inputDirSchema.Columns.Count
				|| dbTableSchema.TableName != inputDirSchema.TableName)
			{
				string errMessage = String.Format(
					CultureStrings.ErrTableMapping,
					inputDirSchema.TableName, dbTableSchema.TableName);
				Log.Write(errMessage, Log.MessageType.Error);
				throw new MPDbException(errMessage);
			}

			foreach (DataColumn col in dbTableSchema.Columns)
			{
				// The name indexer returns null when the input has no column of that name.
				if (inputDirSchema.Columns[col.ColumnName] == null)
				{
					string errMessage = String.Format(
						CultureStrings.InputColAbsent,
						inputDirSchema.TableName,
						col.ColumnName);
					Log.Write(errMessage, Log.MessageType.Error);
					throw new MPDbException(errMessage);
				}
			}
		}

		/// <summary>
		/// Метод формирует строку запроса на основе параметров
		/// </summary>
		/// <param name="prepQuery">Параметры запроса</param>
		/// <returns>Текст запроса</returns>
		public static string ParseQuery(PrepQuery prepQuery)
		{
			// Формируем строку запроса
			string query = prepQuery.QueryText.Trim() + " ";
			// The trailing space added to the query lets a parameter at the very end still match.
			if (prepQuery.Parameters.Count > 0)
			{
				foreach (QueryParam param in prepQuery.Parameters)
				{
					// Позволяет корректно обработать параметры, в значении котоpых содержитс яимя параметра,
					// распооложенное за пределами скобок. Например, параметр :lcSaleAreaCode содержится в
					// значении параметра :lcSaleAreaCodes
					string paramName = QueryParam.ParamsPref + param.ParamName.Trim() + " ";
					// A placeholder is replaced only where it is followed by a space or a comma,
					// so a name that is the prefix of a longer name (code against codes) is not
					// replaced inside it.
					string paramName2 = QueryParam.ParamsPref + param.ParamName.Trim() + ",";
					if (param.ParamValue is string)
					{
						// For example, the value O'Neil turns "<prefix>code " into "'O''Neil' ".
						// The continue skips the DBNull and other branches.
						query = query.Replace(paramName, "'" + NormalizeString((string)param.ParamValue) + "'" + " ");
						query = query.Replace(paramName2, "'" + NormalizeString((string)param.ParamValue) + "'" + ",");
						continue;
					}
					if (param.ParamValue is System.DBNull)
					{
						// DBNull becomes the SQL keyword null.
						query = query.Replace(paramName, "null" + " ");
						query = query.Replace(paramName2, "null" + ",");
					}
					else
					{
						query = query.Replace(paramName, FormatValue(param.ParamValue) + " ");
						query = query.Replace(paramName2, FormatValue(param.ParamValue) + ",");
					}
				}
			}
			return query;
		}

		/// <summary>
		/// Формирует литерал значения для запроса независимо от текущей культуры
		/// </summary>
		private static string FormatValue(object val)
		{
			// A DateTime becomes a #yyyy-MM-dd HH:mm:ss# literal. Other values go through
			// Convert.ToString with the invariant culture, so the decimal 1.5 becomes "1.5" under
			// any current culture.
			if (val is DateTime)
				return "#" + ((DateTime)val).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "#";
			return Convert.ToString(val, CultureInfo.InvariantCulture);
		}

	}
}
