namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица TSDEVICEPARAM: имя таблицы и имена её полей.
		/// </summary>
		public static class TSDeviceParam
		{
			public const string TableName = "TSDEVICEPARAM";
			public const string DeviceID = "DEVICEID";
			public const string DeviceParamKey = "DEVICEPARAMKEY";
			public const string DeviceParamValue = "DEVICEPARAMVALUE";
		}
	}
}
