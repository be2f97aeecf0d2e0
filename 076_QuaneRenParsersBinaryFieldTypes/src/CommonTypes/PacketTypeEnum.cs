namespace QuaneRen.Parsers.Binary.FieldTypes.CommonTypes
{
	/// <summary>
	/// Kind of a packet (one byte in the common header). The numbers are this protocol's own.
	/// </summary>
	public enum PacketTypeEnum
	{
		/// <summary>Service packet: its body is a ServiceCode.</summary>
		SERVICE = 1,
		/// <summary>Error packet: its body is an ErrMessage; the session ends.</summary>
		ERROR = 2,
		/// <summary>Request of the terminal to the business logic: a data packet.</summary>
		BUSNESS_LOGIC_REQ = 3,
		/// <summary>Answer of the business logic: a data packet.</summary>
		BUSNESS_LOGIC_RSP = 4
	}
}
