/*
 * Holds the processing center's configuration as four serializable groups plus a per-user profile.
 * The groups cover synchronization timing and limits, the main and archive database connections
 * with an archive schedule, common system values, and connection tuning for one user profile. Each
 * group starts from defaults set in field initializers or its constructor. Its property setters
 * reject out-of-range values with ArgumentOutOfRangeException, while CloneTo writes private fields
 * directly and skips those checks. Clone builds a fresh instance and calls CloneTo, Equals
 * compares member by member and throws on null, and GetHashCode combines member hashes with
 * bitwise AND. SettingsContainer bundles one instance of each group and delegates cloning,
 * equality and hashing to them.
 */
using System;
using QuaneRen.MP2003.ProcessingCenter.Settings;

namespace QuaneRen.MP2003.ProcessingCenter.Settings
{
    #region SynchronizationSettings

    // settings for the synchronization process
    [Serializable]
    public class SynchronizationSettings : ICloneable
    {
        #region Const

        // Default values
        private const int PortDefaultValue = 2017;
        private const int ThreadPoolSizeDefaultValue = 10;
        /// <summary>
        /// Both frequency defaults are in milliseconds, so 60000 is one minute, and the matching
        /// seconds properties read it back as 60.
        /// </summary>
        private const int RequestProcessingFrequencyDefaultValue = 60000;
        private const int RequestProcessingPacketRecordsLimitDefaultValue = 20000;
        private const int AccountSynchronizationFrequencyDefaultValue = 60000;
        private const int AccountSynchronizationThreadPoolSizeDefaultValue = 10;
        private const int AccountSynchronizationPacketRecordsLimitDefaultValue = 20000;
        /// <summary>
        /// A whole number of days. The matching setter accepts 0, unlike most limits in this class,
        /// which require at least 1.
        /// </summary>
        private const int AccountSynchronizationDocumentLifeLimitDaysDefaultValue = 14;
        /// <summary>
        /// TimeSpan(2, 0, 0) is 2 hours, 0 minutes and 0 seconds, i.e. 02:00. It is static readonly
        /// because a TimeSpan cannot be a const.
        /// </summary>
        private static readonly TimeSpan AccountSynchronizationDocumentCleanerLaunchTimedefaultValue = new TimeSpan(2, 0, 0);

        /// <summary>
        /// The default is 1, but the setter also accepts 0.
        /// </summary>
        private const int AccountRootSyncMaxPacketsCountDefaultValue = 1;
        private const int RootSyncThreadsCountDefaultValue = 5;

        #endregion

        #region Var

        /// <summary>
        /// Has no initializer, so it starts at 0, the lowest value its setter allows.
        /// </summary>
        private int requestProcessingDirPacketLimit;
        /// <summary>
        /// Every other field is initialized from its matching constant, so the empty constructor
        /// already yields a fully defaulted object. Clone relies on this before overwriting each
        /// field.
        /// </summary>
        private int port = PortDefaultValue;
        private int threadPoolSize = ThreadPoolSizeDefaultValue;
        private int requestProcessingFrequency = RequestProcessingFrequencyDefaultValue;
        private int requestProcessingPacketRecordsLimit = RequestProcessingPacketRecordsLimitDefaultValue;
        private int accountSynchronizationFrequency = AccountSynchronizationFrequencyDefaultValue;
        private int accountSynchronizationThreadPoolSize = AccountSynchronizationThreadPoolSizeDefaultValue;
        private int accountSynchronizationPacketRecordsLimit = AccountSynchronizationPacketRecordsLimitDefaultValue;
        private int accountSynchronizationDocumentLifeLimitDays = AccountSynchronizationDocumentLifeLimitDaysDefaultValue;
        private TimeSpan accountSynchronizationDocumentCleanerLaunchTime = AccountSynchronizationDocumentCleanerLaunchTimedefaultValue;
        private int accountRootSyncMaxPacketsCount = AccountRootSyncMaxPacketsCountDefaultValue;
        private int rootSyncThreadsCount = RootSyncThreadsCountDefaultValue;

        #endregion
        #region Initialize             

        /// <summary>The constructor setting up default values.</summary>
        public SynchronizationSettings()
        {
        }
        #endregion

        #region Properties

        /// <summary>Gets or sets socket port.</summary>
        public int Port
        {
            get { return this.port; }
            set
            {
                // Only the lower bound is checked: zero and negative values throw, and anything
                // larger is stored as given.
                if( value < 1 )
                {
                    // In .NET, the single string passed to this ArgumentOutOfRangeException
                    // constructor is taken as the ParamName. Every validating setter in this file
                    // passes the same CultureStrings text.
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                this.port = value;
            }
        }


        /// <summary>Gets or sets thread pool size.</summary> 
        public int ThreadPoolSize
        {
            get { return this.threadPoolSize; }
            set
            {
                // Must be at least 1, with no upper bound.
                if( value < 1 )
                {
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                this.threadPoolSize = value;
            }
        }


        /// <summary>Gets or sets file synchronization frequency in milliseconds.</summary>
        public int RequestProcessingFrequency
        {
            get { return this.requestProcessingFrequency; }
            set
            {
                // The floor is 1000 ms. This is the same one second that
                // RequestProcessingFrequencySeconds enforces with its own minimum of 1.
                if( value < 1000 )
                {
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                this.requestProcessingFrequency = value;
            }
        }


        /// <summary>Gets or sets file synchronization frequency as integer number of seconds.</summary>
        public int RequestProcessingFrequencySeconds
        {
            get
            {
                // Integer division drops sub-second parts. 60500 ms reads back as 60, and writing
                // 60 back stores 60000, so a round trip through this property can lose up to 999
                // ms.
                return this.requestProcessingFrequency / 1000;
            }
            set
            {
                if( value < 1 )
                {
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                // Writes the shared millisecond field, so 90 becomes 90000. There is no separate
                // seconds field, so the two properties always agree apart from truncation.
                this.requestProcessingFrequency = value * 1000;
            }
        }


        /// <summary>Gets or sets file synchronization ahead limit in numbers of
        /// NConvert records (firstly used for checking records number limit in packets
        /// synchronized from public MP).</summary>
        public int RequestProcessingPacketRecordsLimit
        {
            get { return this.requestProcessingPacketRecordsLimit; }
            set
            {
                // A packet must be allowed at least one record.
                if( value < 1 )
                {
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                this.requestProcessingPacketRecordsLimit = value;
            }
        }

        public int RequestProcessingDirPacketLimit
        {
            get { return this.requestProcessingDirPacketLimit; }
            set
            {
                // Zero is allowed here, matching the field's implicit default of 0, whereas the
                // records limit above requires at least 1.
                if( value < 0 )
                {
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                this.requestProcessingDirPacketLimit = value;
            }
        }

        /// <summary>Gets or sets account synchronization frequency in milliseconds.</summary>
        public int AccountSynchronizationFrequency
        {
            get { return this.accountSynchronizationFrequency; }
            set
            {
                if( value < 1000 )
                {
                    // Same one-second floor as RequestProcessingFrequency.
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                this.accountSynchronizationFrequency = value;
            }
        }


        /// <summary>Gets or sets account synchronization frequency as integer number of seconds.</summary>
        public int AccountSynchronizationFrequencySeconds
        {
            get
            {
                // Seconds view of accountSynchronizationFrequency. Integer division means 90999 ms
                // reads back as 90.
                return this.accountSynchronizationFrequency / 1000;
            }
            set
            {
                if( value < 1 )
                {
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                // 90 stores 90000 in the same millisecond field that
                // AccountSynchronizationFrequency reads.
                this.accountSynchronizationFrequency = value * 1000;
            }
        }


        /// <summary>Gets or sets account synchronization thread pool size.</summary>
        public int AccountSynchronizationThreadPoolSize
        {
            get { return this.accountSynchronizationThreadPoolSize; }
            set
            {
                if( value < 1 )
                {
                    // At least one thread, with no upper bound.
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                this.accountSynchronizationThreadPoolSize = value;
            }
        }


        public int AccountSynchronizationPacketRecordsLimit
        {
            get { return this.accountSynchronizationPacketRecordsLimit; }
            set
            {
                if( value < 1 )
                {
                    // At least one record per packet.
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                this.accountSynchronizationPacketRecordsLimit = value;
            }
        }

        public int AccountSynchronizationDocumentLifeLimitDays
        {
            get { return this.accountSynchronizationDocumentLifeLimitDays; }
            set
            {
                // Zero days is accepted; only negative counts throw.
                if( value < 0 )
                {
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                this.accountSynchronizationDocumentLifeLimitDays = value;
            }
        }

        public TimeSpan AccountSynchronizationDocumentCleanerLaunchTime
        {
            get { return this.accountSynchronizationDocumentCleanerLaunchTime; }
            // No validation: any TimeSpan, including a negative one or one longer than a day, is
            // stored as given.
            set { this.accountSynchronizationDocumentCleanerLaunchTime = value; }
        }

        public int AccountRootSyncMaxPacketsCount
        {
            get { return this.accountRootSyncMaxPacketsCount; }
            set
            {
                // Zero is accepted, unlike RootSyncThreadsCount below, which must be at least 1.
                if( value < 0 )
                {
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                this.accountRootSyncMaxPacketsCount = value;
            }
        }

        public int RootSyncThreadsCount
        {
            get { return this.rootSyncThreadsCount; }
            set
            {
                // At least one thread is required.
                if( value < 1 )
                {
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                this.rootSyncThreadsCount = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>Copies all field values to another object.</summary>
        /// <param name="target">The object to copy the filed values to.</param>
        public void CloneTo( SynchronizationSettings target )
        {
            // Throws before any assignment, so a missing target is reported as an
            // ArgumentNullException naming "target" rather than failing on the first field write.
            if( target == null )
            {
                throw new ArgumentNullException( "target" );
            }

            // Assigns the private fields directly, bypassing setter validation, so the target
            // receives exactly the values this instance holds. A field added to this class must
            // also be added here, in Equals and in GetHashCode.
            target.port = this.port;
            target.threadPoolSize = this.threadPoolSize;
            target.requestProcessingFrequency = this.requestProcessingFrequency;
            target.requestProcessingPacketRecordsLimit = this.requestProcessingPacketRecordsLimit;
            target.requestProcessingDirPacketLimit = this.requestProcessingDirPacketLimit;
            target.accountSynchronizationFrequency = this.accountSynchronizationFrequency;
            target.accountSynchronizationThreadPoolSize = this.accountSynchronizationThreadPoolSize;
            target.accountSynchronizationPacketRecordsLimit = this.accountSynchronizationPacketRecordsLimit;
            target.accountSynchronizationDocumentLifeLimitDays = this.accountSynchronizationDocumentLifeLimitDays;
            target.accountSynchronizationDocumentCleanerLaunchTime = this.accountSynchronizationDocumentCleanerLaunchTime;
            target.accountRootSyncMaxPacketsCount = this.accountRootSyncMaxPacketsCount;
            target.rootSyncThreadsCount = this.rootSyncThreadsCount;
        }


        #region ICloneable implementation        

        /// <summary>Returns the clone of the object.</summary>        
        public object Clone()
        {
            // The new instance starts with default values, which CloneTo then overwrites field by
            // field.
            SynchronizationSettings target = new SynchronizationSettings();
            this.CloneTo( target );

            return target;
        }

        /// <summary>Determines whether the specified System.Object is equal to this object.</summary>               
        public override bool Equals( object obj )
        {
            // A null argument throws ArgumentNullException instead of returning false. Callers
            // comparing against a settings object that may be null must check for null first.
            if( obj == null )
            {
                throw new ArgumentNullException( "obj" );
            }

            // The as cast makes an object of an unrelated type compare unequal rather than throw.
            SynchronizationSettings source = obj as SynchronizationSettings;

            if( source == null )
            {
                return false;
            }

            // All twelve fields must match. The TimeSpan is compared by value with ==.
            return source.port == this.port &&
                   source.threadPoolSize == this.threadPoolSize &&
                   source.requestProcessingFrequency == this.requestProcessingFrequency &&
                   source.requestProcessingPacketRecordsLimit == this.requestProcessingPacketRecordsLimit &&
                   source.requestProcessingDirPacketLimit == this.requestProcessingDirPacketLimit &&
                   source.accountSynchronizationFrequency == this.accountSynchronizationFrequency &&
                   source.accountSynchronizationThreadPoolSize == this.accountSynchronizationThreadPoolSize &&
                   source.accountSynchronizationPacketRecordsLimit == this.accountSynchronizationPacketRecordsLimit &&
                   source.accountSynchronizationDocumentLifeLimitDays == this.accountSynchronizationDocumentLifeLimitDays &&
                   source.accountSynchronizationDocumentCleanerLaunchTime == this.accountSynchronizationDocumentCleanerLaunchTime &&
                   source.accountRootSyncMaxPacketsCount == this.accountRootSyncMaxPacketsCount &&
                   source.rootSyncThreadsCount == this.rootSyncThreadsCount;
        }

        /// <summary>Returns the hash code of this object.</summary>
        public override int GetHashCode()
        {
            // Combines the field hashes with bitwise AND. Int32.GetHashCode returns the value
            // itself, so the result keeps only bits set in every hash. With the defaults, 2017 &
            // 10 is already 0, so the whole result is 0. Equal objects still get equal hashes, as
            // Equals requires.
            return this.port.GetHashCode() &
                   this.threadPoolSize.GetHashCode() &
                   this.requestProcessingFrequency.GetHashCode() &
                   this.requestProcessingPacketRecordsLimit.GetHashCode() &
                   this.requestProcessingDirPacketLimit.GetHashCode() &
                   this.accountSynchronizationFrequency.GetHashCode() &
                   this.accountSynchronizationThreadPoolSize.GetHashCode() &
                   this.accountSynchronizationPacketRecordsLimit.GetHashCode() &
                   this.accountSynchronizationDocumentLifeLimitDays.GetHashCode() &
                   this.accountSynchronizationDocumentCleanerLaunchTime.GetHashCode() &
                   this.accountRootSyncMaxPacketsCount.GetHashCode() &
                   this.rootSyncThreadsCount.GetHashCode();
        }
        #endregion
        #endregion
    }
    #endregion

    #region DbSettings

    // settings for db connection and job journal synchronization control
    [Serializable]
    public class DbSettings : ICloneable
    {
        #region Var
        
        /// <summary>
        /// Public fields rather than properties, so callers can change DbParam, SchedulerParam and
        /// ArchiveDbParam members directly without any validation.
        /// </summary>
        public Globals.DBParam DbParam;
        private string dbVersion;
        private int journalRecordsLifePeriod;
        /// <summary>
        /// Defaults to true. Unlike the other defaults of this class, it is set by an initializer
        /// rather than in the constructor.
        /// </summary>
        private bool useDBParamCompare = true;
        public Globals.ScheduleParam SchedulerParam;
        public Globals.DBParam ArchiveDbParam;
        
        #endregion
        #region Initialize

        /// <summary>The constructor setting up default values.</summary>
        public DbSettings()
        {
            // The main connection gets its type, name, location, login and password defaults here.
            // The archive connection below receives the same values from the same CultureStrings
            // members.
            this.DbParam = new Globals.DBParam();

            //db params
            this.DbParam.DBType = Globals.DBType.Access;
            this.DbParam.DBName = CultureStrings.DbDefaultName;
            this.DbParam.ServerLocation = CultureStrings.ServerDefaultLocation;
            this.DbParam.Login = CultureStrings.ServerDefaultLogin;
            this.DbParam.Password = CultureStrings.ServerDefaultPassword;

            this.dbVersion = String.Empty;
            this.journalRecordsLifePeriod = 10;

            //archive scheduler params
            this.SchedulerParam = new Globals.ScheduleParam();
            // These schedule defaults depend on the clock at construction: DayStartFrom is the
            // current moment and StartAtTime is 01:00 on today's date. Two DbSettings built at
            // different moments therefore compare unequal in Equals even with no other change.
            this.SchedulerParam.DayStartFrom = DateTime.Now;
            this.SchedulerParam.PeriodVal = 1;
            this.SchedulerParam.StartAtDay = 1;
            this.SchedulerParam.StartAtTime = new DateTime( DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 1, 0, 0 );

            //archive db params
            this.ArchiveDbParam = new Globals.DBParam();

            // The archive connection starts with exactly the same values as the main one.
            this.ArchiveDbParam.DBType = Globals.DBType.Access;
            this.ArchiveDbParam.DBName = CultureStrings.DbDefaultName;
            this.ArchiveDbParam.ServerLocation = CultureStrings.ServerDefaultLocation;
            this.ArchiveDbParam.Login = CultureStrings.ServerDefaultLogin;
            this.ArchiveDbParam.Password = CultureStrings.ServerDefaultPassword;
        }
        #endregion

        #region Properties

        /// <summary>Gets or sets DB version.</summary>
        public string DbVersion
        {
            get { return this.dbVersion; }
            set
            {
                // Null is rejected, with ArgumentOutOfRangeException rather than
                // ArgumentNullException. An empty string, the constructor default, is accepted.
                if( value == null )
                {
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                this.dbVersion = value;
            }
        }


        /// <summary>Gets or sets job journal records life period in days.</summary>
        public int JournalRecordsLifePeriod
        {
            get { return this.journalRecordsLifePeriod; }
            set
            {
                // At least one day; the constructor default is 10.
                if( value < 1 )
                {
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                this.journalRecordsLifePeriod = value;
            }
        }


        /// <summary>
        /// A plain flag with no validation. It takes part in CloneTo, Equals and GetHashCode like
        /// the other fields.
        /// </summary>
        public bool UseDBParamCompare
        {
            get { return this.useDBParamCompare; }
            set { this.useDBParamCompare = value; }
        }
        #endregion

        #region Methods

        /// <summary>Copies all field values to another object.</summary>
        /// <param name="target">The object to copy the filed values to.</param>
        public void CloneTo( DbSettings target )
        {
            if( target == null )
            {
                throw new ArgumentNullException( "target" );
            }


            // The parameter members are assigned with plain = and no new instance is built.
            // Whether the target then shares them with this instance depends on whether those
            // Globals types are classes or structs.
            target.DbParam = this.DbParam;
            target.dbVersion = this.dbVersion;
            target.journalRecordsLifePeriod = this.journalRecordsLifePeriod;

            target.SchedulerParam = this.SchedulerParam;

            target.ArchiveDbParam = this.ArchiveDbParam;

            target.useDBParamCompare = useDBParamCompare;            
        }


        #region ICloneable implementation        

        /// <summary>Returns the clone of the object.</summary>        
        public object Clone()
        {
            // The fresh instance's clock-based schedule defaults are overwritten by CloneTo, so
            // the clone compares equal to its source.
            DbSettings target = new DbSettings();
            this.CloneTo( target );

            return target;
        }

        /// <summary>Determines whether the specified System.Object is equal to this object.</summary>               
        public override bool Equals( object obj )
        {
            // Same null rule as the other settings classes: a null argument throws rather than
            // returning false.
            if( obj == null )
            {
                throw new ArgumentNullException( "obj" );
            }

            DbSettings source = obj as DbSettings;

            if( source == null )
            {
                return false;
            }
            
            // Compares the members of both DBParam values and of SchedulerParam one by one instead
            // of calling their Equals, so only the listed members decide equality. Strings are
            // compared by value with ==, and the two DateTime members by exact tick value.
            return source.DbParam.DBType == this.DbParam.DBType &&
                   source.DbParam.DBName == this.DbParam.DBName &&
                   source.DbParam.Login == this.DbParam.Login &&
                   source.DbParam.Password == this.DbParam.Password &&
                   source.DbParam.ServerLocation == this.DbParam.ServerLocation &&
                   source.dbVersion == this.dbVersion &&
                   source.journalRecordsLifePeriod == this.journalRecordsLifePeriod &&
                   source.SchedulerParam.DayStartFrom == this.SchedulerParam.DayStartFrom &&
                   source.SchedulerParam.PeriodTp == this.SchedulerParam.PeriodTp &&
                   source.SchedulerParam.PeriodVal == this.SchedulerParam.PeriodVal &&
                   source.SchedulerParam.StartAtDay == this.SchedulerParam.StartAtDay &&
                   source.SchedulerParam.StartAtTime == this.SchedulerParam.StartAtTime  &&
                   source.ArchiveDbParam.DBType == this.ArchiveDbParam.DBType &&
                   source.ArchiveDbParam.DBName == this.ArchiveDbParam.DBName &&
                   source.ArchiveDbParam.Login == this.ArchiveDbParam.Login &&
                   source.ArchiveDbParam.Password == this.ArchiveDbParam.Password &&
                   source.ArchiveDbParam.ServerLocation == this.ArchiveDbParam.ServerLocation &&
                   source.useDBParamCompare == this.useDBParamCompare;
        }

        /// <summary>Returns the hash code of this object.</summary>
        public override int GetHashCode()
        {
            // Combines hashes with bitwise AND as the other classes here do. dbVersion is not
            // included, so objects that differ only in version share a hash, while equal objects
            // still hash equally.
            return this.DbParam.GetHashCode() &
                   this.journalRecordsLifePeriod.GetHashCode() &
                   this.SchedulerParam.GetHashCode() &
                   this.ArchiveDbParam.GetHashCode() &
                   this.useDBParamCompare.GetHashCode();
        }
        #endregion
        #endregion
    }
    #endregion

    #region CommonSettings

    // common settings
    [Serializable]
    public class CommonSettings : ICloneable
    {
        #region Const

        /// <summary>
        /// 1048576 is 1024 × 1024, the bytes in one megabyte. It converts LogSize to and from
        /// LogSizeMb and is also LogSize's lower bound.
        /// </summary>
        private static readonly int bytesInMb = 1048576;

        #endregion

        #region Var

        private string systemName;
        /// <summary>
        /// systemId and logSize have initializers: 4000, and 10 × 1048576 = 10485760 bytes. The
        /// remaining value fields start at false or 0.
        /// </summary>
        private int systemId = 4000;
        private bool rootFlag;
        private bool canRootBeChanged;
        /// <summary>
        /// Stored in milliseconds; StartupDbSecondTimeout exposes the same value in seconds.
        /// </summary>
        private int startupDbTimeout;
        private int logSize = 10 * bytesInMb;
        private bool runOnStartup;

        #endregion
        #region Initialize

        /// <summary>The constructor setting up default values.</summary>
        public CommonSettings()
        {
            // The only default set in the constructor. The SystemName setter has no check, so any
            // value, including null, can replace it later.
            this.systemName = CultureStrings.SystemNameDefaultValue;
        }
        #endregion
        #region Properties        

        /// <summary>Gets or sets system name.</summary>
        public string SystemName
        {
            get { return this.systemName; }
            set { this.systemName = value; }
        }

        /// <summary>Gets or sets system id.</summary>
        public int SystemId
        {
            get { return this.systemId; }
            set
            {
                // Zero is accepted; only negative ids throw.
                if( value < 0 )
                {
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                this.systemId = value;
            }
        }


        /// <summary>Gets or sets rootFlag.</summary>
        public bool RootFlag
        {
            get { return this.rootFlag; }
            set { this.rootFlag = value; }
        }

        /// <summary>Gets or sets canRootFlagBeChanged.</summary>
        public bool CanRootBeChanged
        {
            get { return this.canRootBeChanged; }
            set { this.canRootBeChanged = value; }
        }



        /// <summary>Gets or sets startupDbTimeout in milliseconds.</summary>
        public int StartupDbTimeout
        {
            get { return this.startupDbTimeout; }
            set
            {
                // Zero, the default, is accepted; only negative values throw.
                if( value < 0 )
                {
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                this.startupDbTimeout = value;
            }
        }


        /// <summary>Gets or sets startupDbTimeout in seconds (as int).</summary>
        public decimal StartupDbSecondTimeout
        {
            get
            {
                // The division is int by int and happens before the decimal cast, so the result is
                // always whole: 1500 ms reads as 1, not 1.5.
                return (decimal)( this.startupDbTimeout / 1000 );
            }
            set
            {
                // Zero is accepted; negative values throw before any conversion.
                if( value < 0 )
                {
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                // Fractional seconds survive down to the millisecond: 1.5 stores 1500, and 0.0004
                // stores 0 because the int cast truncates. A product above int.MaxValue makes the
                // decimal-to-int cast throw OverflowException.
                this.startupDbTimeout = (int)( value * 1000 );
            }
        }


        /// <summary>Gets or sets logSize in bytes.</summary>
        public int LogSize
        {
            get { return this.logSize; }
            set
            {
                // The floor is one megabyte, 1048576 bytes, which matches LogSizeMb's minimum of
                // 1.
                if( value < CommonSettings.bytesInMb )
                {
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                this.logSize = value;
            }
        }

        /// <summary>Gets or sets logSize in megabytes (as decimal).</summary>
        public decimal LogSizeMb
        {
            get
            {
                // Integer division happens before the conversion to decimal, so the result
                // truncates: 15728640 bytes reads as 15, and 1572864 bytes reads as 1, not 1.5.
                return this.logSize / CommonSettings.bytesInMb;
            }
            set
            {
                // Exactly 1 passes. A fraction below 1 such as 0.5 throws, while 1.5 passes.
                if( value < 1 )
                {
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                // The decimal product is truncated to int, so 1.5 stores 1572864 bytes. From 2048
                // MB upward the product exceeds int.MaxValue and the cast throws
                // OverflowException.
                this.logSize = (int)( value * CommonSettings.bytesInMb );
            }
        }


        /// <summary>Gets or sets autorun flag.</summary>
        public bool RunOnStartup
        {
            get { return this.runOnStartup; }
            set { this.runOnStartup = value; }
        }
        #endregion
        #region Methods

        /// <summary>Copies all field values to another object.</summary>
        /// <param name="target">The object to copy the filed values to.</param>
        public void CloneTo( CommonSettings target )
        {
            if( target == null )
            {
                throw new ArgumentNullException( "target" );
            }

            // Copies all seven fields directly without setter checks, including canRootBeChanged.
            target.systemName = this.systemName;
            target.systemId = this.systemId;
            target.rootFlag = this.rootFlag;
            target.canRootBeChanged = this.canRootBeChanged;
            target.startupDbTimeout = this.startupDbTimeout;
            target.logSize = this.logSize;
            target.runOnStartup = this.runOnStartup;
        }

        #region ICloneable implementation        

        /// <summary>Returns the clone of the object.</summary>
        public object Clone()
        {
            // Starts with the default system name and id; CloneTo then overwrites all seven
            // fields.
            CommonSettings target = new CommonSettings();
            this.CloneTo( target );

            return target;
        }

        /// <summary>Determines whether the specified System.Object is equal to this object.</summary>               
        public override bool Equals( object obj )
        {
            // Same null rule as the other settings classes.
            if( obj == null )
            {
                throw new ArgumentNullException( "obj" );
            }

            CommonSettings source = obj as CommonSettings;

            if( source == null )
            {
                return false;
            }

            // Seven fields are compared. systemName uses string ==, so two null names count as
            // equal.
            return source.systemName == this.systemName &&
                source.systemId == this.systemId &&
                source.rootFlag == this.rootFlag &&
                   source.canRootBeChanged == this.canRootBeChanged &&
                   source.startupDbTimeout == this.startupDbTimeout &&
                   source.logSize == this.logSize &&
                   source.runOnStartup == this.runOnStartup;
        }

        /// <summary>Returns the hash code of this object.</summary>
        public override int GetHashCode()
        {
            return this.systemName.GetHashCode() &
                   this.systemId.GetHashCode() &
                   this.rootFlag.GetHashCode() &
                   this.canRootBeChanged.GetHashCode() &
                   this.startupDbTimeout.GetHashCode() &
                   this.logSize.GetHashCode() &
                   this.runOnStartup.GetHashCode();
        }
        #endregion
        #endregion
    }
    #endregion
    #region SettingsContainer

    // container for all settings groups
    [Serializable]
    public class SettingsContainer : ICloneable
    {
        #region Var

        /// <summary>
        /// These four fields are never null. The default constructor creates each group, the other
        /// constructor rejects null arguments, and nothing reassigns them afterwards.
        /// </summary>
        private CommonSettings commonSettings;
        private DbSettings dbSettings;
        private SynchronizationSettings synchronizationSettings;
        private DeliverySettings deliverySettings;
        #endregion
        #region Initialize

        /// <summary>The constructor setting up default values.</summary>
        public SettingsContainer()
        {
            this.commonSettings = new CommonSettings();
            this.dbSettings = new DbSettings();
            this.synchronizationSettings = new SynchronizationSettings();
            this.deliverySettings = new DeliverySettings();
        }

        /// <summary>The constructor setting up the given settings.</summary>
        public SettingsContainer( CommonSettings commonSettings, DbSettings dbSettings, SynchronizationSettings synchronizationSettings,
            DeliverySettings deliverySettings )
        {
            // The arguments are checked in order, so when several are null the exception names the
            // first one.
            if( commonSettings == null )
            {
                throw new ArgumentNullException( "commonSettings" );
            }
            if( dbSettings == null )
            {
                throw new ArgumentNullException( "dbSettings" );
            }
            if( synchronizationSettings == null )
            {
                throw new ArgumentNullException( "synchronizationSettings" );
            }
            if( deliverySettings == null )
            {
                throw new ArgumentNullException( "deliverySettings" );
            }

            // The given instances are stored as they are, not copied, so later changes made
            // through the caller's references show up in this container.
            this.commonSettings = commonSettings;
            this.dbSettings = dbSettings;
            this.synchronizationSettings = synchronizationSettings;
            this.deliverySettings = deliverySettings;
        }
        #endregion

        #region ICloneable implementation        

        /// <summary>Returns the clone of the object.</summary>        
        public object Clone()
        {
            // The new container already holds default groups, and CloneTo overwrites them in
            // place.
            SettingsContainer target = new SettingsContainer();
            this.CloneTo( target );

            return target;
        }


        /// <summary>
        /// Copies group by group into the target's existing group objects rather than replacing
        /// them. Code holding references to the target's groups therefore sees the new values.
        /// </summary>
        public void CloneTo( SettingsContainer target )
        {
            if( target == null )
            {
                throw new ArgumentNullException( "target" );
            }

            this.commonSettings.CloneTo( target.commonSettings );
            this.dbSettings.CloneTo( target.dbSettings );
            this.synchronizationSettings.CloneTo( target.synchronizationSettings );
            this.deliverySettings.CloneTo( target.deliverySettings );
        }

        /// <summary>Determines whether the specified System.Object is equal to this object.</summary>               
        public override bool Equals( object obj )
        {
            if( obj == null )
            {
                throw new ArgumentNullException( "obj" );
            }

            SettingsContainer source = obj as SettingsContainer;

            if( source == null )
            {
                return false;
            }

            // Delegates to each group's Equals in order and stops at the first mismatch. The
            // source's groups are never null, so the common, database and synchronization
            // comparisons never reach their null-argument throw.
            return this.commonSettings.Equals( source.commonSettings ) &&
                   this.dbSettings.Equals( source.dbSettings ) &&
                   this.synchronizationSettings.Equals( source.synchronizationSettings ) &&
                   this.deliverySettings.Equals( source.deliverySettings );
        }

        /// <summary>Returns the hash code of this object.</summary>
        public override int GetHashCode()
        {
            // Combines the groups' own hash codes with bitwise AND, so any group whose hash is 0
            // makes the whole result 0.
            return this.commonSettings.GetHashCode() &
                   this.dbSettings.GetHashCode() &
                   this.synchronizationSettings.GetHashCode() &
                   this.deliverySettings.GetHashCode();
        }

        #endregion


        /// <summary>
        /// Getters only: the groups cannot be swapped out, but changing their contents through
        /// these references changes this container.
        /// </summary>
        public CommonSettings CommonSettings
        {
            get { return this.commonSettings; }
        }

        public DbSettings DbSettings
        {
            get { return this.dbSettings; }
        }

        public SynchronizationSettings SynchronizationSettings
        {
            get { return this.synchronizationSettings; }
        }

        public DeliverySettings DeliverySettings
        {
            get { return this.deliverySettings; }
        }
    }
    #endregion
    #region UserProfile

    // user profile connection settings
    [Serializable]
    public class UserProfile : ICloneable
    {
        #region Var

        /// <summary>
        /// profileId, profileName and rootFlag are fixed at construction and exposed read-only.
        /// CloneTo is the only other code that writes them.
        /// </summary>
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
        #endregion
        #region Initialize

        /// <summary>The constructor setting up default values.</summary>
        public UserProfile( int profileId, string profileName, bool rootFlag )
        {
            // Only the name is null-checked; any id, including zero or a negative one, is
            // accepted.
            if( profileName == null )
            {
                throw new ArgumentNullException( "profileName" );
            }

            this.profileId = profileId;
            this.profileName = profileName;
            this.rootFlag = rootFlag;

            // Defaults are 1000 records, 30 s ping, 120 s reply timeout, 60 s error blocking, 3
            // reconnect attempts, 1000 ms between packets, and 0 for the packet limit.
            this.recordLimit = 1000;
            this.pingTime = 30000;
            this.replyTimeout = 120000;
            this.errorBlockingTime = 60000;
            this.reconnectLimit = 3;
            this.packetsInterval = 1000;
            this.dirPacketsLimit = 0;
        }
        #endregion
        #region Properties        

        /// <summary>Gets profile id.</summary>
        public int ProfileId
        {
            get { return this.profileId; }
        }

        /// <summary>Gets profile name.</summary>
        public string ProfileName
        {
            get { return this.profileName; }
        }

        /// <summary>Gets rootFlag.</summary>
        public bool RootFlag
        {
            get { return this.rootFlag; }
        }


        /// <summary>Gets or sets records limit.</summary>
        public int RecordLimit
        {
            get { return this.recordLimit; }
            set
            {
                if( value < 1 )
                {
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                this.recordLimit = value;
            }
        }


        /// <summary>Gets or sets socket ping time in milliseconds.</summary>
        public int PingTime
        {
            get { return this.pingTime; }
            set
            {
                if( value < 1 )
                {
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                this.pingTime = value;
            }
        }


        /// <summary>Gets or sets socket ping time as integer number of seconds.</summary>
        public int PingTimeSecond
        {
            get
            {
                // Integer division means 30500 ms reads as 30.
                return this.pingTime / 1000;
            }
            set
            {
                if( value < 1 )
                {
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                // Seconds are multiplied into the shared millisecond field, so 30 stores 30000.
                this.pingTime = value * 1000;
            }
        }


        /// <summary>Gets or sets socket reply timeout in milliseconds.</summary>
        public int ReplyTimeout
        {
            get { return this.replyTimeout; }
            set
            {
                // At least 1 ms here, whereas the seconds view below requires at least 1 s, which
                // is 1000 ms.
                if( value < 1 )
                {
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                this.replyTimeout = value;
            }
        }


        /// <summary>Gets or sets socket reply timeout in seconds (as int).</summary>
        public int ReplyTimeoutSecond
        {
            get
            {
                // Integer division means 120999 ms reads as 120.
                return this.replyTimeout / 1000;
            }
            set
            {
                if( value < 1 )
                {
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                this.replyTimeout = value * 1000;
            }
        }


        /// <summary>Gets or sets socket error blocking time in milliseconds.</summary>
        public int ErrorBlockingTime
        {
            get { return this.errorBlockingTime; }
            set
            {
                if( value < 1 )
                {
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                this.errorBlockingTime = value;
            }
        }


        /// <summary>Gets or sets socket error blocking time as int.</summary>        
        public int ErrorBlockingTimeSecond
        {
            get
            {
                // Seconds view of errorBlockingTime: 60999 ms reads as 60, and writing 60 stores
                // 60000.
                return this.errorBlockingTime / 1000;
            }
            set
            {
                if( value < 1 )
                {
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                this.errorBlockingTime = value * 1000;
            }
        }


        /// <summary>Gets or sets socket reconnect attempts limit.</summary>        
        public int ReconnectLimit
        {
            get { return this.reconnectLimit; }
            set
            {
                // At least one reconnect attempt is required.
                if( value < 1 )
                {
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                this.reconnectLimit = value;
            }
        }


        /// <summary>Gets or sets packets interval in milliseconds.</summary>
        public int PacketsInterval
        {
            get { return this.packetsInterval; }
            set
            {
                // Zero is accepted, allowing no gap between packets, while the timing properties
                // above require at least 1.
                if( value < 0 )
                {
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                this.packetsInterval = value;
            }
        }

        public int DirPacketsLimit
        {
            get { return this.dirPacketsLimit; }
            set
            {
                // Zero, the default, is accepted; only negative values throw.
                if( value < 0 )
                {
                    throw new ArgumentOutOfRangeException( CultureStrings.ParametrOutOfRange );
                }

                this.dirPacketsLimit = value;
            }
        }
        #endregion

        /// <summary>Copies all field values to another object.</summary>
        /// <param name="target">The object to copy the filed values to.</param>
        public void CloneTo( UserProfile target )
        {
            if( target == null )
            {
                throw new ArgumentNullException( "target" );
            }
            
            // Also copies the identity fields, so the target takes on this profile's id, name and
            // root flag even though the properties expose them read-only.
            target.profileId = this.profileId;
            target.profileName = this.profileName;
            target.rootFlag = this.rootFlag;
            target.recordLimit = this.recordLimit;
            target.pingTime = this.pingTime;
            target.replyTimeout = this.replyTimeout;
            target.errorBlockingTime = this.errorBlockingTime;
            target.reconnectLimit = this.reconnectLimit;
            target.packetsInterval = this.packetsInterval;
            target.dirPacketsLimit = this.dirPacketsLimit;
        }

        #region ICloneable implementation        

        /// <summary>Returns the clone of the object.</summary>        
        public object Clone()
        {
            // The constructor receives the identity values and checks the name. CloneTo then
            // copies the remaining settings and writes the identity fields again.
            UserProfile target = new UserProfile( this.profileId, this.profileName, this.rootFlag );
            this.CloneTo( target );

            return target;
        }

        /// <summary>Determines whether the specified System.Object is equal to this object.</summary>         
        public override bool Equals( object obj )
        {
            if( obj == null )
            {
                throw new ArgumentNullException( "obj" );
            }

            UserProfile source = obj as UserProfile;

            if( source == null )
            {
                return false;
            }

            // All ten fields are compared, identity included. Two profiles with the same id but
            // different timings are unequal.
            return source.profileId == this.profileId &&
                   source.profileName == this.profileName &&
                   source.rootFlag == this.rootFlag &&
                   source.recordLimit == this.recordLimit &&
                   source.pingTime == this.pingTime &&
                   source.replyTimeout == this.replyTimeout &&
                   source.errorBlockingTime == this.errorBlockingTime &&
                   source.reconnectLimit == this.reconnectLimit &&
                   source.packetsInterval == this.packetsInterval &&
                   source.dirPacketsLimit == this.dirPacketsLimit;
        }


        /// <summary>Returns the hash code of this object.</summary>
        public override int GetHashCode()
        {
            // Same bitwise AND combination as the other classes, here over all ten fields.
            return this.profileId.GetHashCode() &
                   this.profileName.GetHashCode() &
                   this.rootFlag.GetHashCode() &
                   this.recordLimit.GetHashCode() &
                   this.pingTime.GetHashCode() &
                   this.replyTimeout.GetHashCode() &
                   this.errorBlockingTime.GetHashCode() &
                   this.reconnectLimit.GetHashCode() &
                   this.packetsInterval.GetHashCode() &
                   this.dirPacketsLimit.GetHashCode();
        }
        #endregion

        /// <summary>Returns the profile name.</summary>		
        /// <returns>The profile name.</returns>
        public override string ToString()
        {
            // Returns the name alone, so a profile placed in a list or combo box displays its
            // name. The constructor rejects a null name, and the only other code that writes it is
            // CloneTo, which copies another profile's name.
            return this.profileName;
        }
    }
    #endregion
}
