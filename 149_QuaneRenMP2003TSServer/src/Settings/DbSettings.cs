using System;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.TSServer.Settings
{
	/// <summary>
	/// Represents Terminal Server database settings.
	/// </summary>
	[Serializable]
	public class DbSettings : ICloneable
	{
		/// <summary>
		/// Creates new settings object with default values.
		/// </summary>
		public DbSettings()
		{
			// Providing default settings
			DbParam.DBType = DBType.ODBC;
			DbParam.DBName = CultureStrings.DbDefaultName;
			DbParam.ServerLocation = CultureStrings.ServerDefaultLocation;
			DbParam.Login = CultureStrings.ServerDefaultLogin;
			DbParam.Password = CultureStrings.ServerDefaultPassword;

			dbVersion = string.Empty;

			// Journal records kept for 10 by default; the setter refuses values below 1.
			journalRecordsLifePeriod = 10;

			// Both scheduler times start from the moment of construction, so two new objects made
			// at different times are not equal.
			SchedulerParam.DayStartFrom = DateTime.Now;
			SchedulerParam.PeriodVal = 1;
			SchedulerParam.StartAtDay = 1;
			SchedulerParam.StartAtTime = DateTime.Now;
		}

		/// <summary>
		/// Gets or sets the database version.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// The value is Nothing.
		/// </exception>
		public string DbVersion
		{
			get
			{
				return dbVersion;
			}

			set
			{
				if ( value == null )
					throw new ArgumentOutOfRangeException( CultureStrings.ParameterOutOfRange );

				dbVersion = value;
			}
		}

		public int JournalRecordsLifePeriod
		{
			get
			{
				return journalRecordsLifePeriod;
			}

			set
			{
				if( value < 1 )
					throw new ArgumentOutOfRangeException( CultureStrings.ParameterOutOfRange );

				journalRecordsLifePeriod = value;
			}
		}

		public bool UseDBParamCompare
		{
			get
			{
				return useDBParamCompare;
			}
			set
			{
				useDBParamCompare = value;
			}
		}

		public void CloneTo( DbSettings target )
		{
			if( target == null )
				throw new ArgumentNullException( "target" );

			// DbParam and SchedulerParam are copied by assignment; whether the target shares data
			// depends on whether these types are structs or classes.
			target.DbParam = DbParam;
			target.dbVersion = dbVersion;
			target.journalRecordsLifePeriod = journalRecordsLifePeriod;
			
			target.SchedulerParam = SchedulerParam;
			target.useDBParamCompare = useDBParamCompare;
		}

		/// <summary>
		/// Creates a new copy of settings with values of the current one.
		/// </summary>
		/// <returns> A cloned object. </returns>
		public object Clone()
		{
			DbSettings clone = new DbSettings();

			CloneTo( clone );

			return clone;
		}

		/// <summary>
		/// Checks whether a <see cref="DbSettings"/> equals to the current one.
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

			DbSettings comparer = obj as DbSettings;
			if( comparer == null )
				return false;

			return ( comparer.DbParam.DBType == DbParam.DBType ) &&
				( comparer.DbParam.DBName == DbParam.DBName ) &&
				( comparer.DbParam.Login == DbParam.Login ) &&
				( comparer.DbParam.Password == DbParam.Password ) &&
				( comparer.DbParam.ServerLocation == DbParam.ServerLocation ) &&
				( comparer.dbVersion == dbVersion ) &&
				( comparer.journalRecordsLifePeriod == journalRecordsLifePeriod ) &&
				( comparer.SchedulerParam.DayStartFrom == SchedulerParam.DayStartFrom ) &&
				( comparer.SchedulerParam.PeriodTp == SchedulerParam.PeriodTp ) &&
				( comparer.SchedulerParam.PeriodVal == SchedulerParam.PeriodVal ) &&
				( comparer.SchedulerParam.StartAtDay == SchedulerParam.StartAtDay ) &&
				( comparer.SchedulerParam.StartAtTime == SchedulerParam.StartAtTime ) &&
				( comparer.useDBParamCompare == useDBParamCompare );
		}

		public override int GetHashCode()
		{
			// Hash uses DbParam and SchedulerParam as a whole but leaves out dbVersion.
			return DbParam.GetHashCode() &		// Comparing DBType & DBName & Login & Password & ServerLocation
				journalRecordsLifePeriod.GetHashCode() &	// Comparing journalRecordsLifePeriod
				SchedulerParam.GetHashCode() &	// Comparing DayStartFrom & PeriodTp & PeriodVal & StartAtDay & StartAtTime
				useDBParamCompare.GetHashCode();
		}

		/// <summary>
		/// Sets journal DB connection parameters.
		/// </summary>
		public DBParam DbParam = new DBParam();

		/// <summary>
		/// Sets the journal DB scheduler parameters.
		/// </summary>
		public ScheduleParam SchedulerParam = new ScheduleParam();

		private string dbVersion;
		private int journalRecordsLifePeriod;
		private bool useDBParamCompare = true;
	}
}
