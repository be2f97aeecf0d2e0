namespace QuaneRen.MP2003.DocManager.Reports
{
	/// <summary>
	/// Implements delegate for Next Report Event
	/// </summary>
	public delegate void FrxOnNext();

	/// <summary>
	/// Implements delegate for Prior Report Event
	/// </summary>
	public delegate void FrxOnPrior();

	/// <summary>
	/// Implements delegate for First Report Event
	/// </summary>
	public delegate void FrxOnFirst();
}
