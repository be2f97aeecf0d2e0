/*
 * Serves the documents-read server operation. Process reads the data type from each request packet
 * and hands it to a handler. Each handler opens a gateway, takes its parameters from the packet's
 * query table, and gets a table read stream, either from the gateway or by wrapping a one-row
 * result table. StartQueryProcessing then sizes the packets and returns the first one, and each
 * later Confirm returns the next packet until the stream reports end of data. The stream, gateway,
 * parser, packet counter and state are shared instance fields used under the base class Guard
 * lock, so one instance holds at most one query session and starting a new query releases the old
 * one. Any failure, and any system ID mismatch, is turned into a message packet that ends the
 * session.
 */
namespace QuaneRen.MP2003.MobileDataServer.Proxy.DocServiceProxy
{
	using System;
	using System.Data;
	using QuaneRen.MP2003.MobileDataServer.Service.Documents.Gateways;
	using QuaneRen.MP2003.MobileDataServer.Service.Common;
	using QuaneRen.MP2003.DataProviders;

	using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;
	using QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes;
	using QuaneRen.Parsers.Binary.PacketBuilder.CommonDataPacket;
	using QuaneRen.Parsers.Binary.PacketBuilder.TableData;


	// этот класс читает потоки результирующих наборов
	// при этом общее время их жизни но ограничено
	// и задается константами в этом классе

	// также важно, что обработка каждой операции необходимо обворачивать 
	// try/catch блоком, который будет завершать сессию чтения потоков

	[ServerOperation(PacketOperEnum.DocumentsRead)]
	public sealed class OperServerDocReader : BusinessLogicServerOperation
	{
		#region Constructor

		/// <summary>
		/// Sets the operation type used in every data packet this class builds; ProcessError passes
		/// the same value 2 to its message packet.
		/// </summary>
		public OperServerDocReader()
		{
			respondOperType = new QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes.OperationType(2);
		}

		#endregion

		#region BusinessLogicServerOperation implementation

		/// <summary>
		/// Returns the shared static lifeTime, after CheckDisposed has run, so a disposed instance
		/// never reports a lifetime.
		/// </summary>
		public override int LifeTime
		{
			get
			{
				CheckDisposed();

				return lifeTime;
			}
		}
		
		/// <summary>
		/// Guard is held for the whole request, so a handler or Confirm never overlaps with Dispose
		/// or with another request on the same instance. The data type is read from the packet's
		/// common header as a Field32 and cast to DocReaderDataType.
		/// </summary>
		public override byte[] Process(byte[] packet)
		{
			lock(Guard)
			{
				CheckDisposed();

				DocReaderDataType dataType = (DocReaderDataType)((Field32)DataCommonPackParser.GetDataType(packet)).Value;

				switch(dataType)
				{
					// Every query case starts a new session and discards any unfinished one; only
					// Confirm continues the current session.
					case DocReaderDataType.GetSAUserByUserPswQuery:
						return this.ProcessGetSAUserByUserPswQuery(packet);
					case DocReaderDataType.GetSAUserProfileByUserPswQuery:
						return this.ProcessGetSAUserProfileByUserPswQuery(packet);
					case DocReaderDataType.GetSAUserPvgByUserPswQuery:
						return this.ProcessGetSAUserPvgByUserPswQuery(packet);
					case DocReaderDataType.GetOpenedTasksByUserIDQuery:
						return this.ProcessGetOpenedTasksByUserIDQuery(packet);
					case DocReaderDataType.GetTaskByIDQuery:
						return this.ProcessTaskByIDQuery(packet);
					case DocReaderDataType.GetDocByDocIDsQuery:
						return this.ProcessGetDocByDocIDsQuery(packet);
					case DocReaderDataType.GetDocHeaderByDocIDsQuery:
						return this.ProcessGetDocHeaderByDocIDsQuery(packet);
					case DocReaderDataType.GetDocItemsByDocIDQuery:
						return this.ProcessGetDocItemsByDocIDQuery(packet);
					case DocReaderDataType.GetDocFirmsByDocIDsQuery:
						return this.ProcessGetDocFirmsByDocIDsQuery(packet);
					case DocReaderDataType.GetAllCompanyGrpQuery:
						return this.ProcessGetAllCompanyGrpQuery(packet);
					case DocReaderDataType.GetCompanyByDocIDsQuery:
						return this.ProcessGetCompanyByDocIDsQuery(packet);
					case DocReaderDataType.GetWarehouseByDocIDsQuery:
						return this.ProcessGetWarehouseByDocIDsQuery(packet);
					case DocReaderDataType.PrepareTaskForPDTQuery:
						return this.ProcessPrepareTaskForPDTQuery(packet);
					case DocReaderDataType.GetAllGrpQuery:
						return this.ProcessGetAllGrpQuery(packet);
					case DocReaderDataType.GetAllTaxGrpQuery:
						return this.ProcessGetAllTaxGrpQuery(packet);
					case DocReaderDataType.GetAllBarcQuery:
						return this.ProcessGetAllBarcQuery(packet);
					case DocReaderDataType.GetArtByDocIDQuery:
						return this.ProcessGetArtByDocIDQuery(packet);
					case DocReaderDataType.GetUnitByDocIDQuery:
						return this.ProcessGetUnitByDocIDQuery(packet);
					case DocReaderDataType.GetPackByDocIDQuery:
						return this.ProcessGetPackByDocIDQuery(packet);
					case DocReaderDataType.GetExbarcByDocIDQuery:
						return this.ProcessGetExbarcByDocIDQuery(packet);
					case DocReaderDataType.GetDocByDocNumQuery:
						return this.ProcessGetDocByDocNumQuery(packet);
					case DocReaderDataType.GetDocSAreaByDocIDsQuery:
						return this.ProcessGetDocSAreaByDocIDsQuery(packet);
					case DocReaderDataType.GetSAreaWarehouseByDocIDsQuery:
						return this.ProcessGetSAreaWarehouseByDocIDsQuery(packet);
					case DocReaderDataType.CreateUserTaskQuery:
						return this.ProcessCreateUserTaskQuery(packet);
					case DocReaderDataType.CreateInvoiceByDeliveryOrderQuery:
						return this.ProcessCreateInvoiceByDeliveryOrderQuery(packet);
					case DocReaderDataType.Confirm:
						return this.ProcessConfirm();
					default:
						// An unknown data type throws instead of returning an error packet, and
						// the current session's state and resources are left as they were.
						throw new BusinessLogicException(String.Format(CultureStrings.InvalidPacketOperation, dataType.ToString()));
				}
			}
		}
	
		/// <summary>
		/// The IsDisposed check makes a second Dispose a no-op, so EndQuerySession and base.Dispose
		/// run once. EndQuerySession releases the stream and gateway that an unfinished fetch still
		/// holds.
		/// </summary>
		public override void Dispose()
		{
			lock(Guard)
			{
				if(IsDisposed)
					return;
				
				// если была прервана операция 
				EndQuerySession();

				base.Dispose();
			}
		}

		/// <summary>
		/// Intentionally empty: resources are released by the session methods and by Dispose
		/// instead.
		/// </summary>
		protected override void EndOperation()
		{}

		#endregion

		/// <summary>
		/// Continues the current session by returning the next data packet. In WaitQuery state,
		/// either before any query or after the last packet has been sent, it logs the problem and
		/// returns an error packet.
		/// </summary>
		private byte[] ProcessConfirm()
		{
			if(state != State.Fetching)
			{
				string errMsg = CultureStrings.InvalidStateQuery;
				QuaneRen.Globals.Log.Write(errMsg, QuaneRen.Globals.Log.MessageType.Error, null);

				return this.ProcessError(errMsg);
			}

			return this.ProcessReadRecords();
		}

		/// <summary>
		/// The three user handlers read the password from the first query row. An empty query table
		/// makes Rows[0] throw, and the catch turns that into an error packet.
		/// </summary>
		private byte[] ProcessGetSAUserByUserPswQuery(byte[] packet)
		{
			// Must run before gatewayResource is assigned. ClearResources disposes whatever
			// gatewayResource holds, so swapping the order would dispose the new gateway.
			// gatewayResource is set before the try so that ProcessError can dispose it even when
			// GetQueryData fails.
			this.StartQuerySession();
			UserGateway gateway = new UserGateway();
			this.gatewayResource = gateway;

			try
			{
				DataTable queryData = OperHelper.GetQueryData(packet);
				string strUserPsw = (string)queryData.Rows[0][Globals.SyncConst.SAUser.SAUserPassword];

				this.tableReadStream = gateway.GetSAUser(strUserPsw);

				return StartQueryProcessing(packet, DocReaderDataType.GetSAUserByUserPswQueryResult);
			}
			catch(Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, null);

				return this.ProcessError(ex.Message);
			}
		}

		private byte[] ProcessGetSAUserProfileByUserPswQuery(byte[] packet)
		{
			this.StartQuerySession();
			UserGateway gateway = new UserGateway();
			this.gatewayResource = gateway;

			try
			{
				DataTable queryData = OperHelper.GetQueryData(packet);
				string strUserPsw = (string)queryData.Rows[0][Globals.SyncConst.SAUser.SAUserPassword];

				this.tableReadStream = gateway.GetSAUserProfile(strUserPsw);

				return this.StartQueryProcessing(packet, DocReaderDataType.GetSAUserProfileByUserPswQueryResult);
			}
			catch(Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, null);

				return this.ProcessError(ex.Message);
			}
		}
	
		private byte[] ProcessGetSAUserPvgByUserPswQuery(byte[] packet)
		{
			this.StartQuerySession();
			UserGateway gateway = new UserGateway();
			this.gatewayResource = gateway;

			try
			{
				DataTable queryData = OperHelper.GetQueryData(packet);
				string strUserPsw = (string)queryData.Rows[0][Globals.SyncConst.SAUser.SAUserPassword];

				this.tableReadStream = gateway.GetSAUserPvg(strUserPsw);

				return this.StartQueryProcessing(packet, DocReaderDataType.GetSAUserPvgByUserPswQueryResult);
			}
			catch(Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, null);

				return this.ProcessError(ex.Message);
			}
		}

		/// <summary>
		/// Both the user ID and the SystemIDAlias value come from the first query row. A
		/// SystemIDAlias that differs from LocalSystemID returns an error packet, which ends the
		/// session and disposes the gateway before any task is queried.
		/// </summary>
		private byte[] ProcessGetOpenedTasksByUserIDQuery(byte[] packet)
		{
			this.StartQuerySession();
			DocumentGateway gateway = new DocumentGateway();
			this.gatewayResource = gateway;

			try
			{
				DataTable queryData = OperHelper.GetQueryData(packet);
				int serverSAUserID = Convert.ToInt32(queryData.Rows[0][Globals.SyncConst.SAUser.SAUserID]);
				int clientSAUserID = Convert.ToInt32(queryData.Rows[0][Globals.SyncConst.MDSCfg.SystemIDAlias]);

				// Checked after both conversions, so a missing or non-numeric column is reported
				// through the catch rather than as a system ID mismatch.
				if(clientSAUserID != this.LocalSystemID)
					return this.ProcessError(CultureStrings.InvalidServerSystemID);

				this.tableReadStream = gateway.GetOpenedTasks(serverSAUserID);

				return this.StartQueryProcessing(packet, DocReaderDataType.GetOpenedTasksByUserIDQueryResult);
			}
			catch(Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, null);

				return this.ProcessError(ex.Message);
			}
		}



		/// <summary>
		/// Follows the same pattern as the opened-tasks handler: the system ID must match
		/// LocalSystemID before GetTask is called for the DocID in the first row.
		/// </summary>
		private byte[] ProcessTaskByIDQuery(byte[] packet)
		{
			this.StartQuerySession();
			DocumentGateway gateway = new DocumentGateway();
			this.gatewayResource = gateway;

			try
			{
				DataTable queryData = OperHelper.GetQueryData(packet);
				int systemID = Convert.ToInt32(queryData.Rows[0][Globals.SyncConst.MDSCfg.SystemIDAlias]);
				int docID = Convert.ToInt32(queryData.Rows[0][Globals.SyncConst.Task.DocID]);

				if(systemID != this.LocalSystemID)
					return this.ProcessError(CultureStrings.InvalidServerSystemID);

				this.tableReadStream = gateway.GetTask(docID);

				return this.StartQueryProcessing(packet, DocReaderDataType.GetTaskByIDQueryResult);
			}
			catch(Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, null);

				return this.ProcessError(ex.Message);
			}
		}




		/// <summary>
		/// Collects one DocID per query row. For example, rows holding 10, 11 and 12 become {10,
		/// 11, 12}. An empty query table yields an empty array, which is passed on to the gateway
		/// unchanged.
		/// </summary>
		private byte[] ProcessGetDocByDocIDsQuery(byte[] packet)
		{
			this.StartQuerySession();
			DocumentGateway gateway = new DocumentGateway();
			this.gatewayResource = gateway;

			try
			{
				DataTable queryData = OperHelper.GetQueryData(packet);
				int[] docIDs = new int[queryData.Rows.Count];
				for(int i = 0; i < queryData.Rows.Count; i++)
					docIDs[i] = Convert.ToInt32(queryData.Rows[i][Globals.SyncConst.LocalDoc.DocID]);

				this.tableReadStream = gateway.GetDoc(docIDs);

				return this.StartQueryProcessing(packet, DocReaderDataType.GetDocByDocIDsQueryResult);
			}
			catch(Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, null);

				return this.ProcessError(ex.Message);
			}
		}

		/// <summary>
		/// Uses the same DocID collection as the document-by-IDs handler; only the gateway call and
		/// the response data type differ.
		/// </summary>
		private byte[] ProcessGetDocSAreaByDocIDsQuery(byte[] packet)
		{
			this.StartQuerySession();
			DocumentGateway gateway = new DocumentGateway();
			this.gatewayResource = gateway;

			try
			{
				DataTable queryData = OperHelper.GetQueryData(packet);
				int[] docIDs = new int[queryData.Rows.Count];
				for(int i = 0; i < queryData.Rows.Count; i++)
					docIDs[i] = Convert.ToInt32(queryData.Rows[i][Globals.SyncConst.LocalDoc.DocID]);

				this.tableReadStream = gateway.GetDocSArea(docIDs);

				return this.StartQueryProcessing(packet, DocReaderDataType.GetDocSAreaByDocIDsQueryResult);
			}
			catch(Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, null);

				return this.ProcessError(ex.Message);
			}
		}

		/// <summary>
		/// Uses the same DocID collection again and calls GetDocSAreaWarehouse; the response is
		/// tagged GetSAreaWarehouseByDocIDsQueryResult.
		/// </summary>
		private byte[] ProcessGetSAreaWarehouseByDocIDsQuery(byte[] packet)
		{
			this.StartQuerySession();
			DocumentGateway gateway = new DocumentGateway();
			this.gatewayResource = gateway;

			try
			{
				DataTable queryData = OperHelper.GetQueryData(packet);
				int[] docIDs = new int[queryData.Rows.Count];
				for(int i = 0; i < queryData.Rows.Count; i++)
					docIDs[i] = Convert.ToInt32(queryData.Rows[i][Globals.SyncConst.LocalDoc.DocID]);

				this.tableReadStream = gateway.GetDocSAreaWarehouse(docIDs);

				return this.StartQueryProcessing(packet, DocReaderDataType.GetSAreaWarehouseByDocIDsQueryResult);
			}
			catch(Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, null);

				return this.ProcessError(ex.Message);
			}
		}

		/// <summary>
		/// Chooses among three gateway queries, all capped by OperHelper.DocTopCount. If
		/// IsDeliveryOrder(docType) is true, DocState is ignored and GetDeliveryOrderForTask is
		/// used. Otherwise a DBNull DocState selects GetOpenedDoc, and a value such as 2 selects
		/// GetDoc(docType, docNum, 2, ...).
		/// </summary>
		private byte[] ProcessGetDocByDocNumQuery(byte[] packet)
		{
			this.StartQuerySession();
			DocumentGateway gateway = new DocumentGateway();
			this.gatewayResource = gateway;

			try
			{
				DataTable queryData = OperHelper.GetQueryData(packet);
				int docType = Convert.ToInt32(queryData.Rows[0][Globals.SyncConst.LocalDoc.DocType]);
				string docNum = (string)queryData.Rows[0][Globals.SyncConst.LocalDoc.DocNum];
				int? docState = null;
				// The DBNull test is needed because Convert.ToInt32 throws InvalidCastException on
				// DBNull.Value, which would turn a search for opened documents into an error
				// packet.
				if(!(queryData.Rows[0][Globals.SyncConst.LocalDocHeader.DocState] is DBNull))
					docState = Convert.ToInt32(queryData.Rows[0][Globals.SyncConst.LocalDocHeader.DocState]);

				if(gateway.IsDeliveryOrder(docType))
				{
					this.tableReadStream = gateway.GetDeliveryOrderForTask(docNum, OperHelper.DocTopCount); 
				}
				else
				{
					if(docState == null)
						this.tableReadStream = gateway.GetOpenedDoc(docType, docNum, OperHelper.DocTopCount);
					else
						this.tableReadStream = gateway.GetDoc(docType, docNum, (int)docState, OperHelper.DocTopCount);
				}

				return this.StartQueryProcessing(packet, DocReaderDataType.GetDocByDocNumQueryResult);
			}
			catch(Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, null);

				return this.ProcessError(ex.Message);
			}
		}

		/// <summary>
		/// Headers are requested for every DocID row, in the same way as the other by-IDs handlers.
		/// </summary>
		private byte[] ProcessGetDocHeaderByDocIDsQuery(byte[] packet)
		{
			this.StartQuerySession();
			DocumentGateway gateway = new DocumentGateway();
			this.gatewayResource = gateway;

			try
			{
				DataTable queryData = OperHelper.GetQueryData(packet);
				int[] docIDs = new int[queryData.Rows.Count];
				for(int i = 0; i < queryData.Rows.Count; i++)
					docIDs[i] = Convert.ToInt32(queryData.Rows[i][Globals.SyncConst.LocalDoc.DocID]);

				this.tableReadStream = gateway.GetDocHeader(docIDs);

				return this.StartQueryProcessing(packet, DocReaderDataType.GetDocHeaderByDocIDsQueryResult);
			}
			catch(Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, null);

				return this.ProcessError(ex.Message);
			}
		}

		/// <summary>
		/// Only the first row's DocID is used; any further query rows are ignored.
		/// </summary>
		private byte[] ProcessGetDocItemsByDocIDQuery(byte[] packet)
		{
			this.StartQuerySession();
			DocumentGateway gateway = new DocumentGateway();
			this.gatewayResource = gateway;

			try
			{
				DataTable queryData = OperHelper.GetQueryData(packet);
				int docID = Convert.ToInt32(queryData.Rows[0][Globals.SyncConst.LocalDoc.DocID]);
				this.tableReadStream = gateway.GetDocItems(docID);

				return this.StartQueryProcessing(packet, DocReaderDataType.GetDocItemsByDocIDQueryResult);
			}
			catch(Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, null);

				return this.ProcessError(ex.Message);
			}
		}
	
		/// <summary>
		/// The firms lookup takes the full DocID list gathered from all query rows.
		/// </summary>
		private byte[] ProcessGetDocFirmsByDocIDsQuery(byte[] packet)
		{
			this.StartQuerySession();
			DocumentGateway gateway = new DocumentGateway();
			this.gatewayResource = gateway;

			try
			{
				DataTable queryData = OperHelper.GetQueryData(packet);
				int[] docIDs = new int[queryData.Rows.Count];
				for(int i = 0; i < queryData.Rows.Count; i++)
					docIDs[i] = Convert.ToInt32(queryData.Rows[i][Globals.SyncConst.LocalDoc.DocID]);

				this.tableReadStream = gateway.GetDocFirms(docIDs);

				return this.StartQueryProcessing(packet, DocReaderDataType.GetDocFirmsByDocIDsQueryResult);
			}
			catch(Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, null);

				return this.ProcessError(ex.Message);
			}
		}

		/// <summary>
		/// Needs no query parameters. The packet is still passed on because CreateTableParser reads
		/// the response encoding from it.
		/// </summary>
		private byte[] ProcessGetAllCompanyGrpQuery(byte[] packet)
		{
			this.StartQuerySession();
			CompanyGateway gateway = new CompanyGateway();
			this.gatewayResource = gateway;

			try
			{
				this.tableReadStream = gateway.GetAllCompanyGrp();

				return this.StartQueryProcessing(packet, DocReaderDataType.GetAllCompanyGrpQueryResult);
			}
			catch(Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, null);

				return this.ProcessError(ex.Message);
			}
		}

		/// <summary>
		/// Despite the handler's name, the call goes to DocumentGateway.GetDocCompany with the
		/// DocID list, not to CompanyGateway.
		/// </summary>
		private byte[] ProcessGetCompanyByDocIDsQuery(byte[] packet)
		{
			this.StartQuerySession();
			DocumentGateway gateway = new DocumentGateway();
			this.gatewayResource = gateway;

			try
			{
				DataTable queryData = OperHelper.GetQueryData(packet);
				int[] docIDs = new int[queryData.Rows.Count];
				for(int i = 0; i < queryData.Rows.Count; i++)
					docIDs[i] = Convert.ToInt32(queryData.Rows[i][Globals.SyncConst.LocalDoc.DocID]);

				this.tableReadStream = gateway.GetDocCompany(docIDs);

				return this.StartQueryProcessing(packet, DocReaderDataType.GetCompanyByDocIDsQueryResult);
			}
			catch(Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, null);

				return this.ProcessError(ex.Message);
			}
		}

		/// <summary>
		/// The warehouse lookup uses the DocID list and responds with
		/// GetWarehouseByDocIDsQueryResult.
		/// </summary>
		private byte[] ProcessGetWarehouseByDocIDsQuery(byte[] packet)
		{
			this.StartQuerySession();
			DocumentGateway gateway = new DocumentGateway();
			this.gatewayResource = gateway;

			try
			{
				DataTable queryData = OperHelper.GetQueryData(packet);
				int[] docIDs = new int[queryData.Rows.Count];
				for(int i = 0; i < queryData.Rows.Count; i++)
					docIDs[i] = Convert.ToInt32(queryData.Rows[i][Globals.SyncConst.LocalDoc.DocID]);

				this.tableReadStream = gateway.GetDocWarehouse(docIDs);

				return this.StartQueryProcessing(packet, DocReaderDataType.GetWarehouseByDocIDsQueryResult);
			}
			catch(Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, null);

				return this.ProcessError(ex.Message);
			}
		}

		/// <summary>
		/// The system ID is checked before PrepareTaskForPDT runs, so a mismatch changes nothing on
		/// the gateway side. The returned flag is then wrapped in a one-row table and sent through
		/// the same packet paging as a gateway result, so the client reads it like any other data
		/// packet.
		/// </summary>
		private byte[] ProcessPrepareTaskForPDTQuery(byte[] packet)
		{
			this.StartQuerySession();
			DocumentGateway gateway = new DocumentGateway();
			this.gatewayResource = gateway;

			try
			{
				DataTable queryData = OperHelper.GetQueryData(packet);
				int serverSAUserID = Convert.ToInt32(queryData.Rows[0][Globals.SyncConst.SAUser.SAUserID]);
				int docID = Convert.ToInt32(queryData.Rows[0][Globals.SyncConst.LocalDoc.DocID]);
				string blockStation = (string)queryData.Rows[0][Globals.SyncConst.LocalDoc.BlockStation];
				int systemID = Convert.ToInt32(queryData.Rows[0][Globals.SyncConst.MDSCfg.SystemIDAlias]);

				if(systemID != this.LocalSystemID)
					return this.ProcessError(CultureStrings.InvalidServerSystemID);

				bool isBlocked = gateway.PrepareTaskForPDT(serverSAUserID, docID, blockStation);

				// The single result column is named "IsBlocked" and holds one bool row.
				DataTable resultTable = new DataTable(String.Empty);
				resultTable.Columns.Add("IsBlocked", typeof(bool));
				DataRow newRow = resultTable.NewRow();
				newRow["IsBlocked"] = isBlocked;
				resultTable.Rows.Add(newRow);

				// TableStorage turns the in-memory table into an ITableReadStream, which lets
				// ProcessReadRecords and ClearResources treat it like a gateway stream.
				TableStorage storage = new TableStorage(resultTable);
				this.tableReadStream = storage.OpenReadStream();

				return this.StartQueryProcessing(packet, DocReaderDataType.PrepareTaskForPDTQueryResult);
			}
			catch(Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, null);

				return this.ProcessError(ex.Message);
			}
		}

		/// <summary>
		/// The three ArticleGateway lookups take no parameters and return whole tables; like every
		/// result, large ones are split over several packets through Confirm.
		/// </summary>
		private byte[] ProcessGetAllGrpQuery(byte[] packet)
		{
			this.StartQuerySession();
			ArticleGateway gateway = new ArticleGateway();
			this.gatewayResource = gateway;

			try
			{
				this.tableReadStream = gateway.GetAllGrp();

				return this.StartQueryProcessing(packet, DocReaderDataType.GetAllGrpQueryResult);
			}
			catch(Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, null);

				return this.ProcessError(ex.Message);
			}
		}

		private byte[] ProcessGetAllBarcQuery(byte[] packet)
		{
			this.StartQuerySession();
			ArticleGateway gateway = new ArticleGateway();
			this.gatewayResource = gateway;

			try
			{
				this.tableReadStream = gateway.GetAllBarc();

				return this.StartQueryProcessing(packet, DocReaderDataType.GetAllBarcQueryResult);
			}
			catch(Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, null);

				return this.ProcessError(ex.Message);
			}
		}

		private byte[] ProcessGetAllTaxGrpQuery(byte[] packet)
		{
			this.StartQuerySession();
			ArticleGateway gateway = new ArticleGateway();
			this.gatewayResource = gateway;

			try
			{
				this.tableReadStream = gateway.GetAllTaxGrp();

				return this.StartQueryProcessing(packet, DocReaderDataType.GetAllTaxGrpQueryResult);
			}
			catch(Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, null);

				return this.ProcessError(ex.Message);
			}
		}

		/// <summary>
		/// The article, unit, pack and exbarc handlers each take a single DocID from the first row
		/// and call the matching DocumentGateway method.
		/// </summary>
		private byte[] ProcessGetArtByDocIDQuery(byte[] packet)
		{
			this.StartQuerySession();
			DocumentGateway gateway = new DocumentGateway();
			this.gatewayResource = gateway;

			try
			{
				DataTable queryData = OperHelper.GetQueryData(packet);
				int docID = Convert.ToInt32(queryData.Rows[0][Globals.SyncConst.LocalDoc.DocID]);
				this.tableReadStream = gateway.GetDocArt(docID);

				return this.StartQueryProcessing(packet, DocReaderDataType.GetArtByDocIDQueryResult);
			}
			catch(Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, null);

				return this.ProcessError(ex.Message);
			}
		}

		private byte[] ProcessGetUnitByDocIDQuery(byte[] packet)
		{
			this.StartQuerySession();
			DocumentGateway gateway = new DocumentGateway();
			this.gatewayResource = gateway;

			try
			{
				DataTable queryData = OperHelper.GetQueryData(packet);
				int docID = Convert.ToInt32(queryData.Rows[0][Globals.SyncConst.LocalDoc.DocID]);
				this.tableReadStream = gateway.GetDocUnit(docID);

				return this.StartQueryProcessing(packet, DocReaderDataType.GetUnitByDocIDQueryResult);
			}
			catch(Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, null);

				return this.ProcessError(ex.Message);
			}
		}

		private byte[] ProcessGetPackByDocIDQuery(byte[] packet)
		{
			this.StartQuerySession();
			DocumentGateway gateway = new DocumentGateway();
			this.gatewayResource = gateway;

			try
			{
				DataTable queryData = OperHelper.GetQueryData(packet);
				int docID = Convert.ToInt32(queryData.Rows[0][Globals.SyncConst.LocalDoc.DocID]);
				this.tableReadStream = gateway.GetDocPack(docID);

				return this.StartQueryProcessing(packet, DocReaderDataType.GetPackByDocIDQueryResult);
			}
			catch(Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, null);

				return this.ProcessError(ex.Message);
			}
		}

		private byte[] ProcessGetExbarcByDocIDQuery(byte[] packet)
		{
			this.StartQuerySession();
			DocumentGateway gateway = new DocumentGateway();
			this.gatewayResource = gateway;

			try
			{
				DataTable queryData = OperHelper.GetQueryData(packet);
				int docID = Convert.ToInt32(queryData.Rows[0][Globals.SyncConst.LocalDoc.DocID]);
				this.tableReadStream = gateway.GetDocExbarc(docID);

				return this.StartQueryProcessing(packet, DocReaderDataType.GetExbarcByDocIDQueryResult);
			}
			catch(Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, null);

				return this.ProcessError(ex.Message);
			}
		}

		/// <summary>
		/// Runs CreateSelfTask only after the system ID check. The new task ID is returned in a
		/// one-row table under the DocID column name.
		/// </summary>
		private byte[] ProcessCreateUserTaskQuery(byte[] packet)
		{
			this.StartQuerySession();
			DocumentGateway gateway = new DocumentGateway();
			this.gatewayResource = gateway;

			try
			{
				DataTable queryData = OperHelper.GetQueryData(packet);
				int serverSAUserID = Convert.ToInt32(queryData.Rows[0][Globals.SyncConst.SAUser.SAUserID]);
				int docID = Convert.ToInt32(queryData.Rows[0][Globals.SyncConst.LocalDoc.DocID]);
				string blockStation = (string)queryData.Rows[0][Globals.SyncConst.LocalDoc.BlockStation];
				int systemID = Convert.ToInt32(queryData.Rows[0][Globals.SyncConst.MDSCfg.SystemIDAlias]);

				if(systemID != this.LocalSystemID)
					return this.ProcessError(CultureStrings.InvalidServerSystemID);

				int selfTaskID = gateway.CreateSelfTask(serverSAUserID, docID, blockStation);

				DataTable resultTable = new DataTable(String.Empty);
				resultTable.Columns.Add(Globals.SyncConst.LocalDoc.DocID, typeof(int));
				DataRow newRow = resultTable.NewRow();
				newRow[Globals.SyncConst.LocalDoc.DocID] = selfTaskID;
				resultTable.Rows.Add(newRow);

				TableStorage storage = new TableStorage(resultTable);
				this.tableReadStream = storage.OpenReadStream();

				return this.StartQueryProcessing(packet, DocReaderDataType.CreateUserTaskQueryResult);
			}
			catch(Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, null);

				return this.ProcessError(ex.Message);
			}
		}

		/// <summary>
		/// The invoice handler has no BlockStation parameter. The new document ID is returned under
		/// the DocID column, and the response is tagged CreateInvoiceQueryResult.
		/// </summary>
		private byte[] ProcessCreateInvoiceByDeliveryOrderQuery(byte[] packet)
		{
			this.StartQuerySession();
			DocumentGateway gateway = new DocumentGateway();
			this.gatewayResource = gateway;

			try
			{
				DataTable queryData = OperHelper.GetQueryData(packet);
				int serverSAUserID = Convert.ToInt32(queryData.Rows[0][Globals.SyncConst.SAUser.SAUserID]);
				int docID = Convert.ToInt32(queryData.Rows[0][Globals.SyncConst.LocalDoc.DocID]);
				int systemID = Convert.ToInt32(queryData.Rows[0][Globals.SyncConst.MDSCfg.SystemIDAlias]);

				if(systemID != this.LocalSystemID)
					return this.ProcessError(CultureStrings.InvalidServerSystemID);

				int newDocID = gateway.CreateInvoice(serverSAUserID, docID);

				DataTable resultTable = new DataTable(String.Empty);
				resultTable.Columns.Add(Globals.SyncConst.LocalDoc.DocID, typeof(int));
				DataRow newRow = resultTable.NewRow();
				newRow[Globals.SyncConst.LocalDoc.DocID] = newDocID;
				resultTable.Rows.Add(newRow);

				TableStorage storage = new TableStorage(resultTable);
				this.tableReadStream = storage.OpenReadStream();

				return this.StartQueryProcessing(packet, DocReaderDataType.CreateInvoiceQueryResult);
			}
			catch(Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, null);

				return this.ProcessError(ex.Message);
			}
		}

		#region Private

		/// <summary>
		/// Ends the session first, which resets the counter, returns to WaitQuery and releases the
		/// stream and gateway, so a later Confirm gets an invalid-state error. It then builds a
		/// message packet from msg using OperHelper.DefaultCodePage.
		/// </summary>
		private byte[] ProcessError(string msg)
		{
			this.EndQuerySession();

			return QuaneRen.Parsers.Binary.PacketBuilder.DataPacket.MessageDataPackParser.CreatePacket(
				msg, 
				2,
				0, 
				OperHelper.DefaultCodePage);
		}

		/// <summary>
		/// Asks the stream for zero records; the returned table is what GetNumRecords measures
		/// against packetMaxSize to get packetRecCount. The parser's encoding is taken from the
		/// request packet, so responses use the same encoding type the client sent.
		/// </summary>
		private static TableParser CreateTableParser(byte[] packet, ITableReadStream tableReadStream, out int packetRecCount)
		{
			bool readEOF = false;
			// прочитаем таблицу данных
			DataTable readData = tableReadStream.ReadRecords(0, out readEOF);

			// определим кодировку пакета
			TableParser parser = new TableParser(new TableDataParser(DataCommonPackParser.Size).GetEncodingType(packet));

			// определим макс. кол-во строк в пакете
			packetRecCount = parser.GetNumRecords(packetMaxSize, readData);

			return parser;
		}

		/// <summary>
		/// Reads up to packetRecCount rows and builds one packet with the current number and EOF
		/// flag. For example, with packetRecCount 50 and 120 rows, the first call sends packet 0
		/// with 50 rows, two Confirms send packet 1 with 50 rows and packet 2 with 20 rows and EOF
		/// set, and the state then returns to WaitQuery.
		/// </summary>
		private byte[] ProcessReadRecords()
		{
			bool readEOF = false;
			// прочитаем таблицу данных
			DataTable readData = tableReadStream.ReadRecords(packetRecCount, out readEOF);

			// построим пакет
			byte[] result = 
				tableParser.CreatePacket(
					respondOperType, 
					respondDataType, 
					new PacketCurNumber(packetCurNum), 
					new PacketIsEof(readEOF), 
					readData);

			// меняем состояние
			packetCurNum++;

			// On EOF the stream is finished here. The gateway stays assigned until the next
			// StartQuerySession or Dispose releases it.
			if(readEOF)
			{
				state = State.WaitQuery;
				tableReadStream.FinishReading();
			}
		
			return result;
		}

		/// <summary>
		/// The parser and row count must be set before ProcessReadRecords uses them. The first
		/// packet is returned directly, so a result that fits in one packet needs no Confirm at
		/// all.
		/// </summary>
		private byte[] StartQueryProcessing(byte[] packet, DocReaderDataType respondType)
		{
			tableParser = CreateTableParser(packet, tableReadStream, out packetRecCount);
			respondDataType = new QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes.DataType((int)respondType);
			state = State.Fetching;

			return this.ProcessReadRecords();
		}

		/// <summary>
		/// Resets numbering to 0 and sets Fetching before the handler fills in the new stream.
		/// ClearResources releases whatever the previous session left behind.
		/// </summary>
		private void StartQuerySession()
		{
			packetCurNum = 0;
			state = State.Fetching;
			this.ClearResources();
		}

		/// <summary>
		/// Used by ProcessError and Dispose: it returns to WaitQuery so that Confirm is rejected,
		/// and releases the stream and gateway.
		/// </summary>
		private void EndQuerySession()
		{
			packetCurNum = 0;
			state = State.WaitQuery;
			this.ClearResources();
		}

		/// <summary>
		/// Finishes the stream before disposing the gateway; each step runs only if its field is
		/// non-null.
		/// </summary>
		private void ClearResources()
		{
			if(this.tableReadStream != null)
				this.tableReadStream.FinishReading();

			if(this.gatewayResource != null)
				this.gatewayResource.Dispose();
		}

		/// <summary>
		/// Looks up the common service settings by the type's full name. If they are missing it
		/// throws BusinessLogicException, which the calling handler catches and turns into an error
		/// packet.
		/// </summary>
		private int LocalSystemID
		{
			get
			{
				ServiceSettingsCommon myService = (ServiceSettingsCommon)Settings
					[typeof(ServiceSettingsCommon).ToString()];
				if(myService == null)
					throw new BusinessLogicException(CultureStrings.SettingsNotDefined);
				return myService.SystemID;
			}
		}

		/// <summary>
		/// WaitQuery means no fetch is open; Fetching is the only state in which Confirm returns
		/// data.
		/// </summary>
		private enum State
		{
			WaitQuery	= 0,
			Fetching	= 1,
		}

		#endregion
			
		#region Fields

		/// <summary>
		/// The value returned by the LifeTime property; it is shared by all instances.
		/// </summary>
		private static readonly int lifeTime = 300000; // 5 minuts
		
		/// <summary>
		/// The byte budget GetNumRecords uses to size rows per packet, here 1024 * 128 = 131072. It
		/// is static and not readonly, so it is shared by all instances.
		/// </summary>
		private static int packetMaxSize = 1024 * 128; //кол-во байт в пакете
		
		#endregion

		#region Private fields

		/// <summary>
		/// Source of the current result, set by each handler and read in pages by
		/// ProcessReadRecords.
		/// </summary>
		private QuaneRen.MP2003.DataProviders.ITableReadStream tableReadStream;
		/// <summary>
		/// The gateway behind the current stream, kept only as IDisposable so that ClearResources
		/// can release it.
		/// </summary>
		private System.IDisposable gatewayResource;

		/// <summary>
		/// Built per query by StartQueryProcessing, using the request packet's encoding; later
		/// Confirms reuse it.
		/// </summary>
		private QuaneRen.Parsers.Binary.PacketBuilder.TableData.TableParser tableParser;
		/// <summary>
		/// The number of rows per packet, computed once per query from packetMaxSize.
		/// </summary>
		private int packetRecCount;
		/// <summary>
		/// The sequence number stamped on the next packet; it starts at 0 for each session and
		/// increases by one per packet sent.
		/// </summary>
		private int packetCurNum;

		private QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes.OperationType respondOperType;
		/// <summary>
		/// Data type stamped on every packet of the current query; it is set from the handler's
		/// result enum in StartQueryProcessing.
		/// </summary>
		private QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes.DataType respondDataType;

		/// <summary>
		/// The session state that controls whether Confirm is accepted.
		/// </summary>
		private State state;

		#endregion
	}
}
