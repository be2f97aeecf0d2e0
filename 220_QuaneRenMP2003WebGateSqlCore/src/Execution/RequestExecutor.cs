/*
 * Answers an HTTP request by running a named function. Execute takes the function name from the
 * URL, looks it up in PluginProfile, and rejects the request as bad if the function is missing or
 * not executable. Otherwise, inside ExecutableSession.Execute on the group's connection, it builds
 * a parameterized query, runs it according to the function's query type, and writes the result as
 * XML. The XML is returned UTF-8 encoded with status 200. Column types used for parameter
 * conversion are read once per connection and table and kept in a static cache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Execution
{
	/// <summary>
	/// Выполняет запрос /PluginID/функция?параметр=значение: текст функции с параметрами из
	/// адреса (по имени) на соединении её группы. Ответ - XML: строки выборки - элементы
	/// ResultQuery с полями, значение - элемент Result, запрос без результата - AffectedRowsCount.
	/// </summary>
	public static class RequestExecutor
	{
		/// <summary>Элемент одной строки выборки.</summary>
		public const string ResultQueryElement = "ResultQuery";
		/// <summary>Элемент значения функции-значения.</summary>
		public const string ResultElement = "Result";
		/// <summary>Элемент числа строк запроса без результата.</summary>
		public const string AffectedRowsCountElement = "AffectedRowsCount";
		/// <summary>Раздел ответа с результатом.</summary>
		public const string ResultSectionName = "ResultSet";

		/// <summary>
		/// Типы полей таблиц соединений (соединение, таблица) - по ним значения параметров
		/// приводятся к типу поля.
		/// </summary>
		private static readonly Dictionary<string, DataTable> schemas = new Dictionary<string, DataTable>(StringComparer.OrdinalIgnoreCase);

		/// <exception cref="WebGateBadRequestException">Нет функции или она не выполняется, значение параметра не подходит к его полю.</exception>
		public static IHttpResponsePacket Execute(IHttpRequestPacket packet)
		{
			if (packet == null)
				throw new ArgumentNullException("packet");

			string functionName = HttpHelper.GetMethodName(packet.Url);
			if (functionName.Length == 0)
				throw new WebGateBadRequestException(CoreStrings.FunctionNameAbsence);

			ExecutableFunction function = PluginProfile.Instance.GetFunction(functionName);
			if (function == null || !function.IsExecutable)
				throw new WebGateBadRequestException(string.Format(CoreStrings.FunctionNotFound, functionName));

			Connection connection = function.Group.Connection;
			// The query, any schema read and the result read all run on the one leased session; an
			// MPDbException from any of them closes that session instead of returning it to the
			// pool.
			string xml = ExecutableSession.Execute(connection, delegate(MPBaseMediator db)
			{
				PrepQuery query = BuildQuery(function.Function, packet, connection, db);
				XMLPluginDocument document = new XMLPluginDocument();
				document.Open();
				document.OpenSection(ResultSectionName);
				// SQLScalar writes one Result element and SQLNonQuery writes the affected row
				// count; every other type is read as a table whose rows become ResultQuery
				// elements.
				switch (function.Function.QueryType)
				{
					case SQLQueryType.SQLScalar:
						object value = db.GetScalar(query);
						document.Write(ResultElement, FormatValue(value));
						break;
					case SQLQueryType.SQLNonQuery:
						document.Write(AffectedRowsCountElement, db.ExecuteNonQuery(query));
						break;
					default:
						DataTable table = db.GetDir(query, false, 0);
						table.TableName = ResultQueryElement;
						document.Write(table);
						break;
				}
				document.CloseSection();
				document.Close();
				return document.XMLDocument;
			});

			HttpResponsePacketBase response = new HttpResponsePacketBase(200, Encoding.UTF8.GetBytes(xml));
			response.Headers.Add(HttpConst.ContentType, HttpConst.ResponseContentType + "; charset=utf-8");
			return response;
		}

		/// <summary>
		/// Запрос функции: каждый её параметр привязан по имени к значению из адреса (нет в
		/// адресе - NULL), приведённому к типу поля TableName.FieldName.
		/// </summary>
		private static PrepQuery BuildQuery(Function function, IHttpRequestPacket packet, Connection connection, MPBaseMediator db)
		{
			QueryParamCollection parameters = new QueryParamCollection();
			foreach (Parameter parameter in function.Parameters)
			{
				// A parameter missing from the URL, or a request with no URL parameters at all,
				// gives null, which is bound as NULL.
				string text = packet.UrlParameters == null ? null : packet.UrlParameters[parameter.Name];
				QueryParam queryParam;
				// Without both a table and a field there is no column to take a type from, so the
				// raw text is bound as a string.
				if (string.IsNullOrEmpty(parameter.TableName) || string.IsNullOrEmpty(parameter.FieldName))
				{
					queryParam = new QueryParam(null, null, parameter.Name, text);
					queryParam.DbType = DbType.String;
				}
				else
				{
					object value = text == null ? null : ConvertValue(text, parameter, connection, db);
					queryParam = new QueryParam(parameter.TableName, parameter.FieldName, parameter.Name, value);
				}
				parameters.Add(queryParam);
			}
			return new PrepQuery(function.SqlText, parameters);
		}

		private static object ConvertValue(string text, Parameter parameter, Connection connection, MPBaseMediator db)
		{
			DataTable schema;
			// The key joins the connection's DbId and the table name, for example 3.Orders; the
			// dictionary ignores case, so orders and ORDERS share one entry.
			string key = connection.DbId + "." + parameter.TableName;
			// The lock also covers the schema read, so concurrent first requests for the same
			// table load it only once; a read that throws leaves nothing cached.
			lock (schemas)
			{
				if (!schemas.TryGetValue(key, out schema))
				{
					schema = db.GetDirSchema(parameter.TableName);
					schemas[key] = schema;
				}
			}
			int index = schema.Columns.IndexOf(parameter.FieldName);
			if (index < 0)
				throw new WebGateBadRequestException(string.Format(CoreStrings.ParameterFieldNotFound, parameter.Name, parameter.TableName, parameter.FieldName));
			Type type = schema.Columns[index].DataType;
			try
			{
				if (type == typeof(string))
					return text;
				// Only 1, or true in any letter case, counts as true; any other text gives false
				// rather than an error.
				if (type == typeof(bool))
					return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
				if (type == typeof(DateTime))
					return DateTime.Parse(text, CultureInfo.InvariantCulture);
				if (type == typeof(Guid))
					return new Guid(text);
				// Any other type goes through Convert.ChangeType with invariant culture after
				// commas become dots, so 12,5 and 12.5 both give 12.5 for a decimal column. Any
				// failure here, including a bad date or Guid, is reported as a bad request naming
				// the parameter and its text.
				return Convert.ChangeType(text.Replace(',', '.'), type, CultureInfo.InvariantCulture);
			}
			catch (Exception ex)
			{
				throw new WebGateBadRequestException(string.Format(CoreStrings.ParameterValueError, parameter.Name, text), ex);
			}
		}

		private static string FormatValue(object value)
		{
			// Null and DBNull both give an empty Result element; numbers and dates are formatted
			// with invariant culture, so the output does not depend on the server's locale.
			if (value == null || value == DBNull.Value)
				return string.Empty;
			IFormattable formattable = value as IFormattable;
			return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
		}
	}
}
