namespace QuaneRen.Parsers.Binary.PacketBuilder.CommonDataPacket
{
	/// <summary>
	/// Operation a data packet asks for; the server finds the operation class by it (its
	/// ServerOperation attribute). The numbers are this protocol's own.
	/// </summary>
	public enum PacketOperEnum
	{
		/// <summary>Document service: queries read as tables.</summary>
		DocumentsRead = 2,
		/// <summary>Document service: task data written into documents.</summary>
		ServerTaskWriter = 3,
		/// <summary>Kiosk receipt.</summary>
		eReceipt = 4,
		/// <summary>Kiosk screen saver files.</summary>
		eReceiptScrSaver = 5
	}
}
