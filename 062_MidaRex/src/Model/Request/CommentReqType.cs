namespace MidaRex.Model.Request
{
	/// <summary>
	/// Kind of receipt comment line a request carries: plain text or a barcode.
	/// </summary>
	public enum CommentReqType
	{
		Text,
		Barcode,
		// The driver's (064) name for a text comment
		Useful = Text
	}
}
