using System;
using System.Runtime.Serialization;

namespace QuaneRen.MP2003.ProcessingCenter
{
	/// <summary>
	/// Ошибка работы с базой данных сервера, передаваемая удаленному клиенту.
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
