/*
 * Builds prepared queries for the TSTransLog table: select all rows, delete one row by TransLogID,
 * and insert one row of ten columns. Each format string uses {0} for QueryParam.ParamsPref, {1}
 * for the table name, and {2} onward for column names. Each column therefore appears once by name
 * and once as a prefixed placeholder. One QueryParam is added per placeholder, and PrepQuery pairs
 * the text with that collection.
 */
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.TSServer.Service
{
	internal class TransQueryBuilder
	{
		/// <summary>
		/// Holds no state, because every builder method is static.
		/// </summary>
		public TransQueryBuilder()
		{
		}

		public static PrepQuery GetAllTrans()
		{
			QueryParamCollection paramColl = new QueryParamCollection();

			// ParamsPref is passed as {0} but not used in this format, which keeps the argument
			// positions the same as in the other builders. The query has no placeholders, so the
			// parameter collection stays empty.
			string query= 
				string.Format(
					"select * from {1}", 
					QueryParam.ParamsPref, 
					QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TableName);

			return new PrepQuery(query, paramColl);
		}

		public static PrepQuery DeleteTransByID()
		{
			QueryParamCollection paramColl = new QueryParamCollection();

			// Produces a text of the form "delete from table where TransLogID=prefix+TransLogID",
			// so the single placeholder is named after its column.
			string query= 
				string.Format(
				"delete from {1} where {2}={0}{2}", 
				QueryParam.ParamsPref, 
				QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TableName, 
				QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TransLogID);

			// Built from the table name and the TransLogID column name given twice, matching the
			// placeholder in the text.
			paramColl.Add(new QueryParam(QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TableName, 
				QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TransLogID, 
				QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TransLogID));

			return new PrepQuery(query, paramColl);
		}

		public static PrepQuery CreateTrans()
		{
			QueryParamCollection paramColl = new QueryParamCollection();

            // Ten columns take indexes {2} to {11}. The column list and the values list use the
            // same order, so adding a column needs a new index in both lists and a new argument
            // here.
            string query =
				string.Format(
				"insert into {1} ({2},{3},{4},{5},{6},{7},{8},{9},{10},{11}) values ({0}{2},{0}{3},{0}{4},{0}{5},{0}{6},{0}{7},{0}{8},{0}{9},{0}{10},{0}{11})",
                QueryParam.ParamsPref,
                QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TableName,
                QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TransLogID,
                QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TransID,
                QuaneRen.MP2003.Globals.SyncConst.TSTransLog.ACode,
                QuaneRen.MP2003.Globals.SyncConst.TSTransLog.CardNumber,
                QuaneRen.MP2003.Globals.SyncConst.TSTransLog.Mfo,
                QuaneRen.MP2003.Globals.SyncConst.TSTransLog.RCode,
                QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TransSum,
                QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TransInfo,
                QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TransType,
				QuaneRen.MP2003.Globals.SyncConst.TSTransLog.VirtualDeviceId);

			// Each Add below follows the DeleteTransByID pattern for one column, in the same order
			// as the column list of the insert.
			paramColl.Add(new QueryParam(QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TableName, 
				QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TransLogID, 
				QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TransLogID));

			paramColl.Add(new QueryParam(QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TableName, 
				QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TransID, 
				QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TransID));

			paramColl.Add(new QueryParam(QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TableName, 
				QuaneRen.MP2003.Globals.SyncConst.TSTransLog.ACode, 
				QuaneRen.MP2003.Globals.SyncConst.TSTransLog.ACode));

			paramColl.Add(new QueryParam(QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TableName, 
				QuaneRen.MP2003.Globals.SyncConst.TSTransLog.CardNumber, 
				QuaneRen.MP2003.Globals.SyncConst.TSTransLog.CardNumber));

			paramColl.Add(new QueryParam(QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TableName, 
				QuaneRen.MP2003.Globals.SyncConst.TSTransLog.Mfo, 
				QuaneRen.MP2003.Globals.SyncConst.TSTransLog.Mfo));

			paramColl.Add(new QueryParam(QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TableName, 
				QuaneRen.MP2003.Globals.SyncConst.TSTransLog.RCode, 
				QuaneRen.MP2003.Globals.SyncConst.TSTransLog.RCode));

			paramColl.Add(new QueryParam(QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TableName, 
				QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TransSum, 
				QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TransSum));

			paramColl.Add(new QueryParam(QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TableName, 
				QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TransInfo, 
				QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TransInfo));

			paramColl.Add(new QueryParam(QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TableName, 
				QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TransType, 
				QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TransType));

			paramColl.Add(new QueryParam(QuaneRen.MP2003.Globals.SyncConst.TSTransLog.TableName,
				QuaneRen.MP2003.Globals.SyncConst.TSTransLog.VirtualDeviceId, 
				QuaneRen.MP2003.Globals.SyncConst.TSTransLog.VirtualDeviceId));


			return new PrepQuery(query, paramColl);
		}
	}
}
