/*
 * Keeps the kiosk receipt settings as key/value rows in the MDSRECEIPTSETT table of a
 * DataSetSettings, and moves them between that table, the database and a Settings object. Load
 * replaces the table's rows with those read from the database. GetSettings then reads each key,
 * falls back to a default when the key is missing, and looks up the cash profile name. SetSettings
 * rewrites the table from a Settings object and Save writes the table back, so a change needs
 * SetSettings followed by Save. Database access is serialized by locking on the mediator object
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Wrappers;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.MobileDataServer.Service.Receipt
{
	class SettingsReceiptCalculation
	{   
        #region SettingStructure

        /// <summary>
        /// Plain mutable bag in which the screen-saver values stay as their stored strings.
        /// CashProfileName is filled only by GetSettings and is never written back by SetSettings.
        /// </summary>
        public class Settings
        {
            private string scrSaverShow;
            private string scrSaverPath;
            private string scrSaverTime;
            private string scrSaverInterval;
            private string turnOffScaner;

            #region Properties

            /// <summary>
            /// Null means no cash profile is configured; in the table this is stored as an empty
            /// string.
            /// </summary>
            private int? cashProfileID;

            public int? CashProfileID
            {
                get { return cashProfileID; }
                set { cashProfileID = value; }
            }

            private string cashProfileName;

            public string CashProfileName
            {
                get { return cashProfileName; }
                set { cashProfileName = value; }
            }

            public string ScrSaverShow
            {
                get { return scrSaverShow; }
                set { scrSaverShow = value; }
            }

            public string ScrSaverPath
            {
                get { return scrSaverPath; }
                set { scrSaverPath = value; }
            }

            public string ScrSaverTime
            {
                get { return scrSaverTime; }
                set { scrSaverTime = value; }
            }
            
            public string ScrSaverInterval
            {
                get { return scrSaverInterval; }
                set { scrSaverInterval = value; }
            }
            
            public string TurnOffScaner
            {
                get { return turnOffScaner; }
                set { turnOffScaner = value; }
            }

            #endregion

        }

        #endregion

        #region fields

        /// <summary>
        /// Also used as the lock object, so other code that locks the same mediator waits for Load
        /// and Save.
        /// </summary>
        private IMPDataBase baseMediator;
        private DataSetSettings settDataset;

        #endregion

        #region ctor
        public SettingsReceiptCalculation(IMPDataBase baseMediator, DataSetSettings settDataset)
        {
            this.baseMediator = baseMediator;
            this.settDataset = settDataset;
        }
        #endregion

        #region public interface

        public void Load()
        {
            LoadReceiptSett();
        }

        /// <summary>
        /// Joins a transaction already open on the mediator instead of starting its own. It commits
        /// or rolls back only a transaction it began itself, and leaves an outer transaction for
        /// its owner to end. On failure it rethrows the exception after the rollback.
        /// </summary>
        public void Save()
        {
            lock (baseMediator)
            {
                bool currentMade = false;
                try
                {
                    if (!baseMediator.InTransaction())
                    {
                        baseMediator.BeginTransaction();
                        currentMade = true;
                    }
                    baseMediator.UpdateDir(settDataset.MDSRECEIPTSETT);
                    if (currentMade)
                    {
                        baseMediator.EndTransaction(true);
                    }

                 }
                 catch (System.Exception)
                 {
                     if (currentMade) baseMediator.EndTransaction(false);
                     throw;
                 }
            }
        }

        /// <summary>
        /// Reads only the in-memory table, so Load must come first; before that, every value is its
        /// default and the cash profile is null. Example: a CashProfileIDKey row holding "7" gives
        /// CashProfileID 7 and the name found for profile 7, while an empty or missing value leaves
        /// the ID null and the name empty.
        /// </summary>
        public SettingsReceiptCalculation.Settings GetSettings()
        {
            SettingsReceiptCalculation.Settings st = new SettingsReceiptCalculation.Settings();
            st.CashProfileID = null;
            st.CashProfileName = "";

            string strParam;
            strParam = GetMDSReceiptSettParam(ServiceConst.ReceiptCalcSettDir.ScrSaverDirPathKey, ServiceConst.ReceiptCalcSettDir.ScrSaverDirPathDefault);
            st.ScrSaverPath = strParam;

            strParam = GetMDSReceiptSettParam(ServiceConst.ReceiptCalcSettDir.ScrSaverTimeKey, ServiceConst.ReceiptCalcSettDir.ScrSaverTimeDefault);
            st.ScrSaverTime = strParam;

            strParam = GetMDSReceiptSettParam(ServiceConst.ReceiptCalcSettDir.ScrSaverIntervalKey, ServiceConst.ReceiptCalcSettDir.ScrSaverIntervalDefault);
            st.ScrSaverInterval = strParam;

            strParam = GetMDSReceiptSettParam(ServiceConst.ReceiptCalcSettDir.ScrSaverShowKey, ServiceConst.ReceiptCalcSettDir.ScrSaverShowDefault);
            st.ScrSaverShow = strParam;

            strParam = GetMDSReceiptSettParam(ServiceConst.ReceiptCalcSettDir.TurnOffScanerKey, ServiceConst.ReceiptCalcSettDir.TurnOffScanerDefault);
            st.TurnOffScaner = strParam;

            strParam = GetMDSReceiptSettParam(ServiceConst.ReceiptCalcSettDir.CashProfileIDKey, "");
            // A non-numeric stored value makes Convert.ToInt32 throw FormatException instead of
            // falling back to null.
            if (strParam.Length > 0) st.CashProfileID = Convert.ToInt32(strParam);

            if (st.CashProfileID != null)
            {
                CashProfileInfo cpf = ReceiptProfileFactory.FindCashProfile(st.CashProfileID.Value);
                st.CashProfileName = cpf.ProfileName;
            }
            return st;
        }

        public void SetSettings(SettingsReceiptCalculation.Settings val)
        {
            SetReceiptSett(val);
        }

        public List<CashProfileInfo> GetCashProfileList()
        {
            return ReceiptProfileFactory.LoadCashProfiles();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Only the database read runs under the mediator lock. Clearing first means keys deleted
        /// in the database don't survive from an earlier load, and MissingSchemaAction.Ignore drops
        /// any columns the typed table doesn't define.
        /// </summary>
        private void LoadReceiptSett()
        {
            DataTable dt = null;
            lock (baseMediator)
            {
                dt = baseMediator.GetDir(settDataset.MDSRECEIPTSETT.TableName);
            }
            settDataset.MDSRECEIPTSETT.Clear();
            settDataset.Merge(dt,false,MissingSchemaAction.Ignore);
        }

        /// <summary>
        /// Clearing the table first means every key is added as a fresh row rather than edited, and
        /// any key not written here is gone from the table. A null cash profile is written as an
        /// empty string, which GetSettings reads back as null.
        /// </summary>
        private void SetReceiptSett(SettingsReceiptCalculation.Settings val)
        {
            settDataset.MDSRECEIPTSETT.Clear();
            SetMDSReceiptSettParam(ServiceConst.ReceiptCalcSettDir.ScrSaverDirPathKey, val.ScrSaverPath);
            SetMDSReceiptSettParam(ServiceConst.ReceiptCalcSettDir.ScrSaverTimeKey, val.ScrSaverTime);
            SetMDSReceiptSettParam(ServiceConst.ReceiptCalcSettDir.ScrSaverIntervalKey, val.ScrSaverInterval);
            SetMDSReceiptSettParam(ServiceConst.ReceiptCalcSettDir.ScrSaverShowKey, val.ScrSaverShow);
            SetMDSReceiptSettParam(ServiceConst.ReceiptCalcSettDir.TurnOffScanerKey, val.TurnOffScaner);
            if (val.CashProfileID == null) SetMDSReceiptSettParam(ServiceConst.ReceiptCalcSettDir.CashProfileIDKey, "");
            else SetMDSReceiptSettParam(ServiceConst.ReceiptCalcSettDir.CashProfileIDKey, val.CashProfileID.Value.ToString());
        }

        /// <summary>
        /// FindByCFGKEY looks the key up in the typed table and gives null when it is absent, and
        /// then the default is returned. A present row wins even if its value is empty.
        /// </summary>
        private string GetMDSReceiptSettParam(string paramName, string defaultVal)
        {
            string s = defaultVal;
            DataSetSettings.MDSRECEIPTSETTRow row = (DataSetSettings.MDSRECEIPTSETTRow)settDataset.MDSRECEIPTSETT.FindByCFGKEY(paramName);
            if (row != null) s = row.CFGVALUE;
            return s;
        }

        /// <summary>
        /// Updates the value in place when the key already has a row and otherwise adds a new row,
        /// so each key keeps at most one row.
        /// </summary>
        private void SetMDSReceiptSettParam(string paramName, string val)
        {
            DataSetSettings.MDSRECEIPTSETTRow row = (DataSetSettings.MDSRECEIPTSETTRow)settDataset.MDSRECEIPTSETT.FindByCFGKEY(paramName);
            if (row != null)
            {
                row.BeginEdit();
                row.CFGVALUE = val.ToString();
                row.EndEdit();
            }
            else
            {
                row = settDataset.MDSRECEIPTSETT.NewMDSRECEIPTSETTRow();
                row.CFGKEY = paramName;
                row.CFGVALUE = val;
                settDataset.MDSRECEIPTSETT.AddMDSRECEIPTSETTRow(row);
            }
        }

        #endregion
    }

    /// <summary>
    /// Immutable holder for the screen-saver options in typed form, with bools and ints instead of
    /// the strings in Settings; its values are set only through the constructor.
    /// </summary>
    public class SettingsReceiptScrSaver
    {
        private bool showScrSaver;
        private string dirFullPath = "";
        private int scrSaverTime;
        private int scrSaverInterval;
        private bool turnOffScaner;


        public bool ShowScrSaver { get { return this.showScrSaver; } }
        public int ScrSaverTime { get { return this.scrSaverTime; } }
        public int ScrSaverInterval { get { return this.scrSaverInterval; } }
        public bool TurnOffScaner { get { return this.turnOffScaner; } }
        public string DirFullPath { get { return this.dirFullPath; } }


        public SettingsReceiptScrSaver(bool showScrSaver, string dirFullPath, int scrSaverTime, int scrSaverInterval, bool turnOffScaner)
        {
            this.showScrSaver = showScrSaver;
            this.dirFullPath = dirFullPath;
            this.scrSaverTime = scrSaverTime;
            this.scrSaverInterval = scrSaverInterval;
            this.turnOffScaner = turnOffScaner;
        }
    }
}
