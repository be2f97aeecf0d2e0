/*
 * Table and column names for the cash desk's local database tables that hold profiles, one static
 * class per table, so SQL and DataRow access use constants instead of literals. The local profile
 * tables are linked by PROFILEID: LOCALDEVICE, LOCALDEVICEPARAM and LOCALSUBSYSTEM rows carry the
 * PROFILEID of their LOCALPROFILE row, and parameters and subsystems also point at a device
 * through DEVICEID. The online profile tables are linked by CASHPROFILEID, and each parameter
 * table holds one key/value pair per row with a DELFLAG column.
 */
namespace QuaneRen.MP2003.CashDesk.Globals
{
	/// <summary>
	/// Таблицы локальной БД кассы, в которых хранится профиль: локальные профили (их устройства
	/// и подсистемы) и онлайн-профили, приходящие с сервера (CASHPROFILE, CASHPROFILEPVG, CASHPROFILESPVG).
	/// </summary>
	public static class LocalDbConst
	{
		/// <summary>Локальные профили кассы; текущий - ISCURRENT = 1.</summary>
		public static class LocalProfile
		{
			/// <summary>
			/// The strings are the real table and column names used in SQL. Changing a value must
			/// follow the database schema, while renaming a constant only affects code.
			/// </summary>
			public const string TableName = "LOCALPROFILE";
			public const string ProfileId = "PROFILEID";
			public const string ProfileName = "PROFILENAME";
			public const string IsCurrent = "ISCURRENT";
			public const string SareaId = "SAREAID";
			public const string CashDeskId = "CASHDESKID";
			public const string CashDeskExtId = "CASHDESKEXTID";
			public const string CashDeskName = "CASHDESKNAME";
			public const string DataServerPath = "DATASERVERPATH";
			/// <summary>
			/// Has the same column name as CASHPROFILE.CASHPROFILEID, the key of the online profile
			/// tables below.
			/// </summary>
			public const string CashProfileId = "CASHPROFILEID";
			public const string GUIName = "GUINAME";
			public const string SelfServiceHallId = "SELFSERVICEHALLID";
			public const string SelfServicePlaceId = "SELFSERVICEPLACEID";
			public const string TrainingMode = "TRAININGMODE";
			public const string ShutDownComp = "SHUTDOWNCOMP";
		}

		/// <summary>Устройства локального профиля.</summary>
		public static class LocalDevice
		{
			public const string TableName = "LOCALDEVICE";
			public const string ProfileId = "PROFILEID";
			public const string DeviceId = "DEVICEID";
			public const string DeviceType = "DEVICETYPE";
			public const string DeviceName = "DEVICENAME";
			public const string PortType = "PORTTYPE";
			public const string PortNumber = "PORTNUMBER";
			public const string PortAddress = "PORTADDRESS";
		}

		/// <summary>Параметры устройств локального профиля (значение - Parameter.ToString()).</summary>
		public static class LocalDeviceParam
		{
			public const string TableName = "LOCALDEVICEPARAM";
			public const string ProfileId = "PROFILEID";
			/// <summary>
			/// Together with PROFILEID, this names the LOCALDEVICE row the parameter belongs to.
			/// </summary>
			public const string DeviceId = "DEVICEID";
			public const string ParamKey = "PARAMKEY";
			public const string ParamValue = "PARAMVALUE";
		}

		/// <summary>Устройства подсистем локального профиля (SUBSYSTEM - Const.Subsystems).</summary>
		public static class LocalSubsystem
		{
			public const string TableName = "LOCALSUBSYSTEM";
			public const string ProfileId = "PROFILEID";
			public const string Subsystem = "SUBSYSTEM";
			/// <summary>
			/// The device assigned to the subsystem, matched to LOCALDEVICE within the same
			/// PROFILEID.
			/// </summary>
			public const string DeviceId = "DEVICEID";
		}

		/// <summary>Онлайн-профиль кассы.</summary>
		public static class CashProfile
		{
			public const string TableName = "CASHPROFILE";
			public const string CashProfileId = "CASHPROFILEID";
			public const string CashProfileName = "CASHPROFILENAME";
			public const string DelFlag = "DELFLAG";
		}

		/// <summary>Числовые и логические параметры онлайн-профиля (ключ - CashPvg).</summary>
		public static class CashProfilePvg
		{
			public const string TableName = "CASHPROFILEPVG";
			public const string CashProfileId = "CASHPROFILEID";
			public const string CashProfilePvgKey = "CASHPROFILEPVGKEY";
			public const string CashProfilePvgValue = "CASHPROFILEPVGVALUE";
			public const string DelFlag = "DELFLAG";
		}

		/// <summary>Строковые параметры онлайн-профиля (ключ - CashSPvg).</summary>
		public static class CashProfileSPvg
		{
			public const string TableName = "CASHPROFILESPVG";
			public const string CashProfileId = "CASHPROFILEID";
			public const string CashProfileSPvgKey = "CASHPROFILESPVGKEY";
			public const string CashProfileSPvgValue = "CASHPROFILESPVGVALUE";
			public const string DelFlag = "DELFLAG";
		}

		/// <summary>
		/// Another online profile parameter table with the same layout as CASHPROFILEPVG and
		/// CASHPROFILESPVG: one key/value pair per row for a CASHPROFILEID, with a DELFLAG column.
		/// </summary>
		public static class CashProfileBPvg
		{
			public const string TableName = "CASHPROFILEBPVG";
			public const string CashProfileId = "CASHPROFILEID";
			public const string CashProfileBPvgKey = "CASHPROFILEBPVGKEY";
			public const string CashProfileBPvgValue = "CASHPROFILEBPVGVALUE";
			public const string DelFlag = "DELFLAG";
		}
	}
}
