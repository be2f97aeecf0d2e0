/*
 * Holds the table name TSDEVICE and its column names as string constants. The port column names
 * are the same strings as in SCALE.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица TSDEVICE: имя таблицы и имена её полей.
		/// </summary>
		public static class TSDevice
		{
			public const string TableName = "TSDEVICE";
			public const string Description = "DESCRIPTION";
			public const string DeviceID = "DEVICEID";
			public const string DeviceName = "DEVICENAME";
			public const string DeviceType = "DEVICETYPE";
			public const string GroupMask = "GROUPMASK";
			public const string PortAddress = "PORTADDRESS";
			public const string PortNumber = "PORTNUMBER";
			public const string PortType = "PORTTYPE";
		}
	}
}
