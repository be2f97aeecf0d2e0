using System;
using System.Runtime.Serialization;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Операция прервана (пользователем или остановкой службы). Не является ошибкой.
	/// </summary>
	[Serializable]
	public class AbortException : Exception
	{
		public AbortException()
		{
		}

		public AbortException(string message) : base(message)
		{
		}

		public AbortException(string message, Exception innerException) : base(message, innerException)
		{
		}

		protected AbortException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
