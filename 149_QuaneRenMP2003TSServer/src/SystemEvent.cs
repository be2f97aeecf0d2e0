using System;

namespace QuaneRen.MP2003.TSServer
{
	/// <summary>
	/// The system event type.
	/// </summary>
	public enum SystemEventType
	{
		/// <summary>
		/// Message.
		/// </summary>
		Message,

		/// <summary>
		/// Warning.
		/// </summary>
		Warning,

		/// <summary>
		/// Error.
		/// </summary>
		Error,

		/// <summary>
		/// Message, by the name the console (152) uses.
		/// </summary>
		Info = Message,

		/// <summary>
		/// Client event (codes 700-899, journal 150000-152000), as 151's EventMapper names the origin.
		/// </summary>
		Client = 3,

		/// <summary>
		/// Server event (codes 1100-1299, journal 154001-155999).
		/// </summary>
		Server = 4,

		/// <summary>
		/// Common event (codes 900-1099, journal 152001-154000).
		/// </summary>
		Common = 5,
	}

	/// <summary>
	/// Represents the system event object.
	/// </summary>
	[Serializable]
	public class SystemEvent
	{
		/// <summary>
		/// Creates the system event object.
		/// </summary>
		/// <param name="systemId"> The terminal server identification. </param>
		/// <param name="seq"> The system event sequence number. </param>
		/// <param name="areaId"> The terminal server segment. </param>
		/// <param name="eventTime"> The time of an event occuring. </param>
		/// <param name="eventCode"> The event identification code. </param>
		/// <param name="data"> The additional information about event. </param>
		/// <param name="type"> The type of the system event. </param>
		/// <param name="isCommonType"> Indicates whether the event is common for all Terminal Servers. </param>
		public SystemEvent( int systemId, int seq, int areaId, DateTime eventTime,
			int eventCode, string data, SystemEventType type, bool isCommonType )
		{
			// Event data must not be null; an empty string is allowed.
			if ( null == data )
				throw new ArgumentNullException( "data" );

			this.systemId = systemId;
			this.seq = seq;
			this.areaId = areaId;
			this.eventTime = eventTime;
			this.eventCode = eventCode;
			this.data = data;
			this.type = type;
			this.isCommonType = isCommonType;
		}

		/// <summary>
		/// The terminal server identification.
		/// </summary>
		public int SystemId
		{
			get
			{
				return systemId;
			}
		}

		/// <summary>
		/// The system event sequence number.
		/// </summary>
		public int Seq
		{
			get
			{
				return seq;
			}
		}

		/// <summary>
		/// The terminal server segment.
		/// </summary>
		public int AreaId
		{
			get
			{
				return areaId;
			}
		}

		/// <summary>
		/// The time of an event occuring.
		/// </summary>
		public DateTime EventTime
		{
			get
			{
				return eventTime;
			}
		}

		/// <summary>
		/// The time of an event occuring in nice printable form.
		/// </summary>
		public string EventTimeString
		{
			get
			{
				// "G" formats with the current culture's short date and long time.
				return eventTime.ToString( "G" );
			}
		}

		/// <summary>
		/// The event identification code.
		/// </summary>
		public int EventCode
		{
			get
			{
				return eventCode;
			}
		}

		/// <summary>
		/// The additional information about event.
		/// </summary>
		public string Data
		{
			get
			{
				return data;
			}
		}

		/// <summary>
		/// The type of the system event.
		/// </summary>
		public SystemEventType Type
		{
			get
			{
				return type;
			}
		}

		/// <summary>
		/// Indicates whether the system event is common for all
		/// terminal servers.
		/// </summary>
		public bool IsCommonType
		{
			get
			{
				return isCommonType;
			}
		}

		private int systemId;
		private int seq;
		private int areaId;
		private DateTime eventTime;
		private int eventCode;
		private string data;
		private SystemEventType type;
		private bool isCommonType;
	}
}
