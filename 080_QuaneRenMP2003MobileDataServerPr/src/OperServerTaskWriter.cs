/*
 * Receives a chunked upload of document item rows from a client and then postpones or finishes a
 * document task with them. A prepare query starts a session. It records the user, document and
 * station, checks the system ID, creates an empty item table and fixes which data packet type is
 * expected next. Each data packet of that type is merged into the table. On the packet marked
 * end-of-file, the gateway is called and the session is cleared. The fields carry this state from
 * one Process call to the next, and a new prepare query is needed before each upload.
 */
using System;
using System.Data;

using QuaneRen.Globals;
using QuaneRen.Parsers.Binary;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;
using QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes;
using QuaneRen.Parsers.Binary.PacketBuilder.CommonDataPacket;
using QuaneRen.Parsers.Binary.PacketBuilder.DataPacket;
using QuaneRen.Parsers.Binary.PacketBuilder.TableData;

using QuaneRen.MP2003.MobileDataServer.Service.Common;
using QuaneRen.MP2003.MobileDataServer.Service.Documents;
using QuaneRen.MP2003.MobileDataServer.Service.Documents.Gateways;

using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.MobileDataServer.Proxy.DocServiceProxy
{
	[ServerOperation(PacketOperEnum.ServerTaskWriter)]
	public class OperServerTaskWriter: BusinessLogicServerOperation
	{
		#region Private fields

		DocumentGateway docGateway;

		int userID;
		int docID;
		string mashineName;
		
		DataTable localDocTable;

		/// <summary>
		/// Holds the data type expected after the last prepare query; CheckQueryResultType rejects
		/// any other type.
		/// </summary>
		DocReaderDataType curRespondType = DocReaderDataType.PostponeTaskData;

		private OperationType operationType = new OperationType((int)PacketOperEnum.ServerTaskWriter);
		#endregion

		#region Public properties

		/// <summary>
		/// Время жизни обьекта после завершения обработки последнего запроса
		/// </summary>
		public override int LifeTime
		{
			get
			{
				CheckDisposed();
				return lifeTime;
			}
		}

		#endregion

		#region Public methods
		/// <summary>
		/// Обрабатывает входящие пакеты
		/// </summary>
		/// <param name="packet">Входящие данные</param>
		public override byte[] Process(byte[] packet)
		{
			// Serializes packets on this object, because the session fields are shared between
			// successive calls.
			lock( this.Guard )
			{
				CheckDisposed();

				DocReaderDataType dataType = (DocReaderDataType)((Field32)DataCommonPackParser.GetDataType(packet)).Value;

				switch ( dataType )
				{
					case DocReaderDataType.PostponeTaskPrepareQuery:
						return ProcessPostponeTaskPrepareQuery(packet);
					case DocReaderDataType.FinishTaskPrepareQuery:
						return ProcessFinishTaskPrepareQuery(packet);
					case DocReaderDataType.PostponeTaskData:
						return ProcessPostponeTaskData(packet);
					case DocReaderDataType.FinishTaskData:
						return ProcessFinishTaskData(packet);
					default:
						// Types outside the four upload codes throw rather than return an error
						// packet.
						throw new BusinessLogicException(
							String.Format( CultureStrings.InvalidPacketOperation, dataType.ToString() )
						);
				}
			}
		}

		public override void Dispose()
		{
			lock(this.Guard)
			{
				if( IsDisposed )
				{
					return;
				}

				EndQuerySession();

				base.Dispose ();
			}
		}

		#endregion

		/// <summary>
		/// Обработчик окончания операции.
		/// </summary>
		protected override void EndOperation()
		{
		}

		#region Private methods		

		private byte[] ProcessPostponeTaskPrepareQuery(byte[] packet)
		{
			// Clears any unfinished upload, disposing its gateway, before a new one begins.
			StartQuerySession();

			curRespondType = DocReaderDataType.PostponeTaskData;
			return ProcessTaskPrepare(packet);
		}

		private byte[] ProcessFinishTaskPrepareQuery(byte[] packet)
		{
			StartQuerySession();

			curRespondType = DocReaderDataType.FinishTaskData;
			return ProcessTaskPrepare(packet);
		}

		/// <summary>
		/// Needs at least one row in the query table, since only row 0 is read. Any exception,
		/// including a missing LocalSystemID setting, is logged and returned as an error packet.
		/// </summary>
		private byte[] ProcessTaskPrepare(byte[] packet)
		{
			GatewayHelper gateHelper = new GatewayHelper();
			docGateway = new DocumentGateway();
			try
			{
				DataTable dtQuery = OperHelper.GetQueryData(packet);

				userID = Convert.ToInt32(dtQuery.Rows[0][SyncConst.SAUser.SAUserID]);
				docID = Convert.ToInt32(dtQuery.Rows[0][SyncConst.LocalDoc.DocID]);
				mashineName = (string)dtQuery.Rows[0][SyncConst.LocalDoc.BlockStation];

				if(Convert.ToInt32(dtQuery.Rows[0][SyncConst.MDSCfg.SystemIDAlias]) != LocalSystemID)
				{
					return ProcessError(CultureStrings.InvalidServerSystemID);
				}

				// Only the schema is created here; rows arrive in later data packets.
				localDocTable = gateHelper.GetLocalDocItemsScheme();

				return OperHelper.CreateConfirmPacket(operationType, packet);
			}
			catch(Exception ex)
			{
				Log.Write(ex, null);
				return ProcessError(ex.Message);
			}
		}

		private byte[] ProcessPostponeTaskData(byte[] packet)
		{
			string msg = "";
			if(!CheckQueryResultType(packet, out msg))
			{
				return ProcessError(msg);
			}

			try
			{
				// Columns in the packet that the schema lacks are dropped
				// (MissingSchemaAction.Ignore), and incoming values overwrite existing ones
				// (preserveChanges false).
				localDocTable.Merge(TableParser.GetTable(packet), false, MissingSchemaAction.Ignore);

				// Only the last chunk triggers the gateway. For example, with three packets, the
				// first two merge and get confirmed, and the third merges, calls PostponeTask and
				// then ends the session.
				if(((FieldBool)DataCommonPackParser.GetIsEof(packet)).Value)
				{
					docGateway.PostponeTask(userID, docID, localDocTable, mashineName);

					// Clearing the table here means another upload must start with a new prepare
					// query.
					EndQuerySession();
				}

				return OperHelper.CreateConfirmPacket(operationType, packet);
			}
			catch(Exception ex)
			{
				Log.Write(ex, null);
				return ProcessError(ex.Message);
			}
		}

		/// <summary>
		/// Follows the same steps as ProcessPostponeTaskData, but calls FinishTask.
		/// </summary>
		private byte[] ProcessFinishTaskData(byte[] packet)
		{
			string msg = "";
			if(!CheckQueryResultType(packet, out msg))
			{
				return ProcessError(msg);
			}

			try
			{
				localDocTable.Merge(TableParser.GetTable(packet), false, MissingSchemaAction.Ignore);

				if(((FieldBool)DataCommonPackParser.GetIsEof(packet)).Value)
				{
					docGateway.FinishTask(userID, docID, localDocTable, mashineName);

					EndQuerySession();
				}

				return OperHelper.CreateConfirmPacket(operationType, packet);
			}
			catch(Exception ex)
			{
				Log.Write(ex, null);
				return ProcessError(ex.Message);
			}
		}

		private void StartQuerySession()
		{
			ClearResources();
		}

		private void EndQuerySession()
		{
			ClearResources();
		}

		/// <summary>
		/// Sets the table to null and disposes the gateway if one was created; this is shared by
		/// start, end, error and Dispose.
		/// </summary>
		private void ClearResources()
		{
			localDocTable = null;

			if(docGateway != null)
			{
				docGateway.Dispose();
			}
		}

		/// <summary>
		/// Метод возвращает пакет сообщения об ошибке
		/// и завершает сеанс запроса
		/// </summary>
		/// <param name="msg">Сообщение об ошибке</param>
		/// <returns>Возвращает сформированный пакет</returns>
		private byte[] ProcessError(string msg)
		{
			EndQuerySession();			
			// Every error path goes through here, so a failure also discards the partially
			// collected upload.
			return MessageDataPackParser.CreatePacket(msg, 2, 0, OperHelper.DefaultCodePage);
		}

		/// <summary>
		/// For example, after FinishTaskPrepareQuery, a PostponeTaskData packet fails this check,
		/// is logged, and leads to an error packet.
		/// </summary>
		private bool CheckQueryResultType(byte[] packet, out string msg)
		{
			msg = "";

			DocReaderDataType dataType = (DocReaderDataType)((Field32)DataCommonPackParser.GetDataType(packet)).Value;
			if(dataType != curRespondType)
			{
				msg = String.Format(CultureStrings.InvalidStateQueryResultFull, dataType.ToString());
				Log.Write(msg, Log.MessageType.Error, null);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Looks up settings by the full type name of ServiceSettingsCommon and throws
		/// BusinessLogicException when none are stored.
		/// </summary>
		private int LocalSystemID
		{
			get
			{
				string settingsKey = typeof(ServiceSettingsCommon).ToString();
				ServiceSettingsCommon cfg = (ServiceSettingsCommon)Settings[settingsKey];

				if(cfg == null)
				{
					throw new BusinessLogicException(CultureStrings.SettingsNotDefined);
				}

				return cfg.SystemID;
			}
		}

		#endregion

		#region Private constants

		/// <summary>
		/// Value returned by LifeTime.
		/// </summary>
		private static readonly int lifeTime = 300000;

		#endregion
	}
}
