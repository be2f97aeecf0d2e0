using System;

namespace QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.SettingsSupport
{
	/// <summary>
	/// Represent configuration information for administration console monitor.
	/// </summary>
	internal class MonitorSettings : ICloneable
	{
		#region Variables
		/// <summary>
		/// Represent flag indicateing should we use administration console
		/// monitoring service.
		/// </summary>
		private bool	useBlocking = true;

		/// <summary>
		/// Represent time period (in milliseconds) for monitoring service to wait
		/// before it will allow next authentication attempt to administration
		/// console when it has too many wrong authentication attempts before.
		/// </summary>
		private int		authenticationBlockingTime = 3000;	// 3 seconds

		/// <summary>
		/// Represent limit of maximum wrong authentication attempts to administration
		/// console allowed within one authentication blocking period.
		/// </summary>
		private int		wrongAuthenticationAttemptsLimit = 3;

		/// <summary>
		/// Represent password (in plain text) for accesing administration console.
		/// </summary>
		private string	password = "admin";

		/// <summary>
		/// Represent time (in milliseconds) of inactivity which allowed to
		/// administration console before it would be automaticly closed.
		/// </summary>
		private int		idlePeriodLimit = 60000;		// 1 minute

		/// <summary>
		/// Represent time (in milliseconds) which administration console monitioring
		/// service would count inactivity and kill the administration console code
		/// it there is a problem.
		/// </summary>
		private int		idleMonitoringPeriod = 1000;	// 1 second

		/// <summary>
		/// Represent remoting call timeout for non-trivial calls (like opening
		/// work unit).
		/// </summary>
		private int		remotingTimeout = 15000;

		#endregion // Variables
 
		#region Construction
		/// <summary>
		/// Initialize settings with default values.
		/// </summary>
		public MonitorSettings()
		{
		}
		#endregion // Construction

		#region Properties

		#region UseBlocking
		/// <summary>
		/// Get or set flag indicateing should we use administration console
		/// monitoring service.
		/// </summary>
		public bool UseBlocking
		{
			get { return useBlocking; }
			set { useBlocking = value; }
		}

		#endregion // UseBlocking

		#region AuthenticationBlockingTime
		/// <summary>
		/// Get or set time period (in milliseconds) for monitoring service to wait
		/// before it will allow next authentication attempt to administration
		/// console when it has too many wrong authentication attempts before.
		/// </summary>
		public int AuthenticationBlockingTime
		{
			get { return authenticationBlockingTime; }
			// No range check is made here, so zero or negative values are stored as given.
			set { authenticationBlockingTime = value; }
		}

		#endregion // AuthenticationBlockingTime

		#region WrongAuthenticationAttemptsLimit
		/// <summary>
		/// Get or set limit of maximum wrong authentication attempts to
		/// administration console allowed within one authentication blocking period.
		/// </summary>
		public int WrongAuthenticationAttemptsLimit
		{
			get { return wrongAuthenticationAttemptsLimit; }
			set { wrongAuthenticationAttemptsLimit = value; }
		}

		#endregion // WrongAuthenticationAttemptsLimit

		#region Password
		/// <summary>
		/// Get of set password (in plain text) for accesing administration console.
		/// </summary>
		public string Password
		{
			get { return password; }
			// Null is accepted here, and GetHashCode then throws when it reaches the password.
			set { password = value; }
		}

		#endregion // Password

		#region IdlePeriodLimit
		/// <summary>
		/// Get or set time (in milliseconds) of inactivity which allowed to
		/// administration console before it would be automaticly closed.
		/// </summary>
		public int IdlePeriodLimit
		{
			get { return idlePeriodLimit; }
			set
			{
				// The value is in milliseconds, so the lower bound is 10 seconds: 10000 is
				// accepted and 9999 throws. On a throw the previous value is kept.
				if (value < 10000)
					throw new ArgumentOutOfRangeException(CultureStrings.IslePeriodMonitor);

				idlePeriodLimit = value;
			}
		}

		#endregion // IdlePeriodLimit

		#region IdleMonitoringPeriod
		/// <summary>
		/// Get or set time (in milliseconds) which administration console monitioring
		/// service would count inactivity and kill the administration console code
		/// it there is a problem.
		/// </summary>
		public int IdleMonitoringPeriod
		{
			get { return idleMonitoringPeriod; }
			// No range check is made here, so zero or negative values are stored as given.
			set { idleMonitoringPeriod = value; }
		}

		#endregion // IdleMonitoringPeriod

		#region RemotingTimeout
		/// <summary>
		/// Get or set remoting call timeout for non-trivial calls (like opening
		/// work unit).
		/// </summary>
		public int RemotingTimeout
		{
			get { return remotingTimeout; }
			set
			{
				// The value is in milliseconds, so the lower bound is 5 seconds: 5000 is accepted
				// and 4999 throws, leaving the old timeout unchanged.
				if (value < 5000)
					throw new ArgumentOutOfRangeException(CultureStrings.IslePeriodMonitor);

				remotingTimeout = value;
			}
		}

		#endregion // RemotingTimeout

		#endregion // Properties

		#region Member functions

		#region CloneTo

		/// <summary>
		/// Copy data to target settings instance.
		/// </summary>
		/// <param name="target">Target settings instance.</param>
		public void CloneTo(MonitorSettings target)
		{
			if (target == null)
				throw new ArgumentNullException("target");

			// Fields are assigned directly, bypassing the IdlePeriodLimit and RemotingTimeout
			// range checks, so the target takes whatever values this instance holds. Every field
			// must be listed here, or Clone and editing copies will silently drop it.
			target.useBlocking							= useBlocking;
			target.authenticationBlockingTime			= authenticationBlockingTime;
			target.wrongAuthenticationAttemptsLimit		= wrongAuthenticationAttemptsLimit;
			target.password								= password;
			target.idlePeriodLimit						= idlePeriodLimit;
			target.idleMonitoringPeriod					= idleMonitoringPeriod;
			target.remotingTimeout						= remotingTimeout;
		}

		#endregion // CloneTo

		#endregion // Member functions

		#region ICloneable Members

		/// <summary>
		/// Create the copy of the settings.
		/// </summary>
		/// <returns>The copy of the settings.</returns>
		public object Clone()
		{
			// A new instance starts from the defaults, and CloneTo then overwrites every field, so
			// the defaults never leak into the copy.
			MonitorSettings	clone	= new MonitorSettings();
			CloneTo(clone);
			return clone;
		}

		/// <summary>
		/// See base class or interface documentation.
		/// </summary>
		public override bool Equals(object obj)
		{
			// A null argument throws rather than returning false, so callers must check for null
			// before comparing.
			if (obj == null)
				throw new ArgumentNullException("obj");

			// An object of any other type compares unequal instead of throwing.
			MonitorSettings	s	= obj as MonitorSettings;
			if (s == null)
				return false;


			return

				useBlocking					== s.useBlocking					&&
				authenticationBlockingTime	== s.authenticationBlockingTime		&&
				wrongAuthenticationAttemptsLimit == s.wrongAuthenticationAttemptsLimit	&&
				password					== s.password						&&
				idlePeriodLimit				== s.idlePeriodLimit				&&
				idleMonitoringPeriod		== s.idleMonitoringPeriod			&&
				remotingTimeout				== s.remotingTimeout;
		}

		/// <summary>
		/// See base class or interface documentation.
		/// </summary>
		public override int GetHashCode()
		{
			// Bitwise OR of the field hashes, so instances that are equal always give the same
			// hash. Any field added to Equals must be added here too. Password must be non-null at
			// this point, because its GetHashCode is called directly.
			return useBlocking.GetHashCode()	|
			authenticationBlockingTime.GetHashCode()	|
			wrongAuthenticationAttemptsLimit.GetHashCode()	|
			password.GetHashCode()	|
			idlePeriodLimit.GetHashCode()	|
			idleMonitoringPeriod.GetHashCode()	|
			remotingTimeout.GetHashCode();
		}

		#endregion
	}
}
