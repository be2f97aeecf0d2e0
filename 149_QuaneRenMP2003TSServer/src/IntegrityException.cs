using System;
using System.Runtime.Serialization;

namespace QuaneRen.MP2003.TSServer.Globals
{
	/// <summary>
	/// Нарушение целостности данных TS-сервера (хранилище устройств не инициализировано,
	/// устройство или виртуальное устройство не найдено). Передается через remoting.
	/// </summary>
	[Serializable]
	public class IntegrityException : Exception
	{
		public IntegrityException(string message)
			: base(message)
		{
		}

		protected IntegrityException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
