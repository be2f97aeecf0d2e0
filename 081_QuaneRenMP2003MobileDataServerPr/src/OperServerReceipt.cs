/*
 * Drives a kiosk receipt for one client session. A "new" request creates and opens a KioskReceipt,
 * and "add item" and "cancel item" requests change it by bar code. After each change the whole
 * item list is sent back in pages, and the client pulls the remaining pages with "confirm"
 * requests. Confirms are accepted only while the operation field still marks an add or cancel
 * whose last page has not been sent. The receipt, its item snapshot, page size and last sent page
 * number live on the instance between requests; disposal cancels any receipt that was created, and
 * common service settings are loaded once and shared statically.
 */
using System;
using QuaneRen.Globals;
using QuaneRen.Parsers.Binary;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;
using QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes;
using QuaneRen.Parsers.Binary.PacketBuilder.CommonDataPacket;
using QuaneRen.Parsers.Binary.PacketBuilder.DataPacket;
using QuaneRen.MP2003.MobileDataServer.Service.Common;
using QuaneRen.MP2003.MobileDataServer.Service.Receipt;

namespace QuaneRen.MP2003.MobileDataServer.Proxy.ReceiptServiceProxy
{
	/// <summary>
	/// Provides logic operation for working with receipt.
	/// </summary>
	[ServerOperationAttribute(PacketOperEnum.eReceipt)]
	public sealed class OperServerReceipt : BusinessLogicServerOperation
	{
		#region Class Inner Types
		/// <summary>
		/// Remembers the request whose reply is still being paged. Only eAdd and eCancel let a
		/// confirm through; any other value makes ProcessConfirm throw.
		/// </summary>
		private enum OperationEnum
		{
			eNone,
			eNew,
			eAdd,
			eCancel
		};
		#endregion

		#region Class Static Fields

		/// <summary>
		/// InfinityLifeTime from the base class, returned by LifeTime.
		/// </summary>
		private static readonly int lifeTime					= InfinityLifeTime;
		private static object		settSyncObj					= new object();
		/// <summary>
		/// Loaded lazily by InitSettings under settSyncObj and shared by all instances.
		/// </summary>
		private static ServiceSettingsCommon settComm			= null;
		/// <summary>
		/// Record layout for item pages, indexed by ReceiptFieldsEnum. Every value, numbers
		/// included, travels as a string of bounded length, and FillField reads these lengths.
		/// </summary>
		private static readonly PacketFieldProp[] fieldPropList	= null;
		private static readonly DataPackParserReceipt packParser = null;

		#endregion

		/// <summary>
		/// Initializes <see cref="OperServerReceipt"/> fields
		/// </summary>
		static OperServerReceipt()
		{
			fieldPropList = new PacketFieldProp [ Enum.GetValues( typeof(ReceiptFieldsEnum) ).Length ];
			fieldPropList[(int)ReceiptFieldsEnum.eBarCode]				= new PacketFieldProp(ReceiptFieldsEnum.eBarCode.ToString(),			FieldTypeEnum.eString, textMaxLen);
			fieldPropList[(int)ReceiptFieldsEnum.eArticleCode]			= new PacketFieldProp(ReceiptFieldsEnum.eArticleCode.ToString(),		FieldTypeEnum.eString, textMaxLen);
			fieldPropList[(int)ReceiptFieldsEnum.eArticleName]			= new PacketFieldProp(ReceiptFieldsEnum.eArticleName.ToString(),		FieldTypeEnum.eString, wideTextMaxLen);
			fieldPropList[(int)ReceiptFieldsEnum.ePrice]				= new PacketFieldProp(ReceiptFieldsEnum.ePrice.ToString(),				FieldTypeEnum.eString, numMaxLen);
			fieldPropList[(int)ReceiptFieldsEnum.eUnitName]				= new PacketFieldProp(ReceiptFieldsEnum.eUnitName.ToString(),			FieldTypeEnum.eString, smallTextMaxLen);
			fieldPropList[(int)ReceiptFieldsEnum.eTotalDiscountSum]		= new PacketFieldProp(ReceiptFieldsEnum.eTotalDiscountSum.ToString(),	FieldTypeEnum.eString, numMaxLen);
			fieldPropList[(int)ReceiptFieldsEnum.eTotalCost]			= new PacketFieldProp(ReceiptFieldsEnum.eTotalCost.ToString(),			FieldTypeEnum.eString, numMaxLen);
			fieldPropList[(int)ReceiptFieldsEnum.eCount]				= new PacketFieldProp(ReceiptFieldsEnum.eCount.ToString(),				FieldTypeEnum.eString, numMaxLen);
			fieldPropList[(int)ReceiptFieldsEnum.eReceiptSum]			= new PacketFieldProp(ReceiptFieldsEnum.eReceiptSum.ToString(),			FieldTypeEnum.eString, numMaxLen);

			packParser = DataPackParserReceipt.GetUniqueInstance();
		}

		#region Class Private Used Fields

		private OperationEnum operation											= OperationEnum.eNone;
		private KioskReceipt receipt											= null;
		/// <summary>
		/// Snapshot of the receipt items taken after the latest add or cancel. Confirm requests
		/// page through this snapshot, not the live receipt.
		/// </summary>
		private KioskReceiptItem[] receiptItems									= null;
		private int packRecAmount;
		/// <summary>
		/// Number of the page sent last, or -1 before the first page of a reply.
		/// </summary>
		private int curPackNumber												= -1;

		private const int smallTextMaxLen			= 10;
		private const int textMaxLen				= 50;
		private const int wideTextMaxLen			= 100;
		private const int numMaxLen					= 15;

		#endregion
		#region Init service settings
		/// <summary>
		/// Initializes service settings.
		/// </summary>
		private void InitSettings()
		{
			lock (settSyncObj)
			{
				if (settComm == null)
				{
					// If Settings is null or holds no common settings, SettingsNotDefined is
					// thrown and settComm stays null, so a later request tries the load again.
					if (Settings == null)
						throw new BusinessLogicException(CultureStrings.SettingsNotDefined);

					// The common settings are looked up by the full type name of
					// ServiceSettingsCommon.
					string guidSettCommon = typeof(ServiceSettingsCommon).ToString();
					settComm = (ServiceSettingsCommon)Settings[guidSettCommon];

					if (settComm == null)
						throw new BusinessLogicException(CultureStrings.SettingsNotDefined);
				}
			}
		}
		#endregion

		/// <summary>
		/// Creates a new instance of the <see cref="OperServerReceipt"/>
		/// </summary>
		public OperServerReceipt() : base() {}

		#region BaseOperation overridden
		/// <summary>
		/// Processes byte packet.
		/// </summary>
		/// <param name="packet">Packet data.</param>
		/// <returns>Processed packet data.</returns>
		public override byte[] Process(byte[] packet)
		{
			lock (Guard)
			{
				// Dispatches on the packet's data type code. Add and cancel share one handler,
				// which reads the code from the packet again to tell them apart.
				switch((ReceiptDataTypeEnum)((Field32)DataCommonPackParser.GetDataType(packet)).Value)
				{
					case ReceiptDataTypeEnum.eReceiptAddItem:
					case ReceiptDataTypeEnum.eReceiptCancelItem:
						return ProcessReceiptAddCancelItem(packet);

					case ReceiptDataTypeEnum.eReceiptNew:
						return ProcessReceiptNew(packet);

					case ReceiptDataTypeEnum.eConfirm:
						return ProcessConfirm(packet);

					default:
						throw new BusinessLogicException(CultureStrings.InvalidPacketOperation);
				}
			}
		}
		/// <summary>
		/// Defines operation's lifetime.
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
		/// Disposes the operation.
		/// </summary>
		public override void Dispose()
		{
			lock (Guard)
			{
				if (IsDisposed)
					return;

				EndOperation();

				base.Dispose();
			}
		}
		#endregion
		#region BusinessLogicOperation overridden
		/// <summary>
		/// Ends receipt operation.
		/// </summary>
		protected override void EndOperation()
		{
			// Cancels any receipt created by this instance. Failures are logged and swallowed, so
			// Dispose still reaches base.Dispose.
			if (receipt != null)
			{
				// Cancel receipt
				try
				{
					receipt.CancelReceipt();
				}
				catch (Exception e)
				{
					Log.Write(e, this);
				}
			}
		}
		#endregion

		// Process
		#region Process "add/cancel item" operation
		/// <summary>
		/// Processes "add/cancel item" operation.
		/// </summary>
		/// <param name="packet">Packet data.</param>
		private byte[] ProcessReceiptAddCancelItem(byte[] packet)
		{
			// Also reached through ProcessConfirm; in that case the command is eConfirm and only
			// paging happens.
			ReceiptDataTypeEnum command = (ReceiptDataTypeEnum)((Field32)DataCommonPackParser.GetDataType(packet)).Value;
			int encoding = packParser.GetEncoding(packet);

			// The client echoes the last page it received. The item snapshot and page size from
			// the preceding add or cancel are reused.
			if (command == ReceiptDataTypeEnum.eConfirm)
			{
				// Transaction confirmation
				curPackNumber = ((Field32)DataCommonPackParser.GetCurNumber(packet)).Value;
			}
			else
			{
				// The first add or cancel creates and opens the receipt on demand. If opening
				// fails, an error reply is returned and operation is reset.
				if (receipt == null)
				{
					// Create receipt
					CreateReceipt();

					// Open receipt
					if (receipt.Open() == false)
						return ProcessError(receipt);
				}

				// Process current packet
				String barCode = packParser.GetCode(packet);

				switch (command)
				{
					// Records the command so that later confirms are accepted; a failed call
					// resets it to eNone through ProcessError.
					case ReceiptDataTypeEnum.eReceiptAddItem:
						operation = OperationEnum.eAdd;
						if (receipt.AddReceiptItem(barCode) == false)
							return ProcessError(receipt);
						break;

					case ReceiptDataTypeEnum.eReceiptCancelItem:
						operation = OperationEnum.eCancel;
						if (receipt.CancelReceiptItem(barCode) == false)
							return ProcessError(receipt);
						break;
				}

				// Refreshes the snapshot and page size and restarts paging at -1, so a change
				// discards any unfinished paging of an earlier reply.
				receiptItems = receipt.GetReceiptItems();
				packRecAmount = packParser.GetMaxRecNumber(fieldPropList, encoding);
				curPackNumber = -1;
			}

			// Ceiling division: 7 items with 3 records per page give (7 + 2) / 3 = 3 pages.
			int totalPackNumber = (receiptItems.Length + packRecAmount - 1) / packRecAmount;
			// Rejects an echoed page number below -1 or one with no following page. With 3 pages,
			// echoes of -1, 0 and 1 are valid.
			if (command == ReceiptDataTypeEnum.eConfirm && (curPackNumber < -1 || curPackNumber + 1 >= totalPackNumber))
				throw new BusinessLogicException(CultureStrings.InvalidPacketOperation);

			// If the page about to be sent is the last, operation is cleared so that no further
			// confirm is accepted; for example, echo 1 with 3 pages gives 1 + 2 == 3.
			if ((curPackNumber + 2) == totalPackNumber)
				operation = OperationEnum.eNone;

			// Next pack
			return FillPacket(curPackNumber + 1, totalPackNumber, packRecAmount, receiptItems, receipt, encoding);
		}
		#endregion
		#region Process "new" operation
		/// <summary>
		/// Processes "new" operation.
		/// </summary>
		/// <param name="packet">Packet data.</param>
		private byte[] ProcessReceiptNew(byte[] packet)
		{
			// An existing receipt is reused and opened again. A successful open leaves operation
			// at eNone, so a confirm after "new" is rejected.
			operation = OperationEnum.eNew;

			if (receipt == null)
			{
				// Create receipt
				CreateReceipt();
			}

			// Open receipt
			if (receipt.Open() == false)
				return ProcessError(receipt);

			// Create new
			operation = OperationEnum.eNone;
			// The reply carries no item data, only the receipt operation code and fixed numbers.
			return NoDataPackParser.CreatePacket(PacketOperEnum.eReceipt, 1, 1, true);
		}
		#endregion
		#region Process "confirm" operation
		/// <summary>
		/// Processes "confirm" operation.
		/// </summary>
		/// <param name="packet">Packet data.</param>
		private byte[] ProcessConfirm(byte[] packet)
		{
			// Only an add or cancel with pages left can continue. After its last page, or after an
			// error, operation is eNone and this throws.
			switch (operation)
			{
				case OperationEnum.eAdd:
				case OperationEnum.eCancel:
					return ProcessReceiptAddCancelItem(packet);

				default:
					throw new BusinessLogicException(CultureStrings.InvalidPacketOperation);
			}
		}
		#endregion

		// Utilities
		#region Process error utility function
		/// <summary>
		/// Processes error utility function.
		/// </summary>
		/// <param name="rcpt">Processing receipt.</param>
		/// <returns>Processed error packet.</returns>
		private byte[] ProcessError(KioskReceipt rcpt)
		{
			// Set state
			operation = OperationEnum.eNone;

			// Send error to client
			return MessageDataPackParser.CreatePacket(rcpt.LastMessage, 0, 0,
				1200);
		}
		#endregion
		#region Fill packet utility function
		/// <summary>
		/// Fills packet.
		/// </summary>
		/// <param name="curPackNumber">Current number of packet.</param>
		/// <param name="totalPackNumber">Total number of packet.</param>
		/// <param name="packRecAmount">Amount of records in packet.</param>
		/// <param name="receiptItems">Items to packet.</param>
		/// <param name="receipt">Receiipt to packet.</param>
		/// <param name="encoding">Packet encoding.</param>
		private byte[] FillPacket(int curPackNumber, int totalPackNumber, int packRecAmount, KioskReceiptItem[] receiptItems, KioskReceipt receipt, int encoding)
		{
			// These parameters shadow the fields of the same names, so trimming packRecAmount for
			// the final page changes only the local copy. Trace: page 2 of 7 items at 3 per page
			// starts at 6 and holds 7 - 6 = 1 record.
			int startNum = packRecAmount * curPackNumber;
			if ((receiptItems.Length - startNum) < packRecAmount)
				packRecAmount = receiptItems.Length - startNum;

			// Create packet
			Field[][] fieldList = new Field[packRecAmount][];
			for (int count = 0; count < packRecAmount; count++)
			{
				// Indexes 0 to 8 are the record slots and also select the length limit from
				// fieldPropList, so each must equal the ReceiptFieldsEnum position of the value
				// written there. The receipt total is repeated in every record.
				KioskReceiptItem rcptItem = receiptItems[startNum + count];
				Field [] rec = new Field[fieldPropList.Length];
				FillField(rec, 0, rcptItem.BarCode);
				FillField(rec, 1, rcptItem.ArticleCode.ToString());
				FillField(rec, 2, rcptItem.ArticleName);
				FillField(rec, 3, rcptItem.Price.ToString());
				FillField(rec, 4, rcptItem.UnitName);
				FillField(rec, 5, rcptItem.TotalDiscountSum.ToString());
				FillField(rec, 6, rcptItem.TotalCost.ToString());
				FillField(rec, 7, rcptItem.Quantity.ToString());
				FillField(rec, 8, receipt.ReceiptSum.ToString());
				fieldList[count] = rec;
			}

			// Finishing
			bool isLast = false;
			// Flags the reply as last when curPackNumber is the final page. For an empty item list
			// totalPackNumber is 0, and the single empty page 0 is flagged last.
			if ((curPackNumber + 1) >= totalPackNumber)
			{
				isLast = true;
			}

			// Create packet
			return packParser.CreateItemsListPacket(fieldList, fieldPropList, curPackNumber, isLast, encoding);
		}

		private void FillField(Field[] rec, int index, string val)
		{
			// The length limit is read from the FieldSize of the matching property, cast to
			// Field32.
			rec[index] = new FieldString(((Field32)fieldPropList[index].FieldSize).Value, val);
		}
		#endregion

		#region Create new receipt
		/// <summary>
		/// Creates instance of the kiosk receipt.
		/// </summary>
		private void CreateReceipt()
		{
			// Init service settings
			InitSettings();
			// Binds the receipt to the client's SAreaID from the session and to the SystemID from
			// the common settings.
			receipt = new KioskReceipt(base.ClientInfo.SAreaID, settComm.SystemID);
		}
		#endregion
	}
}
