/*
 * Holds the table name TSVIRTUALDEVICE and its column names as string constants. Each *DeviceID
 * column name pairs with DeviceID in TSDEVICE by name only. This class enforces no link between
 * the two tables.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица TSVIRTUALDEVICE: имя таблицы и имена её полей.
		/// </summary>
		public static class TSVirtualDevice
		{
			public const string TableName = "TSVIRTUALDEVICE";
			/// <summary>
			/// ActionDeviceID and the other *DeviceID names are separate columns, one for each
			/// device role.
			/// </summary>
			public const string ActionDeviceID = "ACTIONDEVICEID";
			public const string DeviceID = "DEVICEID";
			public const string DeviceName = "DEVICENAME";
			public const string DisplayDeviceID = "DISPLAYDEVICEID";
			public const string EventBlockTime = "EVENTBLOCKTIME";
			public const string IsActive = "ISACTIVE";
			public const string MessageDeviceID = "MESSAGEDEVICEID";
			public const string PackID = "PACKID";
			public const string PaymentDeviceID = "PAYMENTDEVICEID";
			public const string PaymentType = "PAYMENTTYPE";
			public const string ReceiptDeviceID = "RECEIPTDEVICEID";
			public const string TicketDeviceID = "TICKETDEVICEID";
		}
	}
}
