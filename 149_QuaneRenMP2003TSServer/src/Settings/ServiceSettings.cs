/*
 * Holds the terminal-side service settings: the U3 port, ping period, packet blocking time, two
 * thread pool sizes, card code timeout, work day open time and keep-alive interval. The defaults
 * come from the field initializers, except the open time, which the constructor sets. Each setter
 * rejects values below its minimum with ArgumentOutOfRangeException. CloneTo copies the fields
 * directly without going through those checks, and Clone fills a default instance that way. Equals
 * and GetHashCode both use the same eight fields, so equal objects hash alike.
 */
using System;

namespace QuaneRen.MP2003.TSServer.Settings
{
	[Serializable]
	public class ServiceSettings : ICloneable
	{
		/// <summary>
		/// Creates new settings object with default values.
		/// </summary>
		public ServiceSettings()
		{
			// The open time is today's date at 02:00:00. The date part changes with the day the
			// object is created, so two default instances made on different days are not Equal.
			workDayOpenTime = new DateTime( DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 2, 0, 0 );
		}

		/// <summary>
		/// Sets U.3 terminals connection port number.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		///  Parameter's value is less than 1.
		/// </exception>
		public int U3Port
		{
			get
			{
				return u3Port;
			}

			set
			{
				if( value < 1 )
					throw new ArgumentOutOfRangeException( CultureStrings.ParameterOutOfRange );

				u3Port = value;
			}
		}

		/// <summary>
		/// Sets time period between two successive
		/// checking of terminals availability
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Parameter's value is less than 1000.
		/// </exception>
		public int U3PingPeriod
		{
			get
			{
				return u3PingPeriod;
			}

			set
			{
				// The value is in milliseconds with a floor of one second. For example, 999 throws
				// and 1000 is accepted.
				if( value < 1000 )
					throw new ArgumentOutOfRangeException( CultureStrings.ParameterOutOfRange );

				u3PingPeriod = value;
			}
		}

		public byte U3PingPeriodSeconds
		{
			get
			{
				// Integer division truncates, so 30000 gives 30 and 1500 gives 1. Convert.ToByte
				// throws OverflowException when the quotient is above 255, for example for a
				// period of 256000.
				return Convert.ToByte( u3PingPeriod / 1000 );
			}

			set
			{
				if ( value < 1 )
					throw new ArgumentOutOfRangeException( CultureStrings.ParameterOutOfRange );

				// A byte of at least 1 gives 1000 to 255000 milliseconds, which always meets the
				// 1000 floor that U3PingPeriod enforces.
				u3PingPeriod = value * 1000;
			}
		}

		public int U3PacketBlockingTime
		{
			get
			{
				return u3PacketBlockingTime;
			}

			set
			{
				// Zero is allowed here, unlike the port and pool sizes.
				if( value < 0 )
					throw new ArgumentOutOfRangeException( CultureStrings.ParameterOutOfRange );

				u3PacketBlockingTime = value;
			}
		}

		/// <summary>
		/// Sets the solving requests threads pool size.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		///  Parameter's value is less than 1.
		/// </exception>
		public int RequestThreadsPoolSize
		{
			get
			{
				return requestThreadsPoolSize;
			}

			set
			{
				if( value < 1 )
					throw new ArgumentOutOfRangeException( CultureStrings.ParameterOutOfRange );

				requestThreadsPoolSize = value;
			}
		}

		/// <summary>
		/// Sets the printer threads pool size.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		///  Parameter's value is less than 1.
		/// </exception>
		public int PrinterThreadsPoolSize
		{
			get
			{
				return printerThreadsPoolSize;
			}

			set
			{
				if( value < 1 )
					throw new ArgumentOutOfRangeException( CultureStrings.ParameterOutOfRange );

				printerThreadsPoolSize = value;
			}
		}

		public int CardCodeTimeout
		{
			get
			{
				return cardCodeTimeout;
			}

			set
			{
				// Zero is allowed, and the default is 2000.
				if( value < 0 )
					throw new ArgumentOutOfRangeException( CultureStrings.ParameterOutOfRange );

				cardCodeTimeout = value;
			}
		}

		public DateTime WorkDayOpenTime
		{
			get
			{
				return workDayOpenTime;
			}

			set
			{
				// No range check, so any DateTime, including its date part, is stored as given.
				workDayOpenTime = value;
			}
		}

		public int U3KeepAliveInterval
		{
			get
			{
				return u3KeepAliveInterval;
			}

			set
			{
				// Zero is allowed. This check throws without the culture message the other setters
				// pass.
				if( value < 0 )
					throw new ArgumentOutOfRangeException();

				u3KeepAliveInterval = value;
			}
		}

		public override bool Equals( object obj )
		{
			// A null obj fails the as-cast and returns false, so no exception is thrown here.
			ServiceSettings comparer = obj as ServiceSettings;
			if( comparer == null )
				return false;

			return ( comparer.u3Port == u3Port ) &&
				( comparer.u3PingPeriod == u3PingPeriod ) &&
				( comparer.u3PacketBlockingTime == u3PacketBlockingTime ) &&
				( comparer.requestThreadsPoolSize == requestThreadsPoolSize ) &&
				( comparer.printerThreadsPoolSize == printerThreadsPoolSize ) &&
				( comparer.cardCodeTimeout == cardCodeTimeout ) &&
				( comparer.workDayOpenTime == workDayOpenTime ) &&
				( comparer.u3KeepAliveInterval == u3KeepAliveInterval );
		}

		public override int GetHashCode()
		{
			// Bitwise OR of the field hashes. Equal objects have the same fields, so they always
			// produce the same value.
			return u3Port.GetHashCode() |
				u3PingPeriod.GetHashCode() |
				u3PacketBlockingTime.GetHashCode() |
				requestThreadsPoolSize.GetHashCode() |
				printerThreadsPoolSize.GetHashCode() |
				cardCodeTimeout.GetHashCode() |
				workDayOpenTime.GetHashCode() |
				u3KeepAliveInterval.GetHashCode();
		}

		public void CloneTo( ServiceSettings target )
		{
			// The fields are written directly, so the target receives the stored values without
			// the setter range checks running again.
			if( target == null )
				throw new ArgumentNullException( "target" );

			target.u3Port = u3Port;
			target.u3PingPeriod = u3PingPeriod;
			target.u3PacketBlockingTime = u3PacketBlockingTime;
			target.requestThreadsPoolSize = requestThreadsPoolSize;
			target.printerThreadsPoolSize = printerThreadsPoolSize;
			target.cardCodeTimeout = cardCodeTimeout;
			target.workDayOpenTime = workDayOpenTime;
			target.u3KeepAliveInterval = u3KeepAliveInterval;
		}

		public object Clone()
		{
			// The constructor's defaults, including today's open time, are all overwritten by
			// CloneTo.
			ServiceSettings clone = new ServiceSettings();

			CloneTo( clone );

			return clone;
		}

		/// <summary>
		/// Default port. The ping period defaults to 30000 ms, which is 30 seconds through
		/// U3PingPeriodSeconds.
		/// </summary>
		private int u3Port = 2049;
		private int u3PingPeriod = 30000;
		/// <summary>
		/// Defaults to 0, as does u3KeepAliveInterval below.
		/// </summary>
		private int u3PacketBlockingTime;

		private int requestThreadsPoolSize = 20;
		private int printerThreadsPoolSize = 2;

		private int cardCodeTimeout = 2000;

		private DateTime workDayOpenTime;
		private int u3KeepAliveInterval;
	}
}
