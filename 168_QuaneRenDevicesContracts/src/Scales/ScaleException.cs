using System;
using System.Runtime.Serialization;

namespace QuaneRen.Devices.Scales
{
	/// <summary>
	/// Ошибка весов: неверный порт, справочник, отказ весов принять данные.
	/// </summary>
	[Serializable]
	public class ScaleException : DeviceException
	{
		public ScaleException() : base() {}
		public ScaleException(string message) : base(message) {}
		public ScaleException(string message, Exception innerException) : base(message, innerException) {}
		protected ScaleException(SerializationInfo si, StreamingContext ctx) : base(si, ctx) {}
	}
}
