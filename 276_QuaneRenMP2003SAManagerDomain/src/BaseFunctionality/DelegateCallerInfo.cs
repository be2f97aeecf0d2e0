using System.Diagnostics;

namespace QuaneRen.MP2003.SAManager.Domain.BaseFunctionality
{
	/// <summary>
	/// Где была начата операция, выполняемая в другом потоке: стек вызова для журнала.
	/// </summary>
	public class DelegateCallerInfo
	{
		private readonly string stackTrace;

		public DelegateCallerInfo()
		{
			stackTrace = new StackTrace(1, false).ToString();
		}

		public string StackTrace
		{
			get { return stackTrace; }
		}
	}
}
