using System;
using System.Runtime.Serialization;

namespace QuaneRen.PrintService.Globals
{
	/// <summary>
	/// Raised by SettingsManager when the settings file holds a value it cannot use.
	/// </summary>
	[Serializable]
	public class SettingsManagerException : ApplicationException
	{
		public SettingsManagerException() {}

		public SettingsManagerException(string message) : base(message) {}

		public SettingsManagerException(string message, Exception innerException) : base(message, innerException) {}

		protected SettingsManagerException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
