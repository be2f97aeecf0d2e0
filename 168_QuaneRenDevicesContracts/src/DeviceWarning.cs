using System;
using System.Runtime.Serialization;

namespace QuaneRen.Devices
{
	/// <summary>
	/// Предупреждение устройства: операция выполнена или может быть продолжена, но пользователя
	/// нужно известить.
	/// </summary>
	[Serializable]
	public class DeviceWarning : DeviceException
	{
		public DeviceWarning() : base() {}
		public DeviceWarning(string message) : base(message) {}
		public DeviceWarning(string message, Exception innerException) : base(message, innerException) {}
		protected DeviceWarning(SerializationInfo si, StreamingContext ctx) : base(si, ctx) {}
	}
}
