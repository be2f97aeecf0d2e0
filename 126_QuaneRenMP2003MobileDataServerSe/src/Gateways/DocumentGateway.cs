/*
 * Serves stored documents and tasks to remote stations as table streams, and applies changes that
 * those stations send back. Read methods build a typed table, fill it through inner gateways or
 * prepared queries run on DataProvider, wrap it in TableStorage, open the read stream and return
 * it. Write methods open a session for the given user, load domain objects, lock the target
 * document under a station name, log and rethrow any failure, and close the session in a finally
 * block. The five cached queries are shared instance state, so each call must set their parameters
 * before running them. PrepareTaskForPDT locks a task for a station; PostponeTask and FinishTask
 * later require that same station to still hold the lock.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Data;

using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;
using QuaneRen.MP2003.Documents.Gateways;
using QuaneRen.MP2003.Documents.Services;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.UserPermission;

#endregion

namespace QuaneRen.MP2003.MobileDataServer.Service.Documents.Gateways
{
	/// <summary>
	/// DataProvider and CheckDisposed come from the base class. Every public method except
	/// IsDeliveryOrder calls CheckDisposed first, either directly or, for GetOpenedDoc, through
	/// GetDoc.
	/// </summary>
	public sealed class DocumentGateway :
		ServiceGatewayBase
	{
		/// <summary>
		/// Built once per instance and reused by GetDocCompany and GetDocWarehouse. Its DocID and
		/// FieldKey parameters are overwritten before every load, so they hold whatever the last
		/// call set.
		/// </summary>
		private PrepQuery loadDocHeaderByDocIdQuery = GetDocHeaderByDocIdQuery();
		/// <summary>
		/// These four queries each take only a DocID parameter. Their Get*ByDocId builders run once
		/// per instance, and the value is reset before each use.
		/// </summary>
		private PrepQuery loadArtByDocIdQuery = GetArtByDocIdQuery();
		private PrepQuery loadUnitByDocIdQuery = GetUnitByDocIdQuery();
		private PrepQuery loadPackByDocIdQuery = GetPackByDocIdQuery();
		private PrepQuery loadExbarcByDocIdQuery = GetExbarcByDocIdQuery();

		public DocumentGateway()
		{
		}

		/// <summary>
		/// Fills a TASK table through the inner TaskGateway. The stream is opened before the table
		/// is returned, so callers can read it at once.
		/// </summary>
		public ITableReadStream GetOpenedTasks(int userID)
		{
			CheckDisposed();
			QuaneRen.MP2003.Documents.Gateways.TaskGateway taskGateway =
				new QuaneRen.MP2003.Documents.Gateways.TaskGateway(DataProvider);
			DocumentDataSet.TASKDataTable taskDataTable =
				new DocumentDataSet.TASKDataTable();
			taskGateway.GetCurrentTasksByUserIDQuery(userID, taskDataTable);
			TableStorage storage = new TableStorage(taskDataTable);
			storage.OpenReadStream();
			return storage;
		}

		public ITableReadStream GetTask(int taskDocID)
		{
			CheckDisposed();
			QuaneRen.MP2003.Documents.Gateways.TaskGateway taskGateway =
				new QuaneRen.MP2003.Documents.Gateways.TaskGateway(DataProvider);
			DocumentDataSet.TASKDataTable taskDataTable =
				new DocumentDataSet.TASKDataTable();
			taskGateway.LoadTaskByTaskDocID(taskDocID, taskDataTable);
			TableStorage storage = new TableStorage(taskDataTable);
			storage.OpenReadStream();
			return storage;
		}

		/// <summary>
		/// Loads each listed document into its own dataset and merges only its LOCALDOC rows into
		/// one table. Merge does not keep pending changes and ignores columns the target lacks. An
		/// empty array returns an empty stream.
		/// </summary>
		public ITableReadStream GetDoc(int[] docIDList)
		{
			CheckDisposed();
			QuaneRen.MP2003.Documents.Gateways.DocumentGateway docGateway =
				new QuaneRen.MP2003.Documents.Gateways.DocumentGateway(DataProvider);
			DataTable totalDataTable = new DocumentDataSet.LOCALDOCDataTable();
			foreach (int docID in docIDList)
			{
				DocumentDataSet docSet = new DocumentDataSet();
				docGateway.LoadDocument(docID, docSet, false);
				totalDataTable.Merge(docSet.LOCALDOC, false, MissingSchemaAction.Ignore);
			}
			TableStorage storage = new TableStorage(totalDataTable);
			storage.OpenReadStream();
			return storage;
		}
		/// <summary>
		/// Loads each full document but keeps only its LOCALDOCHEADER rows, merging them into one
		/// table for all IDs.
		/// </summary>
		public ITableReadStream GetDocHeader(int[] docIDList)
		{
			CheckDisposed();
			QuaneRen.MP2003.Documents.Gateways.DocumentGateway docGateway =
				new QuaneRen.MP2003.Documents.Gateways.DocumentGateway(DataProvider);
			DataTable totalDataTable = new DocumentDataSet.LOCALDOCHEADERDataTable();
			foreach (int docID in docIDList)
			{
				DocumentDataSet docSet = new DocumentDataSet();
				docGateway.LoadDocument(docID, docSet, false);
				totalDataTable.Merge(docSet.LOCALDOCHEADER, false, MissingSchemaAction.Ignore);
			}
			TableStorage storage = new TableStorage(totalDataTable);
			storage.OpenReadStream();
			return storage;
		}
		public ITableReadStream GetDocItems(int docID)
		{
			CheckDisposed();
			QuaneRen.MP2003.Documents.Gateways.DocumentGateway docGateway =
				new QuaneRen.MP2003.Documents.Gateways.DocumentGateway(DataProvider);
			DocumentDataSet.LOCALDOCITEMSDataTable dataTable =
				new DocumentDataSet.LOCALDOCITEMSDataTable();
			docGateway.LoadDocumentItems(docID, dataTable);
			TableStorage storage = new TableStorage(dataTable);
			storage.OpenReadStream();
			return storage;
		}

		/// <summary>
		/// Same as GetDoc with the state fixed to Opened.
		/// </summary>
		public ITableReadStream GetOpenedDoc(int docType, string docNum, int topCount)
		{
			return GetDoc(docType, docNum, (int) MP2003.Documents.DocumentState.Opened, topCount);
		}

		/// <summary>
		/// Runs a fresh delivery-order query whose number filter is already bound. topCount goes
		/// straight to LoadData along with the query.
		/// </summary>
		public ITableReadStream GetDeliveryOrderForTask(string docNum, int topCount)
		{
			CheckDisposed();

			QuaneRen.MP2003.Documents.Gateways.DocumentGateway docGateway =
				new QuaneRen.MP2003.Documents.Gateways.DocumentGateway(DataProvider);
			DocumentDataSet.LOCALDOCDataTable dataTable = new DocumentDataSet.LOCALDOCDataTable();

			PrepQuery query = GetDeliveryOrderForTaskQuery(docNum);

			DataProvider.LoadData(dataTable, query, topCount);

			TableStorage storage = new TableStorage(dataTable);
			storage.OpenReadStream();
			return storage;
		}

		/// <summary>
		/// Touches no data, so it needs no CheckDisposed.
		/// </summary>
		public bool IsDeliveryOrder(int docType)
		{
			DocumentType currDocType = TypeConverter.ToDocumentType(docType);
			return currDocType == DocumentType.DeliveryOrder;
		}

		/// <summary>
		/// A delivery-order request widens the filter to invoices too. If docType converts to
		/// DeliveryOrder, the filter types are [DeliveryOrder, Invoice]; for any other type the
		/// filter holds that type alone. Only the LOCALDOC table of the loaded set is returned.
		/// </summary>
		public ITableReadStream GetDoc(int docType, string docNum, int docState, int topCount)
		{
			CheckDisposed();

			QuaneRen.MP2003.Documents.Gateways.DocumentGateway docGateway =
				new QuaneRen.MP2003.Documents.Gateways.DocumentGateway(DataProvider);
			DocumentDataSet docSet = new DocumentDataSet();

			List<DocumentType> docTypeColl = new List<DocumentType>();
			DocumentType currDocType = TypeConverter.ToDocumentType(docType);
			docTypeColl.Add(currDocType);
			if (currDocType == DocumentType.DeliveryOrder)
			{
				docTypeColl.Add(DocumentType.Invoice);
			}

			DocumentFilter filter = new DocumentFilter();
			filter.DocumentType = docTypeColl.ToArray();
			filter.DocState = TypeConverter.ToDocumentState(docState);
			filter.DocNumber = docNum;
			filter.IsDocFullNum = false;

			docGateway.LoadDocument(filter, docSet, false, topCount);

			TableStorage storage = new TableStorage(docSet.LOCALDOC);
			storage.OpenReadStream();
			return storage;
		}

		/// <summary>
		/// A document with no LOCALDOC row is skipped. The firm ID comes from the header row with
		/// field key 2. If that row is missing or null, a DocumentException ends the whole batch,
		/// and no partial result is returned.
		/// </summary>
		public ITableReadStream GetDocFirms(int[] docIDList)
		{
			CheckDisposed();
			QuaneRen.MP2003.Documents.Gateways.DocumentGateway docGateway =
				new QuaneRen.MP2003.Documents.Gateways.DocumentGateway(DataProvider);
			FirmGateway firmGateway = new FirmGateway(DataProvider);
			DataTable totalDataTable = new CompanyDataSet.FIRMDataTable();
			foreach (int docID in docIDList)
			{
				DocumentDataSet docSet = new DocumentDataSet();
				CompanyDataSet.FIRMDataTable firmTable =
					new CompanyDataSet.FIRMDataTable();
				docGateway.LoadDocument(docID, docSet, false);
				if (docSet.LOCALDOC.Rows.Count == 0)
				{
					continue;
				}
				DocumentDataSet.LOCALDOCHEADERRow firmHeaderRow =
					docSet.LOCALDOCHEADER.FindByDOCIDFIELDKEY(docID, 2);
				if (firmHeaderRow == null || firmHeaderRow.IsFIELDVALUENull())
				{
					throw new DocumentException(CultureStrings.FirmNotFound);
				}
				// The header value must parse as an integer, otherwise Convert throws and the
				// batch fails.
				int firmID = Convert.ToInt32(firmHeaderRow.FIELDVALUE);
				firmGateway.LoadFirm(firmID, firmTable);
				totalDataTable.Merge(firmTable, false, MissingSchemaAction.Ignore);
			}
			TableStorage storage = new TableStorage(totalDataTable);
			storage.OpenReadStream();
			return storage;
		}

		/// <summary>
		/// Reads the area ID from the first LOCALDOC row of each loaded document, loads that area
		/// and merges it in. Documents that did not load are skipped.
		/// </summary>
		public ITableReadStream GetDocSArea(int[] docIDList)
		{
			CheckDisposed();
			QuaneRen.MP2003.Documents.Gateways.DocumentGateway docGateway =
				new QuaneRen.MP2003.Documents.Gateways.DocumentGateway(DataProvider);
			SAreaGateway saGateway = new SAreaGateway(DataProvider);
			DataTable totalDataTable = new CompanyDataSet.SAREADataTable();
			foreach (int docID in docIDList)
			{
				DocumentDataSet docSet = new DocumentDataSet();
				CompanyDataSet.SAREADataTable saDataTable =
					new CompanyDataSet.SAREADataTable();
				docGateway.LoadDocument(docID, docSet, false);
				if (docSet.LOCALDOC.Rows.Count == 0)
				{
					continue;
				}
				int saID = Convert.ToInt32(docSet.LOCALDOC.Rows[0][SyncConst.LocalDoc.SAreaID]);
				saGateway.LoadSArea(saID, saDataTable);
				totalDataTable.Merge(saDataTable, false, MissingSchemaAction.Ignore);
			}
			TableStorage storage = new TableStorage(totalDataTable);
			storage.OpenReadStream();
			return storage;
		}

		/// <summary>
		/// Follows document to area to warehouse. A document is skipped when it did not load, when
		/// its area was not found, or when the area's warehouse ID is DBNull.
		/// </summary>
		public ITableReadStream GetDocSAreaWarehouse(int[] docIDList)
		{
			CheckDisposed();
			QuaneRen.MP2003.Documents.Gateways.DocumentGateway docGateway =
				new QuaneRen.MP2003.Documents.Gateways.DocumentGateway(DataProvider);
			SAreaGateway saGateway = new SAreaGateway(DataProvider);
			WarehouseGateway warehouseGateway = new WarehouseGateway(DataProvider);
			DataTable totalDataTable = new CompanyDataSet.WAREHOUSEDataTable();
			foreach (int docID in docIDList)
			{
				DocumentDataSet docSet = new DocumentDataSet();
				CompanyDataSet.SAREADataTable saDataTable =
					new CompanyDataSet.SAREADataTable();
				docGateway.LoadDocument(docID, docSet, false);
				if (docSet.LOCALDOC.Rows.Count == 0)
				{
					continue;
				}
				int saID = Convert.ToInt32(docSet.LOCALDOC.Rows[0][SyncConst.LocalDoc.SAreaID]);
				saGateway.LoadSArea(saID, saDataTable);
				if (saDataTable.Rows.Count == 0)
				{
					continue;
				}
				object warehouseIDObj = saDataTable.Rows[0][SyncConst.SArea.WarehouseID];
				if (warehouseIDObj is DBNull)
				{
					continue;
				}
				CompanyDataSet.WAREHOUSEDataTable warehouseTable = new CompanyDataSet.WAREHOUSEDataTable();
				int warehouseID = Convert.ToInt32(warehouseIDObj);
				warehouseGateway.LoadWarehouse(warehouseID, warehouseTable);
				totalDataTable.Merge(warehouseTable, false, MissingSchemaAction.Ignore);
			}
			TableStorage storage = new TableStorage(totalDataTable);
			storage.OpenReadStream();
			return storage;
		}

		/// <summary>
		/// Reads only the header row with field key 1 through the cached query, instead of loading
		/// the full document. A document without that row contributes nothing.
		/// </summary>
		public ITableReadStream GetDocCompany(int[] docIDList)
		{
			CheckDisposed();
			QuaneRen.MP2003.Documents.Gateways.CompanyGateway gateway = new QuaneRen.MP2003.Documents.Gateways.CompanyGateway(DataProvider);
			DataTable totalHeaderTable =
				new DocumentDataSet.LOCALDOCHEADERDataTable();
			DataTable totalDataTable = new CompanyDataSet.COMPANYDataTable();
			foreach (int docID in docIDList)
			{
				DocumentDataSet.LOCALDOCHEADERDataTable headerDataTable =
					new DocumentDataSet.LOCALDOCHEADERDataTable();
				loadDocHeaderByDocIdQuery.Parameters.SetValue(
					SyncConst.LocalDocHeader.DocID, docID);
				loadDocHeaderByDocIdQuery.Parameters.SetValue(
					SyncConst.LocalDocHeader.FieldKey, 1);
				DataProvider.LoadData(headerDataTable, loadDocHeaderByDocIdQuery);
				if (headerDataTable.Rows.Count == 0)
				{
					continue;
				}
				CompanyDataSet.COMPANYDataTable companyDataTable =
					new CompanyDataSet.COMPANYDataTable();
				int companyID = Convert.ToInt32(headerDataTable.Rows[0][SyncConst.LocalDocHeader.FieldValue]);
				gateway.LoadCompany(companyID, companyDataTable);
				totalDataTable.Merge(companyDataTable, false, MissingSchemaAction.Ignore);
			}
			TableStorage storage = new TableStorage(totalDataTable);
			storage.OpenReadStream();
			return storage;
		}

		/// <summary>
		/// Looks for a warehouse ID under two header keys per document, so one document can add up
		/// to two warehouse rows.
		/// </summary>
		public ITableReadStream GetDocWarehouse(int[] docIDList)
		{
			CheckDisposed();
			WarehouseGateway gateway = new WarehouseGateway(DataProvider);
			DataTable totalHeaderTable =
				new DocumentDataSet.LOCALDOCHEADERDataTable();
			DataTable totalDataTable = new CompanyDataSet.WAREHOUSEDataTable();
			foreach (int docID in docIDList)
			{
				DocumentDataSet.LOCALDOCHEADERDataTable headerDataTable =
					new DocumentDataSet.LOCALDOCHEADERDataTable();
				// The first pass uses 14 and the second uses 65. A missing row, a non-string value
				// (the "as" cast gives null) or a blank string skips only that pass.
				int fieldKey = 14;
				for (int i = 0; i < 2; i++)
				{
					// Cleared at the start of each pass so that Rows[0] always belongs to the
					// current field key.
					headerDataTable.Clear();
					if (i == 1)
					{
						fieldKey = 65;
					}
					loadDocHeaderByDocIdQuery.Parameters.SetValue(
						SyncConst.LocalDocHeader.DocID, docID);
					loadDocHeaderByDocIdQuery.Parameters.SetValue(
						SyncConst.LocalDocHeader.FieldKey, fieldKey);
					DataProvider.LoadData(headerDataTable, loadDocHeaderByDocIdQuery);
					if (headerDataTable.Rows.Count == 0)
					{
						continue;
					}
					string warehouseIDStr = headerDataTable.Rows[0][SyncConst.LocalDocHeader.FieldValue] as string;
					if (warehouseIDStr == null || warehouseIDStr.Trim().Length == 0)
					{
						continue;
					}
					CompanyDataSet.WAREHOUSEDataTable warehouseTable = new CompanyDataSet.WAREHOUSEDataTable();
					int warehouseID = Convert.ToInt32(warehouseIDStr);
					gateway.LoadWarehouse(warehouseID, warehouseTable);
					totalDataTable.Merge(warehouseTable, false, MissingSchemaAction.Ignore);
				}
			}
			TableStorage storage = new TableStorage(totalDataTable);
			storage.OpenReadStream();
			return storage;
		}

		/// <summary>
		/// Returns TryBlock's result for the task document under the given station name. The lock
		/// is not released here; SaveTask later checks this station name against it.
		/// </summary>
		public bool PrepareTaskForPDT(int userID, int taskDocID, string mashineName)
		{
			CheckDisposed();
			Session session = null;
			try
			{
				session = ManagementService.GetUniqueInstance().OpenSession(userID, true);
				Task taskDoc = Task.Load(taskDocID, true, session);
				return taskDoc.TaskDocument.TryBlock(mashineName);
			}
			catch (Exception ex)
			{
				// When OpenSession itself failed there is no user to attach, so the exception is
				// logged without log info.
				if (session != null)
				{
					Log.Write(ex, MPLogInfoHolder.GetLogInfo(
						LogEventCodes.DocManager.GetDocument, session.CurUser.UserID));
				}
				else
				{
					Log.Write(ex, null);
				}
				throw;
			}
			finally
			{
				if (session != null)
				{
					session.Close();
				}
			}
		}

		/// <summary>
		/// The cached article query returns each article used by the document's items once, thanks
		/// to distinct.
		/// </summary>
		public ITableReadStream GetDocArt(int docID)
		{
			CheckDisposed();
			ArticleDataSet.ARTDataTable dataTable = new ArticleDataSet.ARTDataTable();
			loadArtByDocIdQuery.Parameters.SetValue(SyncConst.LocalDocItems.DocID, docID);
			DataProvider.LoadData(dataTable, loadArtByDocIdQuery);
			TableStorage storage = new TableStorage(dataTable);
			storage.OpenReadStream();
			return storage;
		}
		public ITableReadStream GetDocUnit(int docID)
		{
			CheckDisposed();
			ArticleDataSet.UNITDataTable dataTable = new ArticleDataSet.UNITDataTable();
			loadUnitByDocIdQuery.Parameters.SetValue(SyncConst.LocalDocItems.DocID, docID);
			DataProvider.LoadData(dataTable, loadUnitByDocIdQuery);
			TableStorage storage = new TableStorage(dataTable);
			storage.OpenReadStream();
			return storage;
		}
		public ITableReadStream GetDocPack(int docID)
		{
			CheckDisposed();
			ArticleDataSet.PACKDataTable dataTable = new ArticleDataSet.PACKDataTable();
			loadPackByDocIdQuery.Parameters.SetValue(SyncConst.LocalDocItems.DocID, docID);
			DataProvider.LoadData(dataTable, loadPackByDocIdQuery);
			TableStorage storage = new TableStorage(dataTable);
			storage.OpenReadStream();
			return storage;
		}
		public ITableReadStream GetDocExbarc(int docID)
		{
			CheckDisposed();
			ArticleDataSet.EXBARCDataTable dataTable = new ArticleDataSet.EXBARCDataTable();
			loadExbarcByDocIdQuery.Parameters.SetValue(SyncConst.LocalDocItems.DocID, docID);
			DataProvider.LoadData(dataTable, loadExbarcByDocIdQuery);
			TableStorage storage = new TableStorage(dataTable);
			storage.OpenReadStream();
			return storage;
		}

		/// <summary>
		/// Saves the station's items but leaves the task open (finishTask = false).
		/// </summary>
		public void PostponeTask(int userID, int taskDocID, DataTable docItems, string mashineName)
		{
			CheckDisposed();
			SaveTask(userID, taskDocID, docItems, false, mashineName);
		}
		/// <summary>
		/// Same save path as PostponeTask, then finishes the task inside the same transaction.
		/// </summary>
		public void FinishTask(int userID, int taskDocID, DataTable docItems, string mashineName)
		{
			CheckDisposed();
			SaveTask(userID, taskDocID, docItems, true, mashineName);
		}

		/// <summary>
		/// Locks the source document, refuses if the user already has an open task on it, then
		/// creates and saves a new task. Returns the new task's document ID.
		/// </summary>
		public int CreateSelfTask(int userID, int docID, string mashineName)
		{
			CheckDisposed();
			Session session = null;
			bool blocked = false;
			QuaneRen.MP2003.Documents.Domain.ITaskProvider taskProvider = null;
			try
			{
				session = ManagementService.GetUniqueInstance().OpenSession(userID, true);
				Document curDoc = Document.LoadDocument(docID, false, session);
				// Only documents that implement ITaskProvider can spawn tasks; any other type gets
				// a DocumentException naming the document.
				taskProvider = curDoc as QuaneRen.MP2003.Documents.Domain.ITaskProvider;
				if (taskProvider == null)
				{
					string message = string.Format(CultureStrings.DocIsNotTaskProvider, curDoc.DocName);
					throw new DocumentException(message);
				}
				// Пытаемся заблокировать документ
				if (!taskProvider.Document.TryBlock(mashineName))
				{
					throw new DocumentException(CultureStrings.TryBlockFailed);
				}
				// Set only after the lock succeeds, so the finally block never releases a lock
				// this call did not take.
				blocked = true;
				QuaneRen.MP2003.Documents.Domain.Task[] userTasks =
					session.CurUser.LoadUserTasks();
				// The lock is held while this check and the creation run, so no other station can
				// lock the document in between.
				foreach (QuaneRen.MP2003.Documents.Domain.Task task in userTasks)
				{
					// Если в задании есть документ и она не закрыта, то дополнительные
					// задания на базе этого документа создавать нельзя
					if (task.TaskDocument.ParentDocument.DocID == docID
						&& task.Status == TaskStatus.Opened)
					{
						string message = string.Format(CultureStrings.UserHasOpenedTaskForDoc,
							session.CurUser.FullName, taskProvider.Document.DocNumber);
						throw new DocumentException(message);
					}
				}
				QuaneRen.MP2003.Documents.Domain.Task newTask = Task.Create(
					taskProvider, true, session.CurUser, session);
				newTask.Save();
				return newTask.TaskDocumentID;
			}
			catch (PermissionException pex)
			{
				if (session != null)
				{
					Log.Write(pex, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(
						LogEventCodes.DocManager.AddTaskForDocument, session.CurUser.UserID));
				}
				else
				{
					Log.Write(pex, null);
				}
				throw;
			}
			catch (Exception ex)
			{
				if (session != null)
				{
					Log.Write(ex, MPLogInfoHolder.GetLogInfo(
						LogEventCodes.DocManager.GetDocument, session.CurUser.UserID));
				}
				else
				{
					Log.Write(ex, null);
				}
				throw;
			}
			finally
			{
				// The lock is released whether creation succeeded or failed.
				if (blocked)
				{
					taskProvider.Document.ReleaseBlock();
				}
				if (session != null)
				{
					session.Close();
				}
			}
		}

		/// <summary>
		/// The cast throws InvalidCastException when the ID is not a delivery order. The general
		/// catch logs it and rethrows.
		/// </summary>
		public int CreateInvoice(int userID, int deliveryOrderID)
		{
			CheckDisposed();
			Session session = null;
			try
			{
				session = ManagementService.GetUniqueInstance().OpenSession(userID, true);

				DeliveryOrder order = (DeliveryOrder) Document.LoadDocument(deliveryOrderID, false, session);
				// Создаем расходную накладную
				Invoice newInvoice = Invoice.Create(session, order);
				newInvoice.Save();
				return newInvoice.DocID;
			}
			catch (PermissionException pex)
			{
				if (session != null)
				{
					Log.Write(pex, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(
						LogEventCodes.DocManager.AddTaskForDocument, session.CurUser.UserID));
				}
				else
				{
					Log.Write(pex, null);
				}
				throw;
			}
			catch (Exception ex)
			{
				if (session != null)
				{
					Log.Write(ex, MPLogInfoHolder.GetLogInfo(
						LogEventCodes.DocManager.GetDocument, session.CurUser.UserID));
				}
				else
				{
					Log.Write(ex, null);
				}
				throw;
			}
			finally
			{
				if (session != null)
				{
					session.Close();
				}
			}
		}

 		#region Static methods

		/// <summary>
		/// With prefix p, the result is "select * from T where DocID=pDocID and
		/// FieldKey=pFieldKey". Parameter names equal column names, which is why SetValue calls
		/// pass column constants.
		/// </summary>
		private static PrepQuery GetDocHeaderByDocIdQuery()
		{
			QueryParamCollection paramColl = new QueryParamCollection();
			string commandStr = "";
			commandStr = string.Format(
				"select * from {1} where {2}={0}{2} and {3}={0}{3}", QueryParam.ParamsPref,
				SyncConst.LocalDocHeader.TableName,
				SyncConst.LocalDocHeader.DocID, SyncConst.LocalDocHeader.FieldKey);
			paramColl.Add(new QueryParam(SyncConst.LocalDocHeader.TableName,
				SyncConst.LocalDocHeader.DocID, SyncConst.LocalDocHeader.DocID));
			paramColl.Add(new QueryParam(SyncConst.LocalDocHeader.TableName,
				SyncConst.LocalDocHeader.FieldKey, SyncConst.LocalDocHeader.FieldKey));
			return new PrepQuery(commandStr, paramColl);
		}

		/// <summary>
		/// Joins items to articles on the article ID and filters by the items' DocID. Distinct
		/// collapses articles that appear on several items.
		/// </summary>
		private static PrepQuery GetArtByDocIdQuery()
		{
			QueryParamCollection paramColl = new QueryParamCollection();
			string commandStr = "";
			commandStr = string.Format(
				"select distinct {1}.* from {1},{2} where {3}={0}{3} and {2}.{4}={1}.{5}", QueryParam.ParamsPref,
				SyncConst.ART.TableName, SyncConst.LocalDocItems.TableName,
				SyncConst.LocalDocItems.DocID, SyncConst.LocalDocItems.ArtID, SyncConst.ART.ArtID);
			paramColl.Add(new QueryParam(SyncConst.LocalDocItems.TableName,
				SyncConst.LocalDocItems.DocID, SyncConst.LocalDocItems.DocID));
			return new PrepQuery(commandStr, paramColl);
		}
		/// <summary>
		/// Goes from items to packs by article ID, then from packs to units by unit ID. This
		/// returns each unit used by any pack of the document's articles.
		/// </summary>
		private static PrepQuery GetUnitByDocIdQuery()
		{
			QueryParamCollection paramColl = new QueryParamCollection();
			string commandStr = "";
			commandStr = string.Format(
				"select distinct {1}.* from {1},{2},{3} where {4}={0}{4} " +
				"and {2}.{5}={3}.{6} and {3}.{7}={1}.{8}", QueryParam.ParamsPref,
				SyncConst.Unit.TableName, SyncConst.LocalDocItems.TableName, SyncConst.Pack.TableName,
				SyncConst.LocalDocItems.DocID, SyncConst.LocalDocItems.ArtID, SyncConst.Pack.ArtID,
				SyncConst.Pack.UnitID, SyncConst.Unit.UnitID);
			paramColl.Add(new QueryParam(SyncConst.LocalDocItems.TableName,
				SyncConst.LocalDocItems.DocID, SyncConst.LocalDocItems.DocID));
			return new PrepQuery(commandStr, paramColl);
		}
		/// <summary>
		/// Returns every pack of every article on the document, not only the packs named on the
		/// items.
		/// </summary>
		private static PrepQuery GetPackByDocIdQuery()
		{
			QueryParamCollection paramColl = new QueryParamCollection();
			string commandStr = "";
			commandStr = string.Format(
				"select distinct {2}.* from {1},{2} where {3}={0}{3} and {1}.{4}={2}.{5}", QueryParam.ParamsPref,
				SyncConst.LocalDocItems.TableName, SyncConst.Pack.TableName,
				SyncConst.LocalDocItems.DocID, SyncConst.LocalDocItems.ArtID, SyncConst.Pack.ArtID);
			paramColl.Add(new QueryParam(SyncConst.LocalDocItems.TableName,
				SyncConst.LocalDocItems.DocID, SyncConst.LocalDocItems.DocID));
			return new PrepQuery(commandStr, paramColl);
		}
		/// <summary>
		/// Goes from items to packs by article ID, then to barcodes by pack ID, so the result
		/// covers all packs of those articles.
		/// </summary>
		private static PrepQuery GetExbarcByDocIdQuery()
		{
			QueryParamCollection paramColl = new QueryParamCollection();
			string commandStr = "";
			commandStr = string.Format(
				"select distinct {1}.* from {1},{2},{3} where {4}={0}{4} " +
				"and {2}.{5}={3}.{6} and {1}.{8}={3}.{7}", QueryParam.ParamsPref,
				SyncConst.Exbarc.TableName, SyncConst.LocalDocItems.TableName, SyncConst.Pack.TableName,
				SyncConst.LocalDocItems.DocID, SyncConst.LocalDocItems.ArtID, SyncConst.Pack.ArtID,
				SyncConst.Pack.PackID, SyncConst.Exbarc.PackID);
			paramColl.Add(new QueryParam(SyncConst.LocalDocItems.TableName,
				SyncConst.LocalDocItems.DocID, SyncConst.LocalDocItems.DocID));
			return new PrepQuery(commandStr, paramColl);
		}

		/// <summary>
		/// Builds an update that writes a block user and station straight into the LOCALDOC row for
		/// one DocID. A new query is built on each call.
		/// </summary>
		private static PrepQuery RestoreDocBlockingQuery()
		{
			QueryParamCollection paramColl = new QueryParamCollection();
			string commandStr = "";
			commandStr = string.Format(
				"update {1} set {2}={0}{2}, {3}={0}{3} where {4}={0}{4}", QueryParam.ParamsPref,
				SyncConst.LocalDoc.TableName, SyncConst.LocalDoc.BlockSAUserID,
				SyncConst.LocalDoc.BlockStation, SyncConst.LocalDoc.DocID);
			paramColl.Add(new QueryParam(SyncConst.LocalDoc.TableName,
				SyncConst.LocalDoc.BlockSAUserID, SyncConst.LocalDoc.BlockSAUserID));
			paramColl.Add(new QueryParam(SyncConst.LocalDoc.TableName,
				SyncConst.LocalDoc.BlockStation, SyncConst.LocalDoc.BlockStation));
			paramColl.Add(new QueryParam(SyncConst.LocalDoc.TableName,
				SyncConst.LocalDoc.DocID, SyncConst.LocalDoc.DocID));
			return new PrepQuery(commandStr, paramColl);
		}
		/// <summary>
		/// Built fresh per call because the number filter is bound here rather than by the caller.
		/// </summary>
		private static PrepQuery GetDeliveryOrderForTaskQuery(string docNum)
		{
			QueryParamCollection paramColl = new QueryParamCollection();
			string commandStr = "";
			// Matches closed delivery orders or opened invoices whose number contains docNum,
			// excluding deleted rows. The number is passed as a parameter wrapped in % wildcards,
			// so "12" matches "A-120".
			commandStr = string.Format(
				"select * from {1} where {2} like {0}{2} and " +
				"({3}={5} and {4}={7} or {3}={6} and {4}={8}) and {9}=0", QueryParam.ParamsPref,
				SyncConst.LocalDoc.TableName, SyncConst.LocalDoc.DocNum, SyncConst.LocalDoc.DocType,
				SyncConst.LocalDoc.DocStatus, (int) DocumentType.DeliveryOrder,
				(int) DocumentType.Invoice, (int) DocumentState.Closed,
				(int) DocumentState.Opened, SyncConst.DelFlagField);
			paramColl.Add(new QueryParam(SyncConst.LocalDoc.TableName,
				SyncConst.LocalDoc.DocNum, SyncConst.LocalDoc.DocNum));

			PrepQuery query = new PrepQuery(commandStr, paramColl);
			// The wildcards are added here, so callers pass the bare number.
			query.Parameters.SetValue(SyncConst.LocalDoc.DocNum, "%" + docNum + "%");
			return query;
		}

		#endregion

		#region Methods
		/// <summary>
		/// Restores a lock by a direct table update that bypasses the domain document. SaveTask
		/// uses it to put back the previous blocking user and station when the save does not
		/// complete.
		/// </summary>
		private void RestoreDocBlocking(int userId, string stationName, int docId)
		{
			PrepQuery query = RestoreDocBlockingQuery();
			query.Parameters[SyncConst.LocalDoc.BlockSAUserID].ParamValue = userId;
			query.Parameters[SyncConst.LocalDoc.BlockStation].ParamValue = stationName;
			query.Parameters[SyncConst.LocalDoc.DocID].ParamValue = docId;
			DataProvider.ExecuteNonQuery(query);
		}

		/// <summary>
		/// The task must already be locked by the calling station. The lock is moved to the current
		/// user and committed, then the incoming rows are checked, copied and saved in a second
		/// transaction. On success, oldUserID is cleared so the finally block releases the lock. If
		/// a failure happens after the original user is recorded, the old user and station are
		/// written back instead.
		/// </summary>
		private void SaveTask(int userID, int taskDocID, DataTable docItems, bool finishTask, string mashineName)
		{
			Session session = null;
			Task task = null;
			string blockingMahineName = "";
			int? oldUserID = null;
			try
			{
				session = ManagementService.GetUniqueInstance().OpenSession(userID, true);
				
				task = Task.Load(taskDocID, true, session);
				blockingMahineName = task.TaskDocument.BlockingMashineName.Trim();
				mashineName = mashineName.Trim();
				if (blockingMahineName.Length == 0)
				{
					throw new DocumentException(CultureStrings.TaskIsNotBlocked);
				}
				// Both names are trimmed and compared case-insensitively, so "Station1 " and
				// "STATION1" match.
				if (String.Compare(mashineName, blockingMahineName, true) != 0)
				{
					string message = string.Format(CultureStrings.TaskBlockedFromAnotherStation,
						blockingMahineName);
					throw new DocumentException(message);
				}
				// Recorded before any change, so the finally block can restore this user if
				// anything below throws.
				oldUserID = task.TaskDocument.BlockingUser.UserID;
				int blockingDocID = task.TaskDocument.DocID;
				// Если документ заблокирован не текущим юзером, то 
				// всё равно пытаемся установить блокировку, таким образом текущий юзер
				// получит информацию о блокировке. Но, перед этим
				// проверим у него право сохранять документы, в которых
				// заблокированы другими людьми
				if (userID != task.TaskDocument.BlockingUser.UserID)
				{
					session.DemandPermission(task.TaskDocument, Permission.ModifyInvisibleDocument);
				}
				// 16.09.2006: делаем и release (для того, чтобы заполнились данные о блокировке)
				// и tryBlock, чтобы включить транзакцию
				session.BeginTransaction();
				// Освобождаем блокировку
				if (userID != task.TaskDocument.BlockingUser.UserID)
				{
					task.TaskDocument.ReleaseBlockForce();
				}
				// Захватываем блокировку
				if (!task.TaskDocument.TryBlock(mashineName))
				{
					throw new DocumentException(CultureStrings.TryBlockFailed);
				}
				// This commit makes the lock change durable before item processing starts. That is
				// why a later failure needs RestoreDocBlocking rather than a rollback.
				session.Commit();

				// В таком формате сохраняем в случае редактирования документа
				List<GoodItem> modifiedDocItems = new List<GoodItem>();
				DocumentItemCollection<GoodItem> docGoodItems = task.TaskDocument.DocumentItems;
				DocumentDataSet.LOCALDOCITEMSDataTable localDocItemsDataTable =
					new DocumentDataSet.LOCALDOCITEMSDataTable();
				
				DocumentType docType =
					task.TaskDocument.ParentDocument.DocType;
				
				PermissionObject permObject = DocumentHelper.ConvertToPermissionObject(docType);
				
				// The task document's own flag can grant modification; otherwise the user's
				// ModifyDocTaskList permission on the parent document type decides.
				bool allowModify = task.TaskDocument.CanModifyDocGoodsList;
				if (!allowModify)
				{
					allowModify = session.CheckPermission(permObject,
						Permission.ModifyDocTaskList);
				}
				foreach (DataRow row in docItems.Rows)
				{
					int docId = Convert.ToInt32(row[SyncConst.LocalDocItems.DocID]);
					if (docId != taskDocID)
					{
						throw new DocumentException(CultureStrings.ItemDocIDMismatch);
					}
					DocumentDataSet.LOCALDOCITEMSRow newItemRow =
						localDocItemsDataTable.NewLOCALDOCITEMSRow();
					// Copies by column name, so the incoming table must contain every column of
					// LOCALDOCITEMS, otherwise the indexer throws.
					foreach (DataColumn column in localDocItemsDataTable.Columns)
					{
						newItemRow[column] = row[column.ColumnName];
					}
					GoodItem newItem = task.TaskDocument.CreateDocumentItem(newItemRow);

					// Unknown items get ReplaceUnknown first. Only items that stay unknown
					// afterwards are rejected by the check below.
					if (newItem.IsUnknown)
					{
						newItem.ReplaceUnknown();
					}

					if (!allowModify)
					{
						// Without modify rights, each row must resolve to a known item whose pack
						// already belongs to the task. Otherwise the error names that article and
						// pack.
						if (newItem.IsUnknown || !task.TaskDocument.HasPack(newItem.PackID))
						{
							string message = String.Format(CultureStrings.ModifyTaskGoodsListDenied,
								newItem.ArtName, newItem.PackName);
							throw new DocumentException(message);
						}
					}

					modifiedDocItems.Add(newItem);
				}
				// The collection is replaced only after every row passed validation, so a rejected
				// row leaves the in-memory items as loaded.
				docGoodItems.Clear();
				foreach (GoodItem gItem in modifiedDocItems)
				{
					docGoodItems.Add(gItem);
				}
				task.TaskDocument.CompressDocumentItems();
				// Saving and finishing share one transaction, so a failure in FinishTask also
				// undoes the save.
				session.BeginTransaction();
				task.TaskDocument.Save();
				if (finishTask)
				{
					task.FinishTask();
				}
				session.Commit();
				// Marks success, so the finally block releases the lock instead of restoring the
				// previous user.
				oldUserID = null;
			}
			catch (Exception ex)
			{
				if (session != null)
				{
					Log.Write(ex, MPLogInfoHolder.GetLogInfo(
						LogEventCodes.DocManager.GetDocument, session.CurUser.UserID));
				}
				else
				{
					Log.Write(ex, null);
				}
				// Rolls back whichever of the two transactions is still open when the failure
				// happened.
				if (session != null && session.InTransaction)
				{
					session.Rollback();
				}
				throw;
			}
			finally
			{
				// Failures that happen before the old user is recorded, such as a station
				// mismatch, take the else branch and call ReleaseBlock on the loaded task.
				if (oldUserID.HasValue)
				{
					RestoreDocBlocking(oldUserID.Value, blockingMahineName, taskDocID);
				}
				else if (task != null)
				{
					task.TaskDocument.ReleaseBlock();
				}
				if (session != null)
				{
					session.Close();
				}
			}
		}
		#endregion
	}
}
