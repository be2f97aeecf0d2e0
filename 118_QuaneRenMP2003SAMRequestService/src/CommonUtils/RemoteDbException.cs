using System;
using System.Runtime.Serialization;

namespace QuaneRen.MP2003.CommonUnits.CommonUtils
{
	/// <summary>
	/// Ошибка базы данных при удаленном вызове службы.
	/// </summary>
	[Serializable]
	public class RemoteDbException : Exception
	{
		public RemoteDbException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected RemoteDbException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
