/*
 * Reads and changes order-request documents and their problem-document records through a shared
 * DataProvider, turning each public call into a PrepQuery run by LoadData, ExecuteNonQuery or
 * SaveData. Queries with a fixed shape are built once per instance by the static builders and kept
 * in fields, and each call only writes its key values into that query's parameters before running
 * it. Queries that depend on a list of SAreaID values or a date range are assembled as new text on
 * every call. Every public method holds a lock on the provider, so calls through gateways sharing
 * it run one at a time and the cached parameter values cannot be overwritten while a query runs.
 * Load methods clear their target table or data set before filling it.
 */
using System;
using System.Data.SqlTypes;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.Documents.Gateways
{
	public class DocRequestGateway : Gateway
	{
		/// <summary>
		/// Names for the two date-bound parameters; both bind the same date column, so they need
		/// names that differ from the column-name-based names the other parameters use.
		/// </summary>
		private const string PRM_DATE_FROM = "PRM_DATE_FROM";
		private const string PRM_DATE_TO = "PRM_DATE_TO";
		/// <summary>
		/// Built once when the instance is created; between calls only the parameter values change,
		/// which is why every use happens inside the provider lock.
		/// </summary>
		private PrepQuery loadDocumentQuery = GetLoadDocumentQuery();
		private PrepQuery loadDocumentHeaderQuery = GetLoadDocumentHeaderQuery();
		private PrepQuery loadDocumentItemsQuery = GetLoadDocumentItemsQuery();
		private PrepQuery loadProblemDocByIDsQuery = GetLoadProblemDocByIDsQuery();
		private PrepQuery loadAllProblemDocQuery = GetLoadAllProblemDocQuery();
		private PrepQuery delDocumentByIDsQuery = GetDelDocumentByIDsQuery();
		private PrepQuery delProblemDocByIDsQuery = GetDelProblemDocByIDsQuery();
		private PrepQuery setUpdateNumDocByIDAndSAreaIDQuery = SetUpdateNumDocByIDAndSAreaIDQuery();
		public DocRequestGateway(DataProvider dataProvider) : base(dataProvider)
		{
		}
		#region Public Methods
		/// <summary>
		/// Fills table with the request rows of the given areas whose update number is above -1,
		/// building a new query from sareaIDList on each call.
		/// </summary>
		public void LoadAllDocumentHeader(int[] sareaIDList, DocumentDataSet.DOCREQUESTDataTable table)
		{
			lock(this.dataProvider)
			{
				table.Clear();

				PrepQuery undqInitialQuery = GetLoadAllDocumentHeaderQuery(sareaIDList);
				dataProvider.LoadData(table, undqInitialQuery);
			}
		}
		/// <summary>
		/// Clears the whole data set, then loads the request row with this document and area ID and
		/// a zero delete flag. If none is found it returns with the header and item tables left
		/// empty; otherwise the matching header is loaded, and the item rows too only when
		/// loadItems is true.
		/// </summary>
		public void LoadDocument(int docID, int sareaID, DocumentDataSet dataSet, bool loadItems)
		{
			lock(this.dataProvider)
			{
				dataSet.Clear();

				//загрузка заказа
				this.loadDocumentQuery.Parameters.SetValue(SyncConst.DocRequest.DocID, docID);
				this.loadDocumentQuery.Parameters.SetValue(SyncConst.DocRequest.SAreaID, sareaID);
				dataProvider.LoadData(dataSet.DOCREQUEST, this.loadDocumentQuery);

				// A missing or flagged-deleted request stops here, so callers can test
				// DOCREQUEST.Rows.Count afterwards to tell whether the document was found.
				if(dataSet.DOCREQUEST.Rows.Count == 0) return;

				//загрузка заголовка заказа
				this.loadDocumentHeaderQuery.Parameters.SetValue(SyncConst.DocRequestHeader.DocID, docID);
				this.loadDocumentHeaderQuery.Parameters.SetValue(SyncConst.DocRequestHeader.SAreaID, sareaID);
				dataProvider.LoadData(dataSet.DOCREQUESTHEADER, this.loadDocumentHeaderQuery);

				if(loadItems)
				{
					//загрузка тела заказа
					this.loadDocumentItemsQuery.Parameters.SetValue(SyncConst.DocRequestItems.DocID, docID);
					this.loadDocumentItemsQuery.Parameters.SetValue(SyncConst.DocRequestItems.SAreaID, sareaID);
					dataProvider.LoadData(dataSet.DOCREQUESTITEMS, this.loadDocumentItemsQuery);
				}
			}
		}
		/// <summary>
		/// Removes the request rows matching both IDs outright; unlike the loads, no delete-flag
		/// condition is applied.
		/// </summary>
		public void DeleteDocument(int docID, int sareaID)
		{
			lock(this.dataProvider)
			{
				this.delDocumentByIDsQuery.Parameters.SetValue(SyncConst.DocRequest.DocID, docID);
				this.delDocumentByIDsQuery.Parameters.SetValue(SyncConst.DocRequest.SAreaID, sareaID);
				dataProvider.ExecuteNonQuery(this.delDocumentByIDsQuery);
			}
		}
		/// <summary>
		/// Passes the table to the provider's SaveData under the same lock as the reads.
		/// </summary>
		public void SaveProblemDoc(DocumentDataSet.PROBLEMDOCDataTable table)
		{
			lock(this.dataProvider)
			{
				dataProvider.SaveData(table);
			}
		}
		public void LoadProblemDoc(int docID, int sareaID, DocumentDataSet.PROBLEMDOCDataTable table)
		{
			lock(this.dataProvider)
			{
				table.Clear();
				this.loadProblemDocByIDsQuery.Parameters.SetValue(SyncConst.ProblemDoc.DocID, docID);
				this.loadProblemDocByIDsQuery.Parameters.SetValue(SyncConst.ProblemDoc.SAreaID, sareaID);
				dataProvider.LoadData(table, this.loadProblemDocByIDsQuery);
			}
		}
		/// <summary>
		/// Loads every problem-document row, with no area, date or delete-flag filter.
		/// </summary>
		public void LoadAllProblemDoc(DocumentDataSet.PROBLEMDOCDataTable table)
		{
			lock(this.dataProvider)
			{
				table.Clear();
				dataProvider.LoadData(table, this.loadAllProblemDocQuery);
			}
		}
		/// <summary>
		/// Area-filtered load; an empty list or any 0 in it drops the area filter, as traced in
		/// GetLoadProblemDocBySAreaQuery.
		/// </summary>
		public void LoadAllProblemDoc(int[] sareaIDList, DocumentDataSet.PROBLEMDOCDataTable table)
		{
			lock(this.dataProvider)
			{
				table.Clear();

				PrepQuery undqInitialQuery = GetLoadProblemDocBySAreaQuery(sareaIDList);
				dataProvider.LoadData(table, undqInitialQuery);
			}
		}
		/// <summary>
		/// When either date is given, keeps only problem documents whose ID is among non-deleted
		/// requests dated within the bounds; with both dates null it behaves exactly like the
		/// area-only overload.
		/// </summary>
		public void LoadProblemDoc(int[] sareaIDList, DocumentDataSet.PROBLEMDOCDataTable table, DateTime? dateFrom, DateTime? dateTo)
		{
			lock(this.dataProvider)
			{
				table.Clear();

				PrepQuery initialQuery = GetLoadProblemDocBySAreaQuery(sareaIDList, dateFrom, dateTo);
				dataProvider.LoadData(table, initialQuery);
			}
		}
		public void DeleteProblemDoc(int docID, int sareaID)
		{
			lock(this.dataProvider)
			{
				this.delProblemDocByIDsQuery.Parameters.SetValue(SyncConst.ProblemDoc.DocID, docID);
				this.delProblemDocByIDsQuery.Parameters.SetValue(SyncConst.ProblemDoc.SAreaID, sareaID);
				dataProvider.ExecuteNonQuery(this.delProblemDocByIDsQuery);
			}
		}
		/// <summary>
		/// Writes updateNum into the update-number column of the request row matching both IDs; a
		/// value of -1 or less keeps that row out of LoadAllDocumentHeader.
		/// </summary>
		public void SetUpdateNum(int docID, int sareaID, int updateNum)
		{
			lock(this.dataProvider)
			{
				this.setUpdateNumDocByIDAndSAreaIDQuery.Parameters.SetValue(SyncConst.ProblemDoc.DocID, docID);
				this.setUpdateNumDocByIDAndSAreaIDQuery.Parameters.SetValue(SyncConst.ProblemDoc.SAreaID, sareaID);
				this.setUpdateNumDocByIDAndSAreaIDQuery.Parameters.SetValue(SyncConst.UpdateNumField, updateNum);
				dataProvider.ExecuteNonQuery(this.setUpdateNumDocByIDAndSAreaIDQuery);
			}
		}
		#endregion
		private static PrepQuery GetLoadAllDocumentHeaderQuery(int[] sareaIDList)
		{
			QueryParamCollection allParams = new QueryParamCollection();
			string query = "";
			#region определение точек
			bool all = false;
			string sareaIDsWhereString = "";
			// An empty list, or a list holding only 0, means all areas.
			if(sareaIDList.Length == 0 || (sareaIDList.Length == 1 && sareaIDList[0] == 0))
			{
				all = true;
			}
			else
			{
				// Joins the IDs into a comma list; meeting a 0 switches to all areas and stops.
				// Example: {3,5} gives "3,5" and an in (3,5) filter, while {3,0,7} stops at the 0,
				// so 7 is never read and no area filter is used.
				foreach(int sareaID in sareaIDList)
				{
					if(sareaIDsWhereString.Length > 0) sareaIDsWhereString += ",";
					sareaIDsWhereString += sareaID.ToString();

					if(sareaID == 0)
					{
						all = true;
						break;
					}
				}
			}
			#endregion

			#region Составление запроса
			// The area IDs are written into the text as plain numbers, so this query takes no
			// parameters and allParams stays empty.
			if(all)
				query = string.Format("select * from {1} where {2}>-1", 
					QueryParam.ParamsPref,
					SyncConst.DocRequest.TableName, 
					SyncConst.UpdateNumField);			
			else
				query = string.Format("select * from {1} where {2} in ({3}) and {4}>-1", 
					QueryParam.ParamsPref,
					SyncConst.DocRequest.TableName, 
					SyncConst.DocRequest.SAreaID,
					sareaIDsWhereString,
					SyncConst.UpdateNumField);			
			#endregion
			return new PrepQuery(query, allParams);			
		}
		private static PrepQuery GetLoadDocumentQuery()
		{
			QueryParamCollection allParams = new QueryParamCollection();
			string query = "";
			#region Составление строки запроса
			// Each {2}={0}{2} compares a column with a parameter named by the prefix plus that
			// same column name, which is why the QueryParam entries below pass the column name as
			// the parameter name as well, and why callers set values by column name.
			query = string.Format("select * from {1} where {2}={0}{2} and {3}={0}{3} and {4}=0",
				QueryParam.ParamsPref,
				SyncConst.DocRequest.TableName,
				SyncConst.DocRequest.DocID,
				SyncConst.DocRequest.SAreaID,
				SyncConst.DelFlagField);
			#endregion
			QueryParam qpDocID = new QueryParam(
				SyncConst.DocRequest.TableName,
				SyncConst.DocRequest.DocID,
				SyncConst.DocRequest.DocID);
			allParams.Add(qpDocID);
			QueryParam qpSAreaID = new QueryParam(
				SyncConst.DocRequest.TableName,
				SyncConst.DocRequest.SAreaID,
				SyncConst.DocRequest.SAreaID);
			allParams.Add(qpSAreaID);
			return new PrepQuery(query, allParams);			
		}
		private static PrepQuery GetLoadDocumentHeaderQuery()
		{
			QueryParamCollection allParams = new QueryParamCollection();
			string query = "";
			#region Составление строки запроса
			query = string.Format("select * from {1} where {2}={0}{2} and {3}={0}{3} and {4}=0",
				QueryParam.ParamsPref,
				SyncConst.DocRequestHeader.TableName, 
				SyncConst.DocRequestHeader.DocID, 
				SyncConst.DocRequestHeader.SAreaID,
				SyncConst.DelFlagField);            
			#endregion
			QueryParam qpDocID = new QueryParam(
				SyncConst.DocRequestHeader.TableName,
				SyncConst.DocRequestHeader.DocID,
				SyncConst.DocRequestHeader.DocID);
			allParams.Add(qpDocID);
			QueryParam qpSAreaID = new QueryParam(
				SyncConst.DocRequestHeader.TableName,
				SyncConst.DocRequestHeader.SAreaID,
				SyncConst.DocRequestHeader.SAreaID);
			allParams.Add(qpSAreaID);
			return new PrepQuery(query, allParams);			
		}
		private static PrepQuery GetLoadDocumentItemsQuery()
		{
			QueryParamCollection allParams = new QueryParamCollection();
			string query = "";
			#region Составление строки запроса
			query = string.Format("select * from {1} where {2}={0}{2} and {3}={0}{3} and {4}=0",
				QueryParam.ParamsPref,
				SyncConst.DocRequestItems.TableName, 
				SyncConst.DocRequestItems.DocID,
				SyncConst.DocRequestItems.SAreaID,
				SyncConst.DelFlagField);
			#endregion
			QueryParam qpDocID = new QueryParam(
				SyncConst.DocRequestItems.TableName,
				SyncConst.DocRequestItems.DocID,
				SyncConst.DocRequestItems.DocID);
			allParams.Add(qpDocID);
			QueryParam qpSAreaID = new QueryParam(
				SyncConst.DocRequestItems.TableName,
				SyncConst.DocRequestItems.SAreaID,
				SyncConst.DocRequestItems.SAreaID);
			allParams.Add(qpSAreaID);
			return new PrepQuery(query, allParams);			
		}
		private static PrepQuery GetDelDocumentByIDsQuery()
		{
			QueryParamCollection allParams = new QueryParamCollection();
			string query = "";
			#region Составление строки запроса 
			// Matches both keys and nothing else, so flagged-deleted rows are removed too.
			query = string.Format("delete from {1} where {2}={0}{2} and {3}={0}{3}",
				QueryParam.ParamsPref, 
				SyncConst.DocRequest.TableName, 
				SyncConst.DocRequest.DocID,
				SyncConst.DocRequest.SAreaID);
			#endregion

			QueryParam qp = new QueryParam(
				SyncConst.DocRequest.TableName,
				SyncConst.DocRequest.DocID,
				SyncConst.DocRequest.DocID);
			allParams.Add(qp);
			qp = new QueryParam(
				SyncConst.DocRequestItems.TableName,
				SyncConst.DocRequest.SAreaID,
				SyncConst.DocRequest.SAreaID);
			allParams.Add(qp);

			return new PrepQuery(query, allParams);
		}
		private static PrepQuery GetLoadProblemDocByIDsQuery()
		{
			QueryParamCollection allParams = new QueryParamCollection();
			string query = "";
			#region Составление строки запроса
			query = string.Format("select * from {1} where {2}={0}{2} and {3}={0}{3}",
				QueryParam.ParamsPref,
				SyncConst.ProblemDoc.TableName, 
				SyncConst.ProblemDoc.DocID,
				SyncConst.ProblemDoc.SAreaID);
			#endregion
			QueryParam qpDocID = new QueryParam(
				SyncConst.ProblemDoc.TableName,
				SyncConst.ProblemDoc.DocID,
				SyncConst.ProblemDoc.DocID);
			allParams.Add(qpDocID);
			QueryParam qpSAreaID = new QueryParam(
				SyncConst.ProblemDoc.TableName,
				SyncConst.ProblemDoc.SAreaID,
				SyncConst.ProblemDoc.SAreaID);
			allParams.Add(qpSAreaID);
			return new PrepQuery(query, allParams);			
		}
		/// <summary>
		/// Fixed full-table select with no parameters, shared by every call of LoadAllProblemDoc
		/// without arguments.
		/// </summary>
		private static PrepQuery GetLoadAllProblemDocQuery()
		{
			QueryParamCollection allParams = new QueryParamCollection();
			string query = "";
			query = string.Format("select * from {1}",
				QueryParam.ParamsPref, 
				SyncConst.ProblemDoc.TableName);
			return new PrepQuery(query, allParams);			
		}
		private static PrepQuery GetLoadProblemDocBySAreaQuery(int[] sareaIDList)
		{
			QueryParamCollection allParams = new QueryParamCollection();
			string query = "";
			#region определение точек
			bool all = false;
			string sareaIDsWhereString = "";
			// Unlike the header builder, a lone 0 is not caught here but by the loop below; the
			// outcome, no area filter, is the same.
			if(sareaIDList.Length == 0)
			{
				all = true;
			}
			else
			{
				foreach(int sareaID in sareaIDList)
				{
					if(sareaIDsWhereString.Length > 0) sareaIDsWhereString += ",";
					sareaIDsWhereString += sareaID.ToString();

					if(sareaID == 0)
					{
						all = true;
						break;
					}
				}
			}
			#endregion

			#region Составление строки запроса
			if(all)
				query = string.Format("select * from {1}", 
					QueryParam.ParamsPref,
					SyncConst.ProblemDoc.TableName);			
			else
				query = string.Format("select * from {1} where {2} in ({3})", 
					QueryParam.ParamsPref,
					SyncConst.ProblemDoc.TableName, 
					SyncConst.ProblemDoc.SAreaID,
					sareaIDsWhereString);			
			#endregion
			return new PrepQuery(query, allParams);
		}
		/// <summary>
		/// Builds an outer select on the problem-document table, optionally limited to the listed
		/// areas, whose DocID must be in an inner select of DocIDs from non-deleted requests
		/// narrowed to the same areas and to the date bounds.
		/// </summary>
		private static PrepQuery GetLoadProblemDocBySAreaQuery(int[] sareaIDList, DateTime? dateFrom, DateTime? dateTo)
		{
			// With no bounds this defers to the simpler query, so the code below always has at
			// least one bound to add.
			if(!dateFrom.HasValue && !dateTo.HasValue) return GetLoadProblemDocBySAreaQuery(sareaIDList);
			QueryParamCollection allParams = new QueryParamCollection();
			string query = "";
			#region определение точек
			bool all = false;
			string sareaIDsWhereString = "";
			if(sareaIDList.Length == 0)
 			{
				all = true;
			}
 			else
			{
				foreach(int sareaID in sareaIDList)
				{
					if(sareaIDsWhereString.Length > 0) sareaIDsWhereString += ",";
					sareaIDsWhereString += sareaID.ToString();

					if(sareaID == 0)
					{
						all = true;
						break;
					}
				}
			}
			#endregion

			#region Составление строки запроса
			string innerQuery = "";
			// In the all-areas case neither the outer nor the inner query carries an area
			// condition; the text ends with an open "in (" that is closed at the end.
			if(all)
			{
				query = string.Format("select * from {1} where {2} in (",
					QueryParam.ParamsPref,
					SyncConst.ProblemDoc.TableName,
					SyncConst.ProblemDoc.DocID);
				innerQuery = string.Format("select {1} from {0} where {2}=0",
					SyncConst.DocRequest.TableName, 
					SyncConst.DocRequest.DocID,
					SyncConst.DelFlagField);			
			}
			else		
			{
				query = string.Format("select * from {1} where {2} in ({3}) and {4} in (",
					QueryParam.ParamsPref,
					SyncConst.ProblemDoc.TableName, 
					SyncConst.ProblemDoc.SAreaID,
					sareaIDsWhereString,
					SyncConst.ProblemDoc.DocID);
				innerQuery = string.Format("select {1} from {0} where {2}=0 and {3} in ({4})",
					SyncConst.DocRequest.TableName, 
					SyncConst.DocRequest.DocID,
					SyncConst.DelFlagField,
					SyncConst.DocRequest.SAreaID, sareaIDsWhereString);			
			}			

			// Adds one joining "and" after the delete-flag test; the upper bound adds its own
			// "and" only when a lower bound came first. Example with both dates: inner ends
			// "flag=0 and  DocDate>=prefixPRM_DATE_FROM and DocDate<=prefixPRM_DATE_TO".
			if(dateFrom.HasValue || dateTo.HasValue)
				innerQuery += " and ";

			if(dateFrom.HasValue)
			{
				innerQuery = string.Format(" {0} {2}>={1}{3}",
					innerQuery,
					QueryParam.ParamsPref,
					SyncConst.DocRequest.DocDate,
					PRM_DATE_FROM);
				// The bound is passed through DateTimeHelper.ToLogDate before binding, so the
				// compared value has whatever form that helper returns.
				allParams.Add(new QueryParam(
					SyncConst.DocRequest.TableName, SyncConst.DocRequest.DocDate, 
					PRM_DATE_FROM, QuaneRen.Globals.DateTimeHelper.ToLogDate(dateFrom.Value)));
			}
			// With only an upper bound, p stays empty and the text reads "flag=0 and
			// DocDate<=prefixPRM_DATE_TO".
			if(dateTo.HasValue)
			{
				string p = "";
				if(dateFrom.HasValue) p = "and";
				innerQuery = string.Format("{0} {4} {2}<={1}{3}",
					innerQuery,
					QueryParam.ParamsPref,
					SyncConst.DocRequest.DocDate,
					PRM_DATE_TO, p);
				allParams.Add(new QueryParam(
					SyncConst.DocRequest.TableName, SyncConst.DocRequest.DocDate, 
					PRM_DATE_TO, QuaneRen.Globals.DateTimeHelper.ToLogDate(dateTo.Value)));
			}
			// Closes the "in (" left open by the outer query text.
			query = query + innerQuery + ")";
			#endregion
			return new PrepQuery(query, allParams);
		}
		/// <summary>
		/// Delete keyed on both document and area ID in the problem-document table, with no
		/// delete-flag condition.
		/// </summary>
		private static PrepQuery GetDelProblemDocByIDsQuery()
		{
			QueryParamCollection allParams = new QueryParamCollection();
			string query = "";
			#region Составление строки запроса 
			query = string.Format("delete from {1} where {2}={0}{2} and {3}={0}{3}",
				QueryParam.ParamsPref, 
				SyncConst.ProblemDoc.TableName, 
				SyncConst.ProblemDoc.DocID,
				SyncConst.ProblemDoc.SAreaID);
			#endregion

			QueryParam qp = new QueryParam(
				SyncConst.ProblemDoc.TableName,
				SyncConst.ProblemDoc.DocID,
				SyncConst.ProblemDoc.DocID);
			allParams.Add(qp);
			qp = new QueryParam(
				SyncConst.ProblemDoc.TableName,
				SyncConst.ProblemDoc.SAreaID,
				SyncConst.ProblemDoc.SAreaID);
			allParams.Add(qp);

			return new PrepQuery(query, allParams);
		}
		/// <summary>
		/// Builds the update behind SetUpdateNum, with three parameters: the new update number and
		/// the two keys selecting the row.
		/// </summary>
		private static PrepQuery SetUpdateNumDocByIDAndSAreaIDQuery()
		{
			QueryParamCollection allParams = new QueryParamCollection();
			string query = "";
			#region Составление строки запроса 
			query = string.Format("update {1} set {4}={0}{4} where {2}={0}{2} and {3}={0}{3}",
				QueryParam.ParamsPref, 
				SyncConst.DocRequest.TableName, 
				SyncConst.DocRequest.DocID,
				SyncConst.DocRequest.SAreaID,
				SyncConst.UpdateNumField);
			#endregion

			allParams.Add(new QueryParam(
				SyncConst.DocRequest.TableName,
				SyncConst.DocRequest.DocID,
				SyncConst.DocRequest.DocID));
			allParams.Add(new QueryParam(
				SyncConst.DocRequest.TableName,
				SyncConst.DocRequest.SAreaID,
				SyncConst.DocRequest.SAreaID));
			allParams.Add(new QueryParam(
				SyncConst.DocRequest.TableName,
				SyncConst.UpdateNumField, SyncConst.UpdateNumField));

			return new PrepQuery(query, allParams);
		}
	}
}
