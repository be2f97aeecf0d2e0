/*
 * Serves a client that reads a server directory over a packet protocol. A "get file list" request
 * starts a paged listing of the directory's files, with a name and a size in each record. A "get
 * file" request starts a chunked transfer of one listed file, and each "confirm" request advances
 * whichever transfer is running. A private State value records which transfer is in progress; the
 * directory snapshot, chunk buffer, encoding and page count persist between requests, so a file
 * can only be fetched after a list request has run. Derived classes supply the data type codes
 * and, through GetSettDirSync, the directory settings, which are loaded once and shared
 * statically.
 */
using System;
using System.IO;
using QuaneRen.Parsers.Binary;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;
using QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes;
using QuaneRen.Parsers.Binary.PacketBuilder.CommonDataPacket;
using QuaneRen.Parsers.Binary.PacketBuilder.DataPacket;
using QuaneRen.Globals;
using QuaneRen.MP2003.MobileDataServer.Service.Receipt;
using Settings = QuaneRen.MP2003.MobileDataServer.Service.Receipt.SettingsDirSync;

namespace QuaneRen.MP2003.MobileDataServer.Proxy.ReceiptServiceProxy
{
	/// <summary>
	/// Provides base directory synchronization operation.
	/// </summary>
	public abstract class OperServerDirSync : BusinessLogicServerOperation
	{
		#region Class Inner Types
		/// <summary>
		/// Tracks which paged reply is in progress. After the last page of either transfer it
		/// returns to eNone, so a confirm sent then fails with InvalidState.
		/// </summary>
		private enum State
		{
			/// <summary>Idle.</summary>
			eNone,
			/// <summary>Send list of files from directory.</summary>
			eSendFileList,
			/// <summary>Send file from directory.</summary>
			eSendFile
		}
		#endregion

		/// <summary>
		/// Protocol codes given by the derived class. The three request codes are matched against
		/// incoming data types in Process, while fileList and file are only stamped on outgoing
		/// replies.
		/// </summary>
		private PacketOperEnum		operationType;
		private int					getFileList;
		private int					getFile;
		private int					fileList;
		private int					file;
		private int					confirm;

		/// <summary>
		/// Static, so the directory settings are loaded once and shared by every instance of every
		/// derived class; settSyncObj serialises that lazy load.
		/// </summary>
		private static Settings		settDirSync					= null;
		private static object		settSyncObj					= new object();

		/// <summary>
		/// Record layout shared by all list pages, indexed by DirSyncFieldsEnum: a file name of at
		/// most fileNameMaxLen characters and a 64-bit size.
		/// </summary>
		private static readonly PacketFieldProp [] fieldPropList = null;
		private FieldBin			fieldBin					= null;
		/// <summary>
		/// Snapshot of the directory taken at the first list request. It is not cleared when the
		/// list ends, and ProcessGetFile looks names up in it.
		/// </summary>
		private FileInfo []			fileInfoList				= null;
		private FileInfo			fileInfo					= null;
		private State				state						= State.eNone;

		/// <summary>
		/// Computed on the first request of a transfer and reused by its confirm requests.
		/// packAmount holds the page count of the list or the chunk count of the file, whichever
		/// transfer started last.
		/// </summary>
		private int					encoding;
		private int					maxRecInPack;
		private int					packAmount;

		private const int			fileNameMaxLen				= 50;

		#region Class Constructors

		/// <summary>
		/// Initializes <see cref="OperServerDirSync"/> fields
		/// </summary>
		static OperServerDirSync()
		{
			fieldPropList = new PacketFieldProp [Enum.GetValues(typeof(DirSyncFieldsEnum)).Length];
			fieldPropList[(int)DirSyncFieldsEnum.eFileName] = new PacketFieldProp(DirSyncFieldsEnum.eFileName.ToString(), FieldTypeEnum.eString, fileNameMaxLen);
			fieldPropList[(int)DirSyncFieldsEnum.eFileSize] = new PacketFieldProp(DirSyncFieldsEnum.eFileSize.ToString(), FieldTypeEnum.eInt64, 0);
		}
		#endregion

		/// <summary>
		/// Creates a new instance of the <see cref="OperServerDirSync"/>
		/// </summary>
		/// <param name="operationType">Operation type.</param>
		/// <param name="getFileList">Get list of file from directory data type.</param>
		/// <param name="getFile">Get file from directory data type.</param>
		/// <param name="fileList">List of file from directory data type.</param>
		/// <param name="file">File from directory data type.</param>
		/// <param name="confirm">Confirmation of transaction data type.</param>
		public OperServerDirSync(PacketOperEnum operationType, int getFileList, int getFile, int fileList, int file, int confirm)
			: base()
		{
			this.operationType  = operationType;
			this.getFileList    = getFileList;
			this.getFile        = getFile;
			this.fileList       = fileList;
			this.file           = file;
			this.confirm        = confirm;
		}

		#region BaseOperation overridden
		/// <summary>
		/// Processes byte packet.
		/// </summary>
		/// <param name="packet">Packet data.</param>
		/// <returns>Processed packet data.</returns>
		public override byte[] Process(byte[] packet)
		{
			// Guard serialises requests on one instance, because each handler reads and advances
			// the shared transfer state.
			lock (Guard)
			{
				CheckDisposed();

				int pDataType = ((Field32)DataCommonPackParser.GetDataType(packet)).Value;

				// The data type codes are instance values, so they are compared one by one rather
				// than switched on. An unmatched code raises InvalidPacketOperation.
				if (pDataType == this.getFileList)
					return ProcessGetFileList(packet);

				if (pDataType == this.getFile)
					return ProcessGetFile(packet);

				if (pDataType == this.confirm)
					return ProcessConfirm(packet);

				throw new BusinessLogicException(CultureStrings.InvalidPacketOperation);
			}
		}
		/// <summary>
		/// Disposes the operation.
		/// </summary>
		public override void Dispose()
		{
			lock (Guard)
			{
				if (IsDisposed)
					return;

				// Resets the transfer state before the base class disposes.
				EndOperation();

				base.Dispose();
			}
		}
		#endregion
		#region BusinessLogicServerOperation overridden
		/// <summary>
		/// Ends operation.
		/// </summary>
		protected override void EndOperation()
		{
			// Reset settings
			this.state = State.eNone;
		}
		#endregion

		// Process
		#region Process "Get file list" operation
		/// <summary>
		/// Processes "Get file list" operation.
		/// </summary>
		/// <param name="packet">Packet data.</param>
		private byte[] ProcessGetFileList(byte[] packet)
		{
			// -1 means no page has been sent yet, so the page to send is always curPackNumber + 1.
			int curPackNumber	= -1;
			int startNum		= -1;
			int countRec		= -1;

			// Any list request outside a running list restarts the listing, including one that
			// arrives during a file transfer.
			if (this.state != State.eSendFileList)
			{
				// First request. Send list of files

				// Init
				InitSettings();
				DirectoryInfo dirInfo = new DirectoryInfo(settDirSync.DirFullPath);
				fileInfoList = dirInfo.GetFiles();
				
				// Pack information
				DataPackParserDirSync.ParseFileListReqPacket(packet, out encoding);
				// The chunk buffer size depends on the client encoding. The buffer is kept unless
				// that size changes, and ProcessGetFile reuses it for file chunks.
				int fieldBinMaxLength = DataPackParserDirSync.GetFieldBinMaxLength(encoding);
				
				// Init common structures
				if (fieldBin == null || fieldBin.MaxLength != fieldBinMaxLength)
					fieldBin = new FieldBin(fieldBinMaxLength);

				maxRecInPack = DataPackParserDirSync.GetMaxRecNumber(fieldPropList, encoding);

				// Ceiling division: 25 files with 10 records per page give (25 + 9) / 10 = 3
				// pages; an empty directory gives 0.
				packAmount   = (fileInfoList.Length + maxRecInPack - 1) / maxRecInPack;
				this.state = State.eSendFileList;
			}
			else
			{
				// Next request. Send next list of files
				curPackNumber = ((Field32)DataCommonPackParser.GetCurNumber(packet)).Value;
				// The client echoes the number of the page it last received. Values below -1, or
				// ones with no following page, are rejected.
				if (curPackNumber < -1 || curPackNumber + 1 >= packAmount)
					throw new BusinessLogicException(CultureStrings.InvalidPacketOperation);
			}

			// Trace with 25 files and 10 per page: an echoed 1 gives startNum 20 and countRec 5.
			// With an empty directory the first request gives countRec 0 and an empty page.
			startNum = (curPackNumber + 1) * maxRecInPack;
			countRec = ((fileInfoList.Length - startNum) > maxRecInPack ?  maxRecInPack : fileInfoList.Length - startNum);

			Field [][] fieldList = new Field[countRec][];
			for (int i = 0; i < fieldList.Length; i++)
			{
				Field [] fieldRec = new Field[fieldPropList.Length];
				FileInfo info = fileInfoList[startNum + i];
				fieldRec[(int)DirSyncFieldsEnum.eFileName] = new FieldString(fileNameMaxLen, info.Name);
				fieldRec[(int)DirSyncFieldsEnum.eFileSize] = new Field64(info.Length);
				fieldList[i] = fieldRec;
			}

			bool isLast = false;
			curPackNumber++;
			// The page just built is now curPackNumber. When it is the final one (page 2 of 3, or
			// page 0 of an empty list), the state returns to eNone and the reply is flagged last.
			if ((curPackNumber + 1) >= packAmount)
			{
				state  = State.eNone;
				isLast = true;
			}

			return DataPackParserDirSync.CreateFileListPacket(operationType, fileList, fieldList, fieldPropList, curPackNumber, isLast, encoding);
		}
		#endregion
		#region Process "Get file" operation
		/// <summary>
		/// Processes "Get file" operation.
		/// </summary>
		/// <param name="packet">Packet data.</param>
		private byte[]  ProcessGetFile(byte[] packet)
		{
			int curPackNumber = -1;

			if (this.state != State.eSendFile)
			{
				// First request. Send file
				this.fileInfo = null;

				// A file can be fetched only after a list request has filled fileInfoList and
				// fieldBin.
				if (fileInfoList == null || fieldBin == null)
					throw new BusinessLogicException(CultureStrings.InvalidState);

				// Pack information
				string fileName = "";
				DataPackParserDirSync.ParseFileReqPacket(packet, out fileName);

				for (int i = 0; i < fileInfoList.Length; i++)
				{
					// Names are compared exactly and case-sensitively against the snapshot, so a
					// file added after the list was taken is not found.
					if (fileInfoList[i].Name.Equals(fileName) == true)
					{
						fileInfo = fileInfoList[i];
						break;
					}
				}

				if (fileInfo == null)
					throw new BusinessLogicException(CultureStrings.FileNotFound);

				// Pack information
				packAmount = (int)((fileInfo.Length + fieldBin.MaxLength - 1) / fieldBin.MaxLength);
				this.state = State.eSendFile;
			}
			else
			{
				// Next request. Send next file
				curPackNumber = ((Field32)DataCommonPackParser.GetCurNumber(packet)).Value;
				if (curPackNumber < -1 || curPackNumber + 1 >= packAmount)
					throw new BusinessLogicException(CultureStrings.InvalidPacketOperation);
			}

			int increase = fieldBin.MaxLength;
			// Only the final chunk is shorter: for chunk 2 of the 2500-byte file, 2500 - 2 * 1000
			// = 500 bytes are read.
			if (fieldBin.MaxLength > (fileInfo.Length - (curPackNumber + 1) * fieldBin.MaxLength))
				increase = (int)fileInfo.Length - (curPackNumber + 1) * fieldBin.MaxLength;
			
			// The file is reopened for each chunk and closed in the finally block, so no handle is
			// held between requests.
			FileStream stream = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
			try
			{
				stream.Seek((curPackNumber + 1) * fieldBin.MaxLength, SeekOrigin.Begin);
				stream.Read(fieldBin.Value, 0, increase);
			}
			finally
			{
				stream.Close();
			}
				
			bool isLast = false;
			curPackNumber++;
			// After the last chunk the state returns to eNone, so the next confirm is rejected
			// until a new request starts a transfer.
			if ((curPackNumber + 1) >= packAmount)
			{
				state = State.eNone;
				isLast = true;
			}

			return DataPackParserDirSync.CreateFilePacket(operationType, file, fieldBin, curPackNumber, isLast, encoding);
		}
		#endregion
		#region Process "Confirm" operation
		/// <summary>
		/// Processes "Confirm" operation.
		/// </summary>
		/// <param name="packet">Packet data.</param>
		private byte[] ProcessConfirm(byte[] packet)
		{
			// A confirm carries no request kind, so the current state decides which transfer
			// continues. The chosen handler then reads the echoed page number from the packet.
			switch(this.state)
			{
				case State.eSendFileList:
					return ProcessGetFileList(packet);

				case State.eSendFile:
					return ProcessGetFile(packet);

				default:
					throw new BusinessLogicException(CultureStrings.InvalidState);
			}
		}
		#endregion
		// Settings
		#region Init service settings
		/// <summary>
		/// Initializes service settings.
		/// </summary>
		private void InitSettings()
		{
			lock (settSyncObj)
			{
				// The check and the load both happen inside the lock, so concurrent first requests
				// call GetSettDirSync only once.
				if (settDirSync == null)
				{
					if (Settings == null)
						throw new BusinessLogicException(CultureStrings.SettingsNotDefined);

					settDirSync = GetSettDirSync();

					if (settDirSync == null)
						throw new BusinessLogicException(CultureStrings.SettingsNotDefined);
				}
			}
		}
		#endregion
		#region Get server dir synchronization settings
		/// <summary>
		/// Gets server settings
		/// </summary>
		/// <returns>Represent server settings</returns>
		protected abstract Settings GetSettDirSync();
		#endregion
	}
}
