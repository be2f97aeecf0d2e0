using System.Diagnostics;

namespace QuaneRen.MP2003.SAManager.Domain.BaseFunctionality
{
	/// <summary>
	/// Где была начата операция, выполняемая в другом потоке: стек вызова для журнала.
	/// </summary>
	public class DelegateCallerInfo
	{
		private readonly StackTrace stackTrace;

		public DelegateCallerInfo()
		{
			stackTrace = new StackTrace(1, false);
		}

		public StackTrace StackTrace
		{
			get { return stackTrace; }
		}
	}
}
