using System;
using System.Runtime.Serialization;

namespace QuaneRen.Globals.License
{
	/// <summary>
	/// Отказ по лицензии (нет лицензии, превышено число подключений и т.п.).
	/// Сериализуемо: сервер синхронизации передает его клиенту через remoting.
	/// </summary>
	[Serializable]
	public class MPLicenseException : Exception
	{
		public MPLicenseException(string message)
			: base(message)
		{
		}

		protected MPLicenseException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
