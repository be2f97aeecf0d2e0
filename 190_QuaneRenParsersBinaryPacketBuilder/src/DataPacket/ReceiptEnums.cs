namespace QuaneRen.Parsers.Binary.PacketBuilder.DataPacket
{
	/// <summary>
	/// Data types of the kiosk receipt operation (PacketOperEnum.eReceipt).
	/// </summary>
	public enum ReceiptDataTypeEnum
	{
		/// <summary>Next packet of the answer, please: its number is the last packet received.</summary>
		eConfirm = 1,
		/// <summary>Open a new receipt.</summary>
		eReceiptNew = 2,
		/// <summary>Add the item of a code (the data: the code).</summary>
		eReceiptAddItem = 3,
		/// <summary>Cancel the item of a code (the data: the code).</summary>
		eReceiptCancelItem = 4,
		/// <summary>Answer: the items of the receipt (a record set of ReceiptFieldsEnum).</summary>
		eReceiptItems = 50
	}

	/// <summary>
	/// Fields of an item of the receipt, in their order in the record.
	/// </summary>
	public enum ReceiptFieldsEnum
	{
		eBarCode,
		eArticleCode,
		eArticleName,
		ePrice,
		eUnitName,
		eTotalDiscountSum,
		eTotalCost,
		eCount,
		eReceiptSum
	}

	/// <summary>
	/// Data types of the kiosk screen saver operation (PacketOperEnum.eReceiptScrSaver).
	/// </summary>
	public enum RcptScrSvrDataTypeEnum
	{
		/// <summary>Next packet of the answer, please.</summary>
		eConfirm = 1,
		/// <summary>The screen saver's times.</summary>
		eGetTime = 2,
		/// <summary>The list of the screen saver's files.</summary>
		eGetFileList = 3,
		/// <summary>A file (the data: its name).</summary>
		eGetFile = 4,
		/// <summary>Answer: the times.</summary>
		eTime = 50,
		/// <summary>Answer: files (a record set of DirSyncFieldsEnum).</summary>
		eFileList = 51,
		/// <summary>Answer: a part of a file.</summary>
		eFile = 52
	}

	/// <summary>
	/// Fields of a file of a file list, in their order in the record.
	/// </summary>
	public enum DirSyncFieldsEnum
	{
		eFileName,
		eFileSize
	}
}
