using System;

namespace QuaneRen.MP2003.TSServer.Settings
{
	/// <summary>
	/// Represents settings container.
	/// </summary>
	[Serializable]
	public class SettingsContainer : ICloneable
	{
		/// <summary>
		/// Creates new settings container with default settings.
		/// </summary>
		public SettingsContainer()
		{
			commonSettings = new CommonSettings();
			dbSettings = new DbSettings();
			// The default DeliverySettings has no profiles and no root profile.
			deliverySettings = new DeliverySettings();
			serviceSettings = new ServiceSettings();
		}

		/// <summary>
		/// Creates new settings container with specified settings.
		/// </summary>
		/// <param name="commonSettings"> A common settings container. </param>
		/// <param name="dbSettings"> A database settings container. </param>
		/// <param name="deliverySettings"> A data delivery settings container. </param>
		/// <param name="serviceSettings"> A service settings container. </param>
		public SettingsContainer(
			CommonSettings commonSettings,
			DbSettings dbSettings,
			DeliverySettings deliverySettings,
			ServiceSettings serviceSettings)
		{
			if( commonSettings == null )
				throw new ArgumentNullException( "commonSettings" );
			if( dbSettings == null )
				throw new ArgumentNullException( "dbSettings" );
			if( deliverySettings == null )
				throw new ArgumentNullException( "deliverySettings" );
			if( serviceSettings == null )
				throw new ArgumentNullException( "serviceSettings" );

			this.commonSettings = commonSettings;
			this.dbSettings = dbSettings;
			this.deliverySettings = deliverySettings;
			this.serviceSettings = serviceSettings;
		}

		/// <summary>
		/// Gets common settings.
		/// </summary>
		public CommonSettings CommonSettings
		{
			get
			{
				return commonSettings;
			}
		}

		/// <summary>
		/// Gets Terminal Server database settings.
		/// </summary>
		public DbSettings DbSettings
		{
			get
			{
				return dbSettings;
			}
		}

		/// <summary>
		/// Gets data delivery settings.
		/// </summary>
		public DeliverySettings DeliverySettings
		{
			get
			{
				return deliverySettings;
			}
		}

		/// <summary>
		/// Gets service settings.
		/// </summary>
		public ServiceSettings ServiceSettings
		{
			get
			{
				return serviceSettings;
			}
		}

		/// <summary>
		/// Creates a new copy of settings with values of the current one.
		/// </summary>
		/// <returns> A cloned object. </returns>
		public object Clone()
		{
			// CloneTo writes into the four objects the new container already owns, so each part is
			// copied rather than shared.
			SettingsContainer clone = new SettingsContainer();

			CloneTo( clone );

			return clone;
		}

		public void CloneTo( SettingsContainer target )
		{
			if( target == null )
				throw new ArgumentNullException( "target" );

			// Copies into the target's existing parts, so references to those parts see the new
			// values.
			commonSettings.CloneTo( target.commonSettings );
			dbSettings.CloneTo( target.dbSettings );
			deliverySettings.CloneTo( target.deliverySettings );
			serviceSettings.CloneTo( target.serviceSettings );
		}

		/// <summary>
		/// Checks whether the specified settings equal to the current one.
		/// </summary>
		/// <param name="obj">
		///  The object that is compared to the current one.
		/// </param>
		/// <returns>
		///  True - the objects are equal, False - <b>the objects are not equal</b>.
		/// </returns>
		/// <exception cref="System.ArgumentNullException">
		///  The object is Nothing.
		/// </exception>
		public override bool Equals( object obj )
		{
			// Comparing with null throws instead of returning false.
			if( obj == null )
				throw new ArgumentNullException( "obj" );

			SettingsContainer comparer = obj as SettingsContainer;
			if( comparer == null )
				return false;

			return commonSettings.Equals( comparer.commonSettings ) &&
				dbSettings.Equals( comparer.dbSettings ) &&
				deliverySettings.Equals( comparer.deliverySettings ) &&
				serviceSettings.Equals( comparer.serviceSettings );
		}

		public override int GetHashCode()
		{
			// Combines the four part hashes with AND, matching the part-wise Equals.
			return commonSettings.GetHashCode() &
				dbSettings.GetHashCode() &
				deliverySettings.GetHashCode() &
				serviceSettings.GetHashCode();
		}

		private CommonSettings commonSettings;
		private DbSettings dbSettings;
		private DeliverySettings deliverySettings;
		private ServiceSettings serviceSettings;
	}
}
