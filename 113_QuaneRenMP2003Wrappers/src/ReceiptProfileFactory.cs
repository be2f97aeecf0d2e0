/*
 * Holds the class-wide state of the profile factory along with database-backed helpers: listing
 * and finding cash profiles, the cache of loaded profiles, the shared device profile, device
 * driver lookup, and merging stored device parameters into defaults. Each member that reads or
 * writes the cache or opens a database takes the Guard lock. That lock is re-entrant, so the
 * overloads that open their own MPBaseMediator can call the overloads taking a database while
 * still holding it. An InitCashProfileForDevices overload must run before CashProfileForDevices is
 * read.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.Devices;


namespace QuaneRen.MP2003.Wrappers
{
	public partial class ReceiptProfileFactory
	{
		/// <summary>
		/// Maps keys from CreateCacheKey to loaded CashProfile objects; it is read and written only
		/// under Guard and emptied only by ClearProfileCache.
		/// </summary>
		private static readonly Hashtable LoadedProfiles = new Hashtable();
		private static readonly object Guard = new object();

		/// <summary>
		/// Set by either InitCashProfileForDevices overload and never reset, not even by
		/// ClearProfileCache; the getter reads it without taking Guard.
		/// </summary>
		private static bool _isCashProfileForDevicesInitialized;

        /// <summary>
        /// Opens a fresh MPBaseMediator for this one call and closes it in finally, so Close runs
        /// even when opening or reading throws.
        /// </summary>
        public static List<CashProfileInfo> LoadCashProfiles()
        {
            lock (Guard)
            {
                IMPDataBase database = new MPBaseMediator();
                try
                {
                    database.Open(null, false, false);
                    return LoadCashProfiles(database);
                }
                finally
                {
                    database.Close();
                }
            }
        }

        public static List<CashProfileInfo> LoadCashProfiles(IMPDataBase dataBase)
        {
            lock (Guard)
            {
                if (dataBase == null)
                    throw new ArgumentNullException("dataBase");

                // Only rows whose SyncConst.DelFlagField is 0 are read, and an empty result gives
                // an empty list. The name column is cast directly to string, so a DBNull name
                // throws InvalidCastException.
                var whereClause = SyncConst.DelFlagField + "=0";
                DataTable table = dataBase.GetDir(SyncConst.CashProfile.TableName, whereClause, "", "", false);
                List<CashProfileInfo> profiles = new List<CashProfileInfo>();
                foreach (DataRow row in table.Rows)
                {
                    int profileId = Convert.ToInt32(row[SyncConst.CashProfile.CashProfileId]);
                    string profileName = (string) row[SyncConst.CashProfile.CashProfileName];
                    profiles.Add(new CashProfileInfo(profileId, profileName));
                }
                return profiles;
            }
        }

        public static CashProfileInfo FindCashProfile(IMPDataBase dataBase, int profileId)
        {
            lock (Guard)
            {
                if (dataBase == null)
                    throw new ArgumentNullException("dataBase");

                // The id is formatted into the filter, so profileId 42 ends the clause with "=42".
                // With no match the method returns null; with several matches the first row wins.
                string whereClause = string.Format("{0}=0 and {1}={2}", SyncConst.DelFlagField,
                    SyncConst.CashProfile.CashProfileId, profileId);
                DataTable table = dataBase.GetDir(SyncConst.CashProfile.TableName, whereClause, "", "", false);
                if (table.Rows.Count == 0)
                    return null;

                int id = Convert.ToInt32(table.Rows[0][SyncConst.CashProfile.CashProfileId]);
                string name = (string) table.Rows[0][SyncConst.CashProfile.CashProfileName];
                return new CashProfileInfo(id, name);
            }
        }

        public static CashProfileInfo FindCashProfile(int profileId)
        {
            lock (Guard)
            {
                IMPDataBase database = new MPBaseMediator();
                try
                {
                    database.Open(null, false, false);
                    return FindCashProfile(database, profileId);
                }
                finally
                {
                    database.Close();
                }
            }
        }

        public static void ClearProfileCache()
        {
            lock (Guard)
            {
                LoadedProfiles.Clear();
            }
        }


        /// <summary>
        /// Loads the shared CashProfile singleton from the local database (its current local profile and that
        /// profile's online profile), as the wrappers of this assembly call it.
        /// </summary>
        public static void InitCashProfileForDevices(IMPDataBase dataBase, int cashProfileId)
        {
            lock (Guard)
            {
                CashProfile.GetUniqueInstance().LoadSettings(dataBase);
                // Marks the singleton ready for CashProfileForDevices only after LoadSettings
                // returns without throwing.
                _isCashProfileForDevicesInitialized = true;
            }
        }

        public static CashProfile CashProfileForDevices
        {
            get
            {
                // Throws MPException until an InitCashProfileForDevices overload has completed;
                // after that it returns the same singleton that both overloads load into.
                if (!_isCashProfileForDevicesInitialized)
                    throw new MPException("CashProfile for devices is not initialized");
                return CashProfile.GetUniqueInstance();
            }
        }

        /// <summary>
        /// Driver lookup goes straight to DeviceInfo without Guard and does not use any profile
        /// loaded here.
        /// </summary>
        public static IDevice GetDevice(DeviceType deviceType, string name)
        {
            return DeviceInfo.GetDriver(deviceType, name);
        }

        public static IDevice[] GetDevices(DeviceType deviceType)
        {
            return DeviceInfo.GetDrivers(deviceType);
        }

        private static string CreateCacheKey(int cashProfileId, int sareaId)
        {
            // The underscore keeps pairs such as (1, 23) and (12, 3) apart, giving "1_23" and
            // "12_3".
            return string.Format("{0}_{1}", cashProfileId, sareaId);
        }


        public static List<Parameter> GetDeviceParameters(List<Parameter> defaultParameters, string strParameters)
		{
			if (defaultParameters != null)
			{
			    Dictionary<int, string> parameterMap = new Dictionary<int, string>();
                foreach (string strParamdate in strParameters.Split(new[] { '\u0003' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] date = strParamdate.Split(new[] { '\u001F' }, StringSplitOptions.RemoveEmptyEntries);
                    if (date.Length != 2)
                        continue;

                    try
                    {
                        // A non-integer key, or a second entry with a key already present
                        // (Dictionary.Add throws), is logged and skipped, so the first value for a
                        // key wins.
                        parameterMap.Add(int.Parse(date[0].Trim()), date[1].Trim());
                    }
                    catch (Exception ex)
                    {
                        Log.Write(ex);
                        continue;
                    }
                }


                List<Parameter> list = new List<Parameter>();
                foreach (Parameter p in defaultParameters)
				{
					if (p != null)
					{
						list.Add((Parameter)p.Clone());
					}
				}

                foreach (Parameter p in list)
                {
                    if (p != null)
                    {
                        try
                        {
                            if (parameterMap.ContainsKey(p.Key))
                            {
                                var value = parameterMap[p.Key];
                                // String and Template parameters take the trimmed value as it is,
                                // so " abc " becomes "abc"; a blank value sets the string to
                                // empty.
                                if (p.Type == Parameter.ParametrType.String
                                    || p.Type == Parameter.ParametrType.Template)
                                {
                                    p.StringValue = string.IsNullOrEmpty(value.Trim()) ? string.Empty : value;
                                }
                                else
                                {
                                    // Other types change only when the value passes
                                    // Const.IsInteger: for example, "9600" sets IntValue to 9600.
                                    // Otherwise the default IntValue stays, and any exception from
                                    // parsing is logged with the default kept.
                                    if (!string.IsNullOrEmpty(value.Trim()) && Const.IsInteger(value))
                                    {
                                        p.IntValue = int.Parse(value);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.Write(ex);
                        }
                    }
                }
                return list;
			}
			return new List<Parameter>();
		}
	}
}
