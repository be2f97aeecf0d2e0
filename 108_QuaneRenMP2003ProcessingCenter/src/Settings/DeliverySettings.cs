using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.ProcessingCenter.Settings
{
	/// <summary>
	/// Holds delivery switch, server address and the user profile list with its root and current
	/// profile, and the connection to the root processing server for account synchronization.
	/// </summary>
	[Serializable]
	public class DeliverySettings : ICloneable
	{
		/// <summary>
		/// Default state has no profiles and no root profile, so RootProfile is null and
		/// CurrentProfile returns null.
		/// </summary>
		internal DeliverySettings()
		{
			serverAddress = "127.0.0.1:2003";
			accountServerAddress = "127.0.0.1:2017";
			accountServerSynchronizationPeriod = 60000;
			accoutServerTimeout = 60000;
			accountServerPacketsLimit = 1000;
			
			profiles = new UserProfile[ 0 ];
			currentProfileId = 0;
		}
		
		public DeliverySettings( ICollection<UserProfile> profiles ) : this()
		{
			if ( profiles == null )
				throw new ArgumentNullException( "profiles" );

			// The first profile with RootFlag set becomes the root; a collection without one
			// throws.
			bool hasRoot = false;
			foreach ( UserProfile profile in profiles )
			{
				if ( profile.RootFlag )
				{
					hasRoot = true;
					rootProfile = profile;
					break;
				}
			}

			if ( !hasRoot )
				throw new ArgumentException( CultureStrings.UserProfileAbsence );

			// Keeps the caller's collection itself, so later changes to it show up here.
			this.profiles = profiles;
		}

		public bool RunDelivery
		{
			get
			{
				return runDelivery;
			}

			set
			{
				runDelivery = value;
			}
		}

		public string ServerAddress
		{
			get
			{
				return serverAddress;
			}

			set
			{
				if ( value == null )
					throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );

				serverAddress = value;
			}
		}

		/// <summary>
		/// Address of the root processing server (host:port).
		/// </summary>
		public string AccountServerAddress
		{
			get { return accountServerAddress; }
			set
			{
				if ( value == null )
					throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );

				accountServerAddress = value;
			}
		}

		public int AccountServerSynchronizationPeriod
		{
			get { return accountServerSynchronizationPeriod; }
			set { accountServerSynchronizationPeriod = value; }
		}

		public int AccoutServerTimeout
		{
			get { return accoutServerTimeout; }
			set { accoutServerTimeout = value; }
		}

		/// <summary>
		/// The synchronization period and the reply timeout above are in milliseconds; the settings
		/// form edits them in seconds.
		/// </summary>
		public int AccountServerSynchronizationPeriodSeconds
		{
			get { return accountServerSynchronizationPeriod / 1000; }
			set { accountServerSynchronizationPeriod = value * 1000; }
		}

		public int AccoutServerTimeoutSeconds
		{
			get { return accoutServerTimeout / 1000; }
			set { accoutServerTimeout = value * 1000; }
		}

		public int AccountServerPacketsLimit
		{
			get { return accountServerPacketsLimit; }
			set { accountServerPacketsLimit = value; }
		}

		public bool UseAccountSynchronizationDataCompress
		{
			get { return useAccountSynchronizationDataCompress; }
			set { useAccountSynchronizationDataCompress = value; }
		}

		/// <summary>
		/// exception:
		/// ArgumentOutOfRangeException - Profile for specified ID wasn't found.
		/// </summary>
		public int CurrentProfileId
		{
			get
			{
				return currentProfileId;
			}

			set
			{
				// An id must match a profile in the list; with an empty list every value throws.
				UserProfile profile = GetProfileById( value );
				if ( profile == null )
					throw new ArgumentOutOfRangeException( CultureStrings.ProfileIdIsOutOfRange );

				currentProfileId = value;
			}
		}

		public UserProfile CurrentProfile
		{
			get
			{
				return GetProfileById( currentProfileId );
			}
		}

		public ICollection<UserProfile> Profiles
		{
			get
			{
				return profiles;
			}
		}

		public UserProfile RootProfile
		{
			get
			{
				return rootProfile;
			}
		}

		public void CloneTo( DeliverySettings target )
		{
			if( target == null )
				throw new ArgumentNullException( "target" );

			target.runDelivery = runDelivery;
			target.serverAddress = serverAddress;
			target.accountServerAddress = accountServerAddress;
			target.accountServerSynchronizationPeriod = accountServerSynchronizationPeriod;
			target.accoutServerTimeout = accoutServerTimeout;
			target.accountServerPacketsLimit = accountServerPacketsLimit;
			target.useAccountSynchronizationDataCompress = useAccountSynchronizationDataCompress;

			// Profiles are deep-copied into a new array, and the copy's root profile is taken from
			// the copies, not shared with the source.
			UserProfile[] profiles = new UserProfile[ this.profiles.Count ];
			target.profiles = profiles;

			target.currentProfileId = currentProfileId;

			int i = 0;
			foreach( UserProfile profile in this.profiles )
			{
				UserProfile profileCopy = (UserProfile)profile.Clone();
				profiles[ i++ ] = profileCopy;

				if ( profileCopy.RootFlag )
					target.rootProfile = profileCopy;
			}
		}

		public object Clone()
		{
			DeliverySettings clone = new DeliverySettings();

			CloneTo( clone );

			return clone;
		}

		public override bool Equals( object obj )
		{
			if( obj == null )
				throw new ArgumentNullException( "obj" );

			DeliverySettings comparer = obj as DeliverySettings;
			if( comparer == null )
				return false;

			// Equal counts plus containment by UserProfile.Equals; order is ignored, but
			// duplicates can make unequal lists compare equal.
			if ( profiles.Count != comparer.profiles.Count )
				return false;
			
			foreach( UserProfile profile in profiles )
			{
				if ( !comparer.profiles.Contains( profile ) )
					return false;
			}

			return ( comparer.runDelivery == runDelivery ) &&
				( comparer.serverAddress == serverAddress ) &&
				( comparer.accountServerAddress == accountServerAddress ) &&
				( comparer.accountServerSynchronizationPeriod == accountServerSynchronizationPeriod ) &&
				( comparer.accoutServerTimeout == accoutServerTimeout ) &&
				( comparer.accountServerPacketsLimit == accountServerPacketsLimit ) &&
				( comparer.useAccountSynchronizationDataCompress == useAccountSynchronizationDataCompress ) &&
				( comparer.currentProfileId == currentProfileId );
		}

		public override int GetHashCode()
		{
			int code = runDelivery.GetHashCode() &
				serverAddress.GetHashCode() &
				currentProfileId.GetHashCode();

			foreach ( UserProfile profile in profiles )
			{
				code &= profile.GetHashCode();
			}

			return code;
		}

		private UserProfile GetProfileById( int profileId )
		{
			foreach ( UserProfile profile in profiles )
			{
				if ( profile.ProfileId == profileId )
					return profile;
			}

			return null;
		}

		private bool runDelivery;
		private string serverAddress;
		private string accountServerAddress;
		private int accountServerSynchronizationPeriod;
		private int accoutServerTimeout;
		private int accountServerPacketsLimit;
		private bool useAccountSynchronizationDataCompress;
		private int currentProfileId;

		private ICollection<UserProfile> profiles;

		private UserProfile rootProfile;
	}
}
