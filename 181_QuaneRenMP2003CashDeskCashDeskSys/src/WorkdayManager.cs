namespace QuaneRen.MP2003.ProcessingCashDesk.Service
{
	/// <summary>
	/// The work days and sessions of the tills a server keeps for its plug-ins (082 registers one in
	/// its service container). Only what its built callers use.
	/// </summary>
	public interface IWorkdayManager
	{
	}

	public class WorkdayManager : IWorkdayManager
	{
	}
}
