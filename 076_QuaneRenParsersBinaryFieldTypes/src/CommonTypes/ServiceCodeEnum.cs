namespace QuaneRen.Parsers.Binary.FieldTypes.CommonTypes
{
	/// <summary>
	/// Code of a service packet (one byte). The numbers are this protocol's own.
	/// </summary>
	public enum ServiceCodeEnum
	{
		/// <summary>Send the last answer again (the packet came with a bad CRC).</summary>
		REPSNSE_REQ = 1,
		/// <summary>The terminal ends its session.</summary>
		END_OF_SESSION = 2,
		/// <summary>The server approves the end of the session.</summary>
		END_OF_SESSION_APPROVED = 3
	}
}
