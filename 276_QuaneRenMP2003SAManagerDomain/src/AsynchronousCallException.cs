using System;
using System.Diagnostics;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>
	/// Ошибка операции, выполненной в другом потоке: в журнал попадает и стек того места, где
	/// операция была начата.
	/// </summary>
	[Serializable]
	public class AsynchronousCallException : Exception
	{
		private readonly string callerStackTrace;

		public AsynchronousCallException(StackTrace callerStackTrace, string message, Exception innerException)
			: base(message, innerException)
		{
			this.callerStackTrace = callerStackTrace == null ? "" : callerStackTrace.ToString();
		}

		public string CallerStackTrace
		{
			get { return callerStackTrace; }
		}

		public override string ToString()
		{
			return base.ToString() + Environment.NewLine + "Операция начата:" + Environment.NewLine + callerStackTrace;
		}
	}
}
