namespace QuaneRen.Globals.PrintService.Templates.Cheque
{
	/// <summary>
	/// Part of a cheque template a band stands for.
	/// </summary>
	internal enum ChequePart
	{
		BodyHeader,
		Body,
		BodyFooter,
		CommonPropertyBand,
		CompositeBand
	}
}
