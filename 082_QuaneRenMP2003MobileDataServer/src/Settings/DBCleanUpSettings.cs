/*
 * Holds the schedule for database clean-up and moves it to and from a settings DataTable through
 * the BaseSettings SetValue and GetValue helpers. SaveSettings writes each value as a string under
 * its SchedulerRecordKeys entry for the given group. LoadSettings reads them back through the
 * property setters, so their range checks also apply to stored data. GetScheduleParam then copies
 * the schedule fields into a ScheduleParam, leaving out ArchiveDays.
 */
using System;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

using System.Data;

namespace QuaneRen.MP2003.MobileDataServer.Settings {
    /// <summary>
    /// Database clean-up settings
    /// </summary>
    public sealed class DBCleanUpSettings : BaseSettings {

        #region Class members

        DateTime dayStartFrom;
        /// <summary>
        /// Gets and sets  start date
        /// </summary>
        public DateTime DayStartFrom {
            get { return dayStartFrom; }
            set {
                dayStartFrom = value;
            }
        }

        DateTime startAtTime;
        /// <summary>
        /// Gets and sets start time
        /// </summary>
        public DateTime StartAtTime {
            get { return startAtTime; }
            set {
                startAtTime = value;
            }
        }

        byte startAtDay;
        /// <summary>
        /// Gets and sets start day
        /// </summary>
        public byte StartAtDay {
            get { return startAtDay; }
            set {
                if (value < 0) {
                    throw new ArgumentOutOfRangeException("value");
                }
                startAtDay = value;
            }
        }

        /// <summary>
        /// Must be at least 1: the setter rejects 0, and a stored "0" makes LoadSettings fail.
        /// </summary>
        byte periodValue;
        /// <summary>
        /// Gets and sets execution period value
        /// </summary>
        public byte PeriodValue {
            get { return periodValue; }
            set {
                if (value <= 0) {
                    throw new ArgumentOutOfRangeException("value");
                }
                periodValue = value;
            }
        }

        /// <summary>
        /// Stored in the table as the enum's integer value and cast back from it on load, so
        /// renumbering the enum changes what saved rows mean.
        /// </summary>
        QuaneRen.MP2003.Globals.PeriodType periodType;
        /// <summary>
        /// Gets and sets execution period type
        /// </summary>
        public MP2003.Globals.PeriodType PeriodType {
            get { return periodType; }
            set {
                periodType = value;
            }
        }
        /// <summary>
        /// Must be at least 1. Setting the current value again returns early and leaves the field
        /// as it is.
        /// </summary>
        int archiveDays;
        /// <summary>
        /// Gets and sets archive days limit
        /// </summary>
        public Int32 ArchiveDays {
            get { return archiveDays; }       
            set {
                if (value <= 0) {
                     throw new ArgumentOutOfRangeException("value");
                }
                if (value == archiveDays) {
                    return;
                }
                archiveDays = value; 
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Internal constructor
        /// </summary>
        internal DBCleanUpSettings() {
        }
        #endregion

        #region Internal members
        /// <summary>
        /// Save settings to DB
        /// </summary>
        internal override void SaveSettings(DataTable dt, SettingsGroup group) {
            // Both DateTime values go through DateTimeHelper.ToLogDate, and LoadSettings reads
            // them back with LogToDate, so the two conversions must stay a matching pair.
            SetValue(dt, (Int32)group, (Int32)SchedulerRecordKeys.DayStartFrom, DateTimeHelper.ToLogDate(DayStartFrom));
            SetValue(dt, (Int32)group, (Int32)SchedulerRecordKeys.StartAtTime, DateTimeHelper.ToLogDate(StartAtTime));
            SetValue(dt, (Int32)group, (Int32)SchedulerRecordKeys.StartAtDay, StartAtDay.ToString());
            SetValue(dt, (Int32)group, (Int32)SchedulerRecordKeys.PeriodValue, PeriodValue.ToString());
            SetValue(dt, (Int32)group, (Int32)SchedulerRecordKeys.PeriodType, ((Int32)PeriodType).ToString());
            SetValue(dt, (Int32)group, (Int32)SchedulerRecordKeys.ArchiveDays, ArchiveDays.ToString());
        }
        /// <summary>
        /// Load settings from DB
        /// </summary>
        internal override void LoadSettings(DataTable dt, SettingsGroup group) {
            // The values are assigned one by one through the setters, so a failure part way
            // through leaves the earlier properties already changed.
            try {
                DayStartFrom = DateTimeHelper.LogToDate(GetValue(dt, (Int32)group, (Int32)SchedulerRecordKeys.DayStartFrom));
                StartAtTime = DateTimeHelper.LogToDate(GetValue(dt, (Int32)group, (Int32)SchedulerRecordKeys.StartAtTime));
                // Byte.Parse accepts only 0 to 255, so a stored "300" throws OverflowException,
                // which the catch below turns into MDSException.
                StartAtDay = Byte.Parse(GetValue(dt, (Int32)group, (Int32)SchedulerRecordKeys.StartAtDay));
                PeriodValue = Byte.Parse(GetValue(dt, (Int32)group, (Int32)SchedulerRecordKeys.PeriodValue));
                PeriodType = (MP2003.Globals.PeriodType)Int32.Parse(GetValue(dt, (Int32)group, (Int32)SchedulerRecordKeys.PeriodType));
                ArchiveDays = Int32.Parse(GetValue(dt, (Int32)group, (Int32)SchedulerRecordKeys.ArchiveDays));
            } catch (Exception exc) {
                Log.Write(exc, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(Globals.LogEventCodes.PDTServer.General));
                throw new MDSException(CultureStrings.WrongSchedulerData);
            }
        }
        #endregion

        /// <summary>
        /// Gets setting parameters in one instance of <see cref="MP2003.Globals.ScheduleParam"/>
        /// </summary>
        /// <returns>Instance</returns>
        public ScheduleParam GetScheduleParam() {
            // Only the private fields are copied, so the result reflects the values as they are at
            // the moment of the call.
            return new ScheduleParam() {
                DayStartFrom = this.dayStartFrom,
                StartAtDay = this.startAtDay,
                PeriodVal = this.periodValue,
                PeriodTp = this.periodType,
                StartAtTime = this.startAtTime,
            };
        }
    }
}
