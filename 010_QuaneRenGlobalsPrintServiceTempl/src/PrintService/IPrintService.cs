namespace QuaneRen.Globals.PrintService
{
	/// <summary>
	/// The print service as its clients call it (over .NET Remoting): a job is queued for the
	/// printer it names and printed by that printer's worker.
	/// </summary>
	public interface IPrintService
	{
		void Print(PrintServiceTemplate template);
	}
}
