/*
 * Builds the queries for sending pending rows and for marking them as sent. There are three: a
 * system-log read limited to certain event codes, a read of unexported rows from a named table,
 * and an update whose key conditions come from a table schema. The read queries carry no
 * parameters, while the update carries one per primary-key column.
 */
namespace QuaneRen.MP2003.SyncService.DataPump
{
	using System.Data;
	using System.Text;

	using QuaneRen.MP2003.Globals;
	using QuaneRen.MP2003.DataProviders;

	public class StreamQueryHelper
	{
		#region Методы
		
		#region GetPrepQuery

		public static PrepQuery GetSysLogToSendQuery()
		{
			QueryParamCollection prms = new QueryParamCollection();

			StringBuilder strBuilder = new StringBuilder();

			strBuilder.Append("select * from " + SyncConst.SysLog.TableName + " ");

			// Matches only unexported rows whose event code lies inside three open ranges:
			// 10000–99999, 146001–149999 and 100000–145000. In SQL "and" binds before "or", which
			// keeps each pair of bounds together.
			strBuilder.AppendFormat("where {0}=0 " +
				"and ({1}>{2} and {1}<{3} or {1}>{4} and {1}<{5} or {1}>{6} and {1}<{7})",
				SyncConst.UpdateNumField, SyncConst.SysLog.EventCode,
				9999, 100000, 
				146000, 150000, 
				99999, 145001);

			PrepQuery query = new PrepQuery(strBuilder.ToString(), prms);

			return query;
		}

		public static PrepQuery GetDirToSendQuery(string dirName)
		{
			QueryParamCollection prms = new QueryParamCollection();

			StringBuilder strBuilder = new StringBuilder();

			strBuilder.Append("select * from " + dirName + " ");

			strBuilder.AppendFormat("where {0}=0",
				SyncConst.UpdateNumField);

			PrepQuery query = new PrepQuery(strBuilder.ToString(), prms);

			return query;
		}

		/// <summary>
		/// Throws MPException when the schema has no primary key, because the text would otherwise
		/// end in a bare "where". For keys A and B, the text ends "A=&lt;prefix&gt;A and
		/// B=&lt;prefix&gt;B". No values are given to the parameters here.
		/// </summary>
		public static PrepQuery GetMarkAsReadQuery(DataTable dirSchema)
		{
			if (dirSchema.PrimaryKey.Length == 0)
				throw new MPException(string.Format(CultureStrings.PrimaryKeysListIsEmpty, dirSchema.TableName));

			QueryParamCollection prms = new QueryParamCollection();

			StringBuilder strBuilder = new StringBuilder(
				string.Format("update {0} set {1}=1 where ", dirSchema.TableName, SyncConst.UpdateNumField));

			for(int i=0; i<dirSchema.PrimaryKey.Length; i++)
			{
				DataColumn dc = dirSchema.PrimaryKey[i];
				
				strBuilder.AppendFormat("{1}={0}{1}", QueryParam.ParamsPref, dc.ColumnName);

				prms.Add(new QueryParam(dirSchema.TableName, dc.ColumnName, dc.ColumnName));

				if (i < dirSchema.PrimaryKey.Length-1)
					strBuilder.Append(" and ");
			}

			PrepQuery query = new PrepQuery(strBuilder.ToString(), prms);

			return query;
		}

		#endregion GetPrepQuery

		#endregion Методы
	}
}
