using System;

namespace QuaneRen.MP2003.TSServer.Settings
{
	/// <summary>
	/// Represents Terminal Server common settings.
	/// </summary>
	[Serializable]
	public class CommonSettings : ICloneable
	{
		/// <summary>
		/// Creates new settings object with default values.
		/// </summary>
		public CommonSettings()
		{
			systemName = CultureStrings.SystemNameDefaultValue;
		}

		/// <summary>
		/// The name of the system displayed on all program interface
		/// elements as well as on prints.
		/// </summary>
		public string SystemName
		{
			get
			{
				return systemName;
			}

			set
			{
				systemName = value;
			}
		}

		/// <summary>
		/// Gets or sets Terminal Server unique number or its access code.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// The value is less then zero.
		/// </exception>
		public int SystemId
		{
			get
			{
				return systemId;
			}

			set
			{
				if( value < 0 )
					throw new ArgumentOutOfRangeException( CultureStrings.ParameterOutOfRange );
				
				systemId = value;
			}
		}

		/// <summary>
		/// Gets or sets Terminal Server area id.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// The value is less then 1.
		/// </exception>
		public int SAreaId
		{
			get
			{
				return sAreaId;
			}

			set
			{
				if( value < 1 )
					throw new ArgumentOutOfRangeException( CultureStrings.ParameterOutOfRange );
				
				sAreaId = value;
			}
		}

		/// <summary>
		/// Gets or sets Terminal Server startup database connection timeout
		/// (in milliSeconds).
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// The value is less then zero.
		/// </exception>
		public int StartupDbTimeout
		{
			get
			{
				return startupDbTimeout;
			}

			set
			{
				if( value < 0 )
					throw new ArgumentOutOfRangeException( CultureStrings.ParameterOutOfRange );

				startupDbTimeout = value;
			}
		}

		/// <summary>
		/// Gets or sets Terminal Server startup database connection timeout
		/// (in seconds).
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// The value is less then zero.
		/// </exception>
		public decimal StartupDbSecondTimeout
		{
			get
			{
				// Integer division runs before the cast, so 2500 ms reads as 2, not 2.5.
				return ( decimal )( startupDbTimeout / 1000 );
			}

			set
			{
				if( value < 0 )
					throw new ArgumentOutOfRangeException( CultureStrings.ParameterOutOfRange );

				// Fractions below a millisecond are cut off: 2.5005 seconds stores 2500.
				startupDbTimeout = ( int )( value * 1000 );
			}
		}

		/// <summary>
		/// Gets or sets new events log file maximum size (in bytes).
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// The value is less then one megabyte.
		/// </exception>
		public int LogSize
		{
			get
			{
				return logSize;
			}

			set
			{
				if( value < bytesInMb )
					throw new ArgumentOutOfRangeException( CultureStrings.ParameterOutOfRange );

				logSize = value;
			}
		}

		/// <summary>
		/// Gets or sets new events log file maximum size (in megabytes).
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// The value is less then one megabyte.
		/// </exception>
		public decimal LogSizeMb
		{
			get
			{
				// Integer division before the cast drops partial megabytes: 15 MB plus 1 byte
				// reads as 15.
				return ( decimal )( logSize / bytesInMb );
			}

			set
			{
				if( value < 1 )
					throw new ArgumentOutOfRangeException( CultureStrings.ParameterOutOfRange );

				// 1.5 MB stores 1572864 bytes; values around 2048 MB or more overflow int.
				logSize = ( int )( value * bytesInMb );
			}
		}

		/// <summary>
		/// Gets or sets the flag that indicates whether Terminal Server must
		/// be run automatically on Windows start.
		/// </summary>
		public bool RunOnStartup
		{
			get
			{
				return runOnStartup;
			}

			set
			{
				runOnStartup = value;
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="UserProfile.ProfileId"/> of the profile
		/// used for authorization on Terminal Server automatic logon.
		/// </summary>
		public int? CashProfileId
		{
			get
			{
				return cashProfileId;
			}

			set
			{
				cashProfileId = value;
			}
		}

		/// <summary>
		/// Copies every field into an existing object, so a holder of that reference sees the new
		/// values.
		/// </summary>
		public void CloneTo( CommonSettings target )
		{
			if( target == null )
				throw new ArgumentNullException( "target" );

			target.systemName = systemName;
			target.systemId = systemId;
			target.sAreaId = sAreaId;
			target.startupDbTimeout = startupDbTimeout;
			target.logSize = logSize;
			target.runOnStartup = runOnStartup;
			target.cashProfileId = cashProfileId;
		}

		/// <summary>
		/// Creates a new copy of settings with values of the current one.
		/// </summary>
		/// <returns> A cloned object. </returns>
		public object Clone()
		{
			CommonSettings clone = new CommonSettings();

			CloneTo( clone );

			return clone;
		}

		/// <summary>
		/// Checks whether a <see cref="CommonSettings"/> equals to the current one.
		/// </summary>
		/// <param name="obj">
		/// The object that is compared to the current one.
		/// </param>
		/// <returns>
		/// Values: <b>true</b> - the objects are equal, <b>false</b> -
		/// the objects are not equal.
		/// </returns>
		/// <exception cref="System.ArgumentNullException">
		/// The object is Nothing.
		/// </exception>
		public override bool Equals( object obj )
		{
			// Comparing with null throws instead of returning false.
			if( obj == null )
				throw new ArgumentNullException( "obj" );

			CommonSettings comparer = obj as CommonSettings;
			if( comparer == null )
				return false;

			return ( comparer.systemName == systemName ) &&
				( comparer.systemId == systemId ) &&
				( comparer.sAreaId == sAreaId ) &&
				( comparer.startupDbTimeout == startupDbTimeout ) &&
				( comparer.logSize == logSize ) &&
				( comparer.runOnStartup == runOnStartup ) &&
				( comparer.cashProfileId == cashProfileId );
		}

		public override int GetHashCode()
		{
			// Combines field hashes with bitwise AND; equal objects still get equal codes, since
			// the hash uses only compared fields.
			int code = systemName.GetHashCode() &
				systemId.GetHashCode() &
				sAreaId.GetHashCode() &
				startupDbTimeout.GetHashCode() &
				logSize.GetHashCode() &
				runOnStartup.GetHashCode();

			// A null cashProfileId counts as not equal to 0, so this also runs for null; a null
			// nullable hashes to 0, which clears the code.
			if( cashProfileId != 0 )
				code &= cashProfileId.GetHashCode();

			return code;
		}

		private string systemName;
		/// <summary>
		/// Defaults: system id 5000, area 1, log size 10 MB, that is 10485760 bytes.
		/// </summary>
		private int systemId = 5000;
		private int sAreaId = 1;
		private int startupDbTimeout;
		private int logSize = 10 * bytesInMb;
		private bool runOnStartup;
		private int? cashProfileId;

		static private readonly int bytesInMb = 1024 * 1024;
	}
}
