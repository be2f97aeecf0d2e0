/*
 * Holds the synchronization group, checks values as they are set, and stores them as strings in
 * fixed slots 0 to 6 of the group's rows through BaseSettings.SetValue and GetValue. LoadSettings
 * parses the slots back, turning format errors and a bad address into MDSException; slots 5 and 6
 * may be empty and then mean false.
 */
using System;
using System.Data;

using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.MobileDataServer.Settings
{
    public sealed class SynchronizationSettings : BaseSettings
    {
        public const int DefaultSAreaId = 0;
        /// <summary>
        /// Profile 0 is the initial selection until LoadSettings or the setter changes it.
        /// </summary>
        internal const int UserProfile = 0;

        private int onLinePort;
        private bool synchronizationEnabled;
        private bool synchronizationRealizationDisabled;
        private bool synchronizationNewDataDisabled;
        private string dsIPAddress;
        private int dsIPPort;
        private int selectedSyncProfile;

        internal SynchronizationSettings()
        {
            selectedSyncProfile = UserProfile;
        }

        public int SelectedSyncProfile
        {
            get { return selectedSyncProfile; }
            set { selectedSyncProfile = value; }
        }

        /// <summary>
        /// Zero and negative ports throw; no upper limit is checked here.
        /// </summary>
        public int OnLinePort
        {
            get { return onLinePort; }
            set
            {
                if (value <= 0)
                    throw new ArgumentOutOfRangeException("value");

                if (onLinePort == value)
                    return;

                onLinePort = value;
            }
        }

        public bool SynchronizationEnabled
        {
            get { return synchronizationEnabled; }
            set
            {
                if (synchronizationEnabled == value)
                    return;

                synchronizationEnabled = value;
            }
        }

        public bool SynchronizationRealizationDisabled
        {
            get { return synchronizationRealizationDisabled; }
            set { synchronizationRealizationDisabled = value; }
        }

        public bool SynchronizationNewDataDisabled
        {
            get { return synchronizationNewDataDisabled; }
            set { synchronizationNewDataDisabled = value; }
        }

        /// <summary>
        /// Null throws ArgumentNullException, and text that StringHelper.ValidateIP4 rejects throws
        /// ArgumentException.
        /// </summary>
        public string DsIPAddress
        {
            get
            {
                return dsIPAddress;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                if (!StringHelper.ValidateIP4(value))
                    throw new ArgumentException("value");

                if (dsIPAddress == value)
                    return;

                dsIPAddress = value;
            }
        }

        public int DsIPPort
        {
            get { return dsIPPort; }
            set
            {
                if (value <= 0)
                    throw new ArgumentOutOfRangeException("value");

                if (dsIPPort == value)
                    return;

                dsIPPort = value;
            }
        }

        #region Load\Save

        /// <summary>
        /// Slots: 0 online port, 1 enabled, 2 address, 3 port, 4 profile, 5 and 6 the two disable
        /// flags. Booleans are written by ToString as "True" or "False", which Boolean.Parse reads
        /// back.
        /// </summary>
        internal override void SaveSettings(DataTable dt, SettingsGroup group)
        {
            SetValue(dt, (int)group, 0, onLinePort.ToString());
            SetValue(dt, (int)group, 1, synchronizationEnabled.ToString());
            SetValue(dt, (int)group, 2, dsIPAddress);
            SetValue(dt, (int)group, 3, dsIPPort.ToString());
            SetValue(dt, (int)group, 4, selectedSyncProfile.ToString());
            SetValue(dt, (int)group, 5, synchronizationRealizationDisabled.ToString());
            SetValue(dt, (int)group, 6, synchronizationNewDataDisabled.ToString());
        }

        /// <summary>
        /// Assigns the fields directly, not through the setters, so a stored port of "0" loads as 0
        /// without the range check.
        /// </summary>
        internal override void LoadSettings(DataTable dt, SettingsGroup group)
        {
            try
            {
                // Parsing goes field by field, so a FormatException leaves the earlier fields
                // already changed; a number too large for int raises OverflowException, which is
                // not converted.
                synchronizationEnabled = Boolean.Parse(GetValue(dt, (int)group, 1));
                onLinePort = Int32.Parse(GetValue(dt, (int)group, 0));
                dsIPPort = Int32.Parse(GetValue(dt, (int)group, 3));
                selectedSyncProfile = Int32.Parse(GetValue(dt, (int)group, 4));

                string value = GetValue(dt, (int)group, 5);

                // An empty or null slot means false, so tables without slots 5 and 6 still load.
                if (!string.IsNullOrEmpty(value))
                    synchronizationRealizationDisabled = Boolean.Parse(value);
                else
                    synchronizationRealizationDisabled = false;

                value = GetValue(dt, (int)group, 6);

                if (!string.IsNullOrEmpty(value))
                    synchronizationNewDataDisabled = Boolean.Parse(value);
                else
                    synchronizationNewDataDisabled = false;
            }
            catch (FormatException fe)
            {
                Log.Write(fe, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTServer.Error));
                throw new MDSException(CultureStrings.ConfigTableMalformed, fe);
            }

            // The address is read outside the try and checked after it is assigned, so an invalid
            // value throws MDSException with the field already replaced.
            dsIPAddress = GetValue(dt, (int)group, 2);

            if (!StringHelper.ValidateIP4(dsIPAddress))
                throw new MDSException(CultureStrings.ConfigTableMalformed);
        }

        #endregion
    }

}
