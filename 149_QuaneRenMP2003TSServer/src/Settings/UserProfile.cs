using System;

namespace QuaneRen.MP2003.TSServer.Settings
{
	/// <summary>
	/// Represents user profile.
	/// </summary>
	[Serializable]
	public class UserProfile : ICloneable
	{
		/// <summary>
		/// Creates a new user profile.
		/// </summary>
		/// <param name="profileId"> The identification number of the profile. </param>
		/// <param name="profileName"> The name of the profile. </param>
		/// <param name="rootFlag"> The flag showing whether the profile is a root one. </param>
		public UserProfile( int profileId, string profileName, bool rootFlag )
		{
			// Only a null name is refused; the id may be any int.
			if ( profileName == null )
				throw new ArgumentNullException( "profileName" );
			
			this.profileId = profileId;
			this.profileName = profileName;
			this.rootFlag = rootFlag;

			// Defaults: 1000 records, 30000 ms ping, 120000 ms reply timeout, 60000 ms error
			// blocking, 3 reconnects, 1000 ms packet interval, 0 directory packets.
			recordLimit = 1000;
			pingTime = 30000;
			replyTimeout = 120000;
			errorBlockingTime = 60000;
			reconnectLimit = 3;
			packetsInterval = 1000;
			dirPacketsLimit = 0;
		}

		/// <summary>
		/// The identification number of the profile.
		/// </summary>
		public int ProfileId
		{
			get
			{
				return profileId;
			}
		}

		/// <summary>
		/// The name of the profile.
		/// </summary>
		public string ProfileName
		{
			get
			{
				return profileName;
			}
		}

		/// <summary>
		/// Fixed at construction; UserProfileMapper only saves a profile whose flag is set.
		/// </summary>
		public bool RootFlag
		{
			get
			{
				return rootFlag;
			}
		}

		/// <summary>
		/// Records limit number to be sent during one data transmission.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Value is less than 1.
		/// </exception>
		public int RecordLimit
		{
			get
			{
				return recordLimit;
			}

			set
			{
				if( value < 1  )
					throw new ArgumentOutOfRangeException( CultureStrings.ParameterOutOfRange );

				recordLimit = value;
			}
		}

		/// <summary>
		/// Sets the time (in milliseconds) for the interval when connection
		/// with data pump is checked.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Value is less than 1.
		/// </exception>
		public int PingTime
		{
			get
			{
				return pingTime;
			}

			set
			{
				if( value < 1 )
					throw new ArgumentOutOfRangeException( CultureStrings.ParameterOutOfRange );

				pingTime = value;
			}
		}

		/// <summary>
		/// Sets the time (in seconds) for the interval when connection
		/// with data pump is checked.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Value is less than 1.
		/// </exception>
		public int PingTimeSecond
		{
			get
			{
				// Integer division: 1500 ms reads as 1 second.
				return pingTime / 1000;
			}

			set
			{
				if( value < 1 )
					throw new ArgumentOutOfRangeException( CultureStrings.ParameterOutOfRange );

				// Setting via seconds always gives whole seconds; 2,147,484 seconds or more
				// overflows int.
				pingTime = value * 1000;
			}
		}

		/// <summary>
		/// The response waiting time (in milliseconds).
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Value is less than 1.
		/// </exception>
		public int ReplyTimeout
		{
			get
			{
				return replyTimeout;
			}

			set
			{
				if( value < 1 )
					throw new ArgumentOutOfRangeException( CultureStrings.ParameterOutOfRange );

				replyTimeout = value;
			}
		}

		/// <summary>
		/// The response waiting time (in seconds).
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Value is less than 1.
		/// </exception>
		public int ReplyTimeoutSecond
		{
			get
			{
				// Integer division: 120500 ms reads as 120 seconds.
				return replyTimeout / 1000;
			}

			set
			{
				if( value < 1 )
					throw new ArgumentOutOfRangeException( CultureStrings.ParameterOutOfRange );

				replyTimeout = value * 1000;
			}
		}

		/// <summary>
		/// The data re-sending delay (in milliseconds) after receiving an error response
		/// from the server.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Value is less than 1.
		/// </exception>
		public int ErrorBlockingTime
		{
			get
			{
				return errorBlockingTime;
			}
			
			set
			{
				if( value < 1 )
					throw new ArgumentOutOfRangeException( CultureStrings.ParameterOutOfRange );

				errorBlockingTime = value;
			}
		}

		/// <summary>
		/// The data re-sending delay (in seconds) after receiving an error response
		/// from the server.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Value is less than 1.
		/// </exception>
		public int ErrorBlockingTimeSecond
		{
			get
			{
				// Integer division: 999 ms reads as 0 seconds, which this setter itself would
				// refuse.
				return errorBlockingTime / 1000;
			}

			set
			{
				if( value < 1 )
					throw new ArgumentOutOfRangeException( CultureStrings.ParameterOutOfRange );

				errorBlockingTime = value * 1000;
			}
		}

		/// <summary>
		/// The reconnection limit number after reaching idle timeout.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Value is less than 1.
		/// </exception>
		public int ReconnectLimit
		{
			get
			{
				return reconnectLimit;
			}
			
			set
			{
				if( value < 1 )
					throw new ArgumentOutOfRangeException( CultureStrings.ParameterOutOfRange );

				reconnectLimit = value;
			}
		}

		/// <summary>
		/// The time (in milliseconds) for the pause between sending packets.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Value is less than 0.
		/// </exception>
		public int PacketsInterval
		{
			get
			{
				return packetsInterval;
			}

			set
			{
				if( value < 0 )
					throw new ArgumentOutOfRangeException( CultureStrings.ParameterOutOfRange );
				
				packetsInterval = value;
			}
		}

		/// <summary>
		/// The number of files to be sent on a directory packet.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Value is less than 0.
		/// </exception>
		public int DirPacketsLimit
		{
			get
			{
				return dirPacketsLimit;
			}

			set
			{
				if( value < 0 )
					throw new ArgumentOutOfRangeException( CultureStrings.ParameterOutOfRange );

				dirPacketsLimit = value;
			}
		}

		/// <summary>
		/// Copies id, name and root flag too, so the target takes on the source's identity.
		/// </summary>
		public void CloneTo( UserProfile target )
		{
			if( target == null )
				throw new ArgumentNullException( "target" );

			target.profileId = profileId;
			target.profileName = profileName;
			target.rootFlag = rootFlag;
			target.recordLimit = recordLimit;
			target.pingTime = pingTime;
			target.replyTimeout = replyTimeout;
			target.errorBlockingTime = errorBlockingTime;
			target.reconnectLimit = reconnectLimit;
			target.packetsInterval = packetsInterval;
			target.dirPacketsLimit = dirPacketsLimit;
		}

		/// <summary>
		/// Creates a new copy of settings with values of the current one.
		/// </summary>
		/// <returns> A cloned object. </returns>
		public object Clone()
		{
			// The constructor sets defaults, then CloneTo overwrites every field.
			UserProfile clone = new UserProfile( profileId, profileName, rootFlag );

			CloneTo( clone );

			return clone;
		}

		public override bool Equals( object obj )
		{
			// Comparing with null throws instead of returning false.
			if( obj == null )
				throw new ArgumentNullException( "obj" );

			UserProfile comparer = obj as UserProfile;
			if( comparer == null )
				return false;

			return comparer.profileId == profileId &&
				comparer.profileName == profileName &&
				comparer.rootFlag == rootFlag &&
				comparer.recordLimit == recordLimit &&
				comparer.pingTime == pingTime &&
				comparer.replyTimeout == replyTimeout &&
				comparer.errorBlockingTime == errorBlockingTime &&
				comparer.reconnectLimit == reconnectLimit &&
				comparer.packetsInterval == packetsInterval &&
				comparer.dirPacketsLimit == dirPacketsLimit;
		}

		public override int GetHashCode()
		{
			// Combines every compared field with bitwise AND, so equal profiles get equal codes.
			return profileId.GetHashCode() &
				profileName.GetHashCode() &
				rootFlag.GetHashCode() &
				recordLimit.GetHashCode() &
				pingTime.GetHashCode() &
				replyTimeout.GetHashCode() &
				errorBlockingTime.GetHashCode() &
				reconnectLimit.GetHashCode() &
				packetsInterval.GetHashCode() &
				dirPacketsLimit.GetHashCode();
		}

		/// <summary>
		/// Returns the name, used where a profile is shown as text.
		/// </summary>
		public override string ToString()
		{
			return profileName;
		}

		private int profileId;
		private string profileName;
		private bool rootFlag;
		private int recordLimit;
		private int pingTime;
		private int replyTimeout;
		private int errorBlockingTime;
		private int reconnectLimit;
		private int packetsInterval;
		private int dirPacketsLimit;
	}
}
