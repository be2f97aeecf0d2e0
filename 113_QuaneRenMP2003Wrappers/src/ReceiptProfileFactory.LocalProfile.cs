/*
 * Turns a plug-in's device settings into an in-memory CashProfileDataSet and loads a CashProfile
 * from it, either as a cached instance per profile or into the shared singleton used for devices.
 * GetProfile and InitCashProfileForDevices both call CreateLocalCashProfile under the class-wide
 * Guard lock, then hand the data set to CashProfile.LoadSettings. The builder writes one profile
 * row, one device row per configured device with a fixed id, system-type rows that give the
 * printers their roles, and parameter rows parsed from each device's delimited Settings string.
 * GetProfile stores its result in LoadedProfiles, which the other part of this class keys and
 * clears.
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
	/// <summary>
	/// The profiles built in memory from a plug-in's device settings (123, 140, 155): a CashProfileDataSet read by
	/// CashProfile.LoadSettings(db, dataSet, ...).
	/// </summary>
	public partial class ReceiptProfileFactory
	{
        /// <summary>
        /// Returns the cached CashProfile for this pair of profile and sales-area ids, and builds
        /// and loads a new one only on a cache miss. Only cashProfileId and sareaId form the key. A
        /// later call with the same pair but a different systemId, server address, device settings,
        /// database or loadHall gets the first profile unchanged until ClearProfileCache empties
        /// the cache.
        /// </summary>
        public static CashProfile GetProfile(int cashProfileId, int sareaId, int systemId, string dataServerAdress,
            DevicesSettingInfo devicesSetting, IMPDataBase dataBase, bool loadHall)
		{
            // Guard is held across lookup, build and store, so two threads asking for the same key
            // cannot both miss the cache and load it twice.
            lock (Guard)
            {
                // For example, cashProfileId 12 and sareaId 3 give the key "12_3".
                string cashKey = CreateCacheKey(cashProfileId, sareaId);
                if (LoadedProfiles.ContainsKey(cashKey))
                    return (CashProfile)LoadedProfiles[cashKey];

                var localCashProfile = CreateLocalCashProfile(cashProfileId, sareaId, systemId, dataServerAdress,
                    devicesSetting);
                var profile = new CashProfile();
                // The 1 passed here equals the LOCALCASHPROFILEID that CreateLocalCashProfile
                // gives its single profile row. The profile is stored only after LoadSettings
                // returns, so a load that throws leaves nothing cached.
                profile.LoadSettings(dataBase, localCashProfile, 1, false, loadHall);
                LoadedProfiles[cashKey] = profile;
                return profile;
            }
		}

        /// <summary>
        /// Builds the same in-memory data set as GetProfile but loads it into the CashProfile
        /// singleton, with loadHall fixed to false. Nothing is cached here, and each call reloads
        /// the singleton from the settings passed in.
        /// </summary>
        public static void InitCashProfileForDevices(IMPDataBase dataBase, int cashProfileId, int sareaId, int systemId, string dataServerAdress, DevicesSettingInfo devicesSetting)
        {
            lock (Guard)
            {
                var localCashProfile = CreateLocalCashProfile(cashProfileId, sareaId, systemId, dataServerAdress,devicesSetting);
                CashProfile.GetUniqueInstance().LoadSettings(dataBase, localCashProfile, 1, false, false);
                // The flag is set only after LoadSettings returns, so a load that throws leaves
                // CashProfileForDevices refusing access, unless an earlier call already set the
                // flag.
                _isCashProfileForDevicesInitialized = true;
            }
        }

        /// <summary>
        /// Builds a CashProfileDataSet holding one profile row with id 1 and its devices.
        /// PrinterSettings and BankTerminalSettings are read without null checks, so both must be
        /// present. The bonus, phone QR, cash QR, certificate and report printer devices are added
        /// only when their settings object is non-null. Every Settings string that is read must
        /// also be non-null, because the split happens outside the try blocks.
        /// </summary>
        private static CashProfileDataSet CreateLocalCashProfile(int profileId, int sareaId, int systemId, string dataServerAdress,
                    DevicesSettingInfo devicesSetting)
        {
            CashProfileDataSet cashProfileDataSet = new CashProfileDataSet();

            #region Создание конфигурации

            // Device ids are fixed per kind of device, 1 to 7, so a given kind always gets the
            // same LOCALCASHDEVICEID; the system-type and parameter rows below refer to devices
            // through these constants.
            const int printDeviceId = 1;

            const int bankTerminalId = 2;

            const int bonusTerminalId = 3;

            const int phoneQrTerminalId = 4;

            const int cashQrTerminalId = 5;

            const int certificateTerminalId = 6;

            const int printReportDeviceId = 7;

            // The single profile row always has id 1, and every device row below sets
            // LOCALCASHPROFILEID to the same literal 1 to belong to it.
            var profile = cashProfileDataSet.LOCALCASHPROFILE.NewLOCALCASHPROFILERow();
            profile.LOCALCASHPROFILEID = 1;
            profile.LOCALCASHPROFILENAME = "LocalCashProfile";
            profile.ISACTIVE = 1;
            // systemId fills both CASHDESKID and CASHDESKEXTID and, as text, CASHDESKNAME; the
            // profile id appears only as text in GUINAME.
            profile.CASHDESKID = systemId;
            profile.CASHDESKNAME = systemId.ToString();
            profile.GUINAME = profileId.ToString();

            profile.SAREAID = sareaId;
            profile.DATASERVERNAME = dataServerAdress;
            profile.TRAININGMODE = 0;

            profile.ASEXPLORER = 0;
            profile.SHOTDOWNCOMP = 0;
            profile.CASHDESKEXTID = systemId;
            cashProfileDataSet.LOCALCASHPROFILE.AddLOCALCASHPROFILERow(profile);

            #region добавление устройств
            // The fiscal printer row is always added and takes its name and its port type, address
            // and number from PrinterSettings; the port type is stored as the enum's ToString
            // text.
            var printDeviceRow = cashProfileDataSet.LOCALCASHDEVICE.NewLOCALCASHDEVICERow();
            printDeviceRow.LOCALCASHDEVICEID = printDeviceId;
            printDeviceRow.LOCALCASHPROFILEID = 1;
            printDeviceRow.DEVICENAME = devicesSetting.PrinterSettings.DeviceName;
            printDeviceRow.DEVICETYPE = "FiscalPrinter";
            printDeviceRow.PORTTYPE = devicesSetting.PrinterSettings.Port.Type.ToString();
            printDeviceRow.PORTADDRESS = devicesSetting.PrinterSettings.Port.IPAddress;
            printDeviceRow.PORTNUMBER = devicesSetting.PrinterSettings.Port.Number;
            cashProfileDataSet.LOCALCASHDEVICE.AddLOCALCASHDEVICERow(printDeviceRow);


            // Like the printer row, the bank terminal row is added unconditionally and reads
            // BankTerminalSettings.Port the same way.
            var bankDeviceRow = cashProfileDataSet.LOCALCASHDEVICE.NewLOCALCASHDEVICERow();
            bankDeviceRow.LOCALCASHDEVICEID = bankTerminalId;
            bankDeviceRow.LOCALCASHPROFILEID = 1;
            bankDeviceRow.DEVICENAME = devicesSetting.BankTerminalSettings.DeviceName;
            bankDeviceRow.DEVICETYPE = "BankTerminal";
            bankDeviceRow.PORTTYPE = devicesSetting.BankTerminalSettings.Port.Type.ToString();
            bankDeviceRow.PORTADDRESS = devicesSetting.BankTerminalSettings.Port.IPAddress;
            bankDeviceRow.PORTNUMBER = devicesSetting.BankTerminalSettings.Port.Number;
            cashProfileDataSet.LOCALCASHDEVICE.AddLOCALCASHDEVICERow(bankDeviceRow);

            // The bonus, phone QR, cash QR and certificate terminals are all written with
            // DEVICETYPE "BankTerminal", so only their fixed ids (3 to 6) and names tell them
            // apart in the data set.
            if (devicesSetting.BonusTerminalSettings != null)
            {
                var bonusDeviceRow = cashProfileDataSet.LOCALCASHDEVICE.NewLOCALCASHDEVICERow();
                bonusDeviceRow.LOCALCASHDEVICEID = bonusTerminalId;
                bonusDeviceRow.LOCALCASHPROFILEID = 1;
                bonusDeviceRow.DEVICENAME = devicesSetting.BonusTerminalSettings.DeviceName;
                bonusDeviceRow.DEVICETYPE = "BankTerminal";
                bonusDeviceRow.PORTTYPE = devicesSetting.BonusTerminalSettings.Port.Type.ToString();
                bonusDeviceRow.PORTADDRESS = devicesSetting.BonusTerminalSettings.Port.IPAddress;
                bonusDeviceRow.PORTNUMBER = devicesSetting.BonusTerminalSettings.Port.Number;
                cashProfileDataSet.LOCALCASHDEVICE.AddLOCALCASHDEVICERow(bonusDeviceRow);
            }

            if (devicesSetting.PhoneQrTerminalSettings != null)
            {
                var phoneQrDeviceRow = cashProfileDataSet.LOCALCASHDEVICE.NewLOCALCASHDEVICERow();
                phoneQrDeviceRow.LOCALCASHDEVICEID = phoneQrTerminalId;
                phoneQrDeviceRow.LOCALCASHPROFILEID = 1;
                phoneQrDeviceRow.DEVICENAME = devicesSetting.PhoneQrTerminalSettings.DeviceName;
                phoneQrDeviceRow.DEVICETYPE = "BankTerminal";
                phoneQrDeviceRow.PORTTYPE = devicesSetting.PhoneQrTerminalSettings.Port.Type.ToString();
                phoneQrDeviceRow.PORTADDRESS = devicesSetting.PhoneQrTerminalSettings.Port.IPAddress;
                phoneQrDeviceRow.PORTNUMBER = devicesSetting.PhoneQrTerminalSettings.Port.Number;
                cashProfileDataSet.LOCALCASHDEVICE.AddLOCALCASHDEVICERow(phoneQrDeviceRow);
            }

            if (devicesSetting.CashQrTerminalSettings != null)
            {
                var cashQrDeviceRow = cashProfileDataSet.LOCALCASHDEVICE.NewLOCALCASHDEVICERow();
                cashQrDeviceRow.LOCALCASHDEVICEID = cashQrTerminalId;
                cashQrDeviceRow.LOCALCASHPROFILEID = 1;
                cashQrDeviceRow.DEVICENAME = devicesSetting.CashQrTerminalSettings.DeviceName;
                cashQrDeviceRow.DEVICETYPE = "BankTerminal";
                cashQrDeviceRow.PORTTYPE = devicesSetting.CashQrTerminalSettings.Port.Type.ToString();
                cashQrDeviceRow.PORTADDRESS = devicesSetting.CashQrTerminalSettings.Port.IPAddress;
                cashQrDeviceRow.PORTNUMBER = devicesSetting.CashQrTerminalSettings.Port.Number;
                cashProfileDataSet.LOCALCASHDEVICE.AddLOCALCASHDEVICERow(cashQrDeviceRow);
            }

            if (devicesSetting.CertificateTerminalSettings != null)
            {
                var certificateDeviceRow = cashProfileDataSet.LOCALCASHDEVICE.NewLOCALCASHDEVICERow();
                certificateDeviceRow.LOCALCASHDEVICEID = certificateTerminalId;
                certificateDeviceRow.LOCALCASHPROFILEID = 1;
                certificateDeviceRow.DEVICENAME = devicesSetting.CertificateTerminalSettings.DeviceName;
                certificateDeviceRow.DEVICETYPE = "BankTerminal";
                certificateDeviceRow.PORTTYPE = devicesSetting.CertificateTerminalSettings.Port.Type.ToString();
                certificateDeviceRow.PORTADDRESS = devicesSetting.CertificateTerminalSettings.Port.IPAddress;
                certificateDeviceRow.PORTNUMBER = devicesSetting.CertificateTerminalSettings.Port.Number;
                cashProfileDataSet.LOCALCASHDEVICE.AddLOCALCASHDEVICERow(certificateDeviceRow);
            }

            // The report printer does not use a port from its settings: it gets DEVICETYPE
            // "WinPrinter", port type "KEYBOARD", an empty address and port number 0. Its role
            // comes from a "ReportPrinter" system-type row. Its only parameter row is key 1
            // holding the device name, because its Settings string is not parsed below.
            if (devicesSetting.PrinterReportSettings != null)
            {
                var printReportDeviceRow = cashProfileDataSet.LOCALCASHDEVICE.NewLOCALCASHDEVICERow();
                printReportDeviceRow.LOCALCASHDEVICEID = printReportDeviceId;
                printReportDeviceRow.LOCALCASHPROFILEID = 1;
                printReportDeviceRow.DEVICENAME = devicesSetting.PrinterReportSettings.DeviceName;
                printReportDeviceRow.DEVICETYPE = "WinPrinter";
                printReportDeviceRow.PORTTYPE = "KEYBOARD";
                printReportDeviceRow.PORTADDRESS = "";
                printReportDeviceRow.PORTNUMBER = 0;
                cashProfileDataSet.LOCALCASHDEVICE.AddLOCALCASHDEVICERow(printReportDeviceRow);


                var printReportSysTypeRow = cashProfileDataSet.LOCALCASHSYSTYPE.NewLOCALCASHSYSTYPERow();
                printReportSysTypeRow.LOCALCASHDEVICEID = printReportDeviceId;
                printReportSysTypeRow.LOCALCASHSYSTYPEID = "ReportPrinter";
                cashProfileDataSet.LOCALCASHSYSTYPE.AddLOCALCASHSYSTYPERow(printReportSysTypeRow);

                var parametrRow = cashProfileDataSet.LOCALCASHDEVICEPARAM.NewLOCALCASHDEVICEPARAMRow();
                parametrRow.LOCALCASHDEVICEID = printReportDeviceId;
                parametrRow.LOCALCASHDEVICEPARAMKEY = 1;
                parametrRow.LOCALCASHDEVICEPARAMVALUE = devicesSetting.PrinterReportSettings.DeviceName;
                cashProfileDataSet.LOCALCASHDEVICEPARAM.AddLOCALCASHDEVICEPARAMRow(parametrRow);

            }

            // The fiscal printer is given both the "PrimaryPrinter" and the "SecondaryPrinter"
            // role, so one device fills both. These rows are added whether or not a report printer
            // exists.
            var priRow = cashProfileDataSet.LOCALCASHSYSTYPE.NewLOCALCASHSYSTYPERow();
            priRow.LOCALCASHDEVICEID = printDeviceId;
            priRow.LOCALCASHSYSTYPEID = "PrimaryPrinter";
            cashProfileDataSet.LOCALCASHSYSTYPE.AddLOCALCASHSYSTYPERow(priRow);


            var secRow = cashProfileDataSet.LOCALCASHSYSTYPE.NewLOCALCASHSYSTYPERow();
            secRow.LOCALCASHDEVICEID = printDeviceId;
            secRow.LOCALCASHSYSTYPEID = "SecondaryPrinter";
            cashProfileDataSet.LOCALCASHSYSTYPE.AddLOCALCASHSYSTYPERow(secRow);

            #endregion

            #region Заполнение параметров устройств

            var printerParams =
                devicesSetting.PrinterSettings.Settings.Split(new[] { '\u0003' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var printerParam in printerParams)
            {
                var printerParamData =
                    printerParam.Split(new[] { '\u001F' }, StringSplitOptions.RemoveEmptyEntries);
                if (printerParamData.Length != 2) continue;
                // A key that Int32.Parse rejects, because it is not an integer or is out of range,
                // throws inside the try. The exception is logged, only that entry is lost, and the
                // rest of the string is still read.
                try
                {
                    var printerParametrRow = cashProfileDataSet.LOCALCASHDEVICEPARAM.NewLOCALCASHDEVICEPARAMRow();
                    printerParametrRow.LOCALCASHDEVICEID = printDeviceId;
                    printerParametrRow.LOCALCASHDEVICEPARAMKEY = Int32.Parse(printerParamData[0].Trim());
                    printerParametrRow.LOCALCASHDEVICEPARAMVALUE = printerParamData[1].Trim();
                    cashProfileDataSet.LOCALCASHDEVICEPARAM.AddLOCALCASHDEVICEPARAMRow(printerParametrRow);
                }
                catch (Exception ex)
                {
                    Log.Write(ex);
                }
            }

            // Bank terminal parameters are parsed the same way as the printer's and attached to
            // device id 2.
            var bankTerminalParams =
                 devicesSetting.BankTerminalSettings.Settings.Split(new[] { '\u0003' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var bankTerminalParam in bankTerminalParams)
            {
                var bankTerminalParamData =
                    bankTerminalParam.Split(new[] { '\u001F' }, StringSplitOptions.RemoveEmptyEntries);
                if (bankTerminalParamData.Length != 2) continue;
                try
                {
                    var bankTerminalParametrRow = cashProfileDataSet.LOCALCASHDEVICEPARAM.NewLOCALCASHDEVICEPARAMRow();
                    bankTerminalParametrRow.LOCALCASHDEVICEID = bankTerminalId;
                    bankTerminalParametrRow.LOCALCASHDEVICEPARAMKEY = Int32.Parse(bankTerminalParamData[0].Trim());
                    bankTerminalParametrRow.LOCALCASHDEVICEPARAMVALUE = bankTerminalParamData[1].Trim();
                    cashProfileDataSet.LOCALCASHDEVICEPARAM.AddLOCALCASHDEVICEPARAMRow(bankTerminalParametrRow);
                }
                catch (Exception ex)
                {
                    Log.Write(ex);
                }
            }

            // Each optional terminal's parameters are parsed only when its settings object exists,
            // matching the guard on its device row, so no parameter row points at a device id that
            // was never added.
            if(devicesSetting.BonusTerminalSettings != null) {
                var bonusTerminalParams =
                   devicesSetting.BonusTerminalSettings.Settings.Split(new[] { '\u0003' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var bonusTerminalParam in bonusTerminalParams)
                {
                    var bonusTerminalParamData =
                        bonusTerminalParam.Split(new[] { '\u001F' }, StringSplitOptions.RemoveEmptyEntries);
                    if (bonusTerminalParamData.Length != 2) continue;
                    try
                    {
                        var bonusTerminalParametrRow = cashProfileDataSet.LOCALCASHDEVICEPARAM.NewLOCALCASHDEVICEPARAMRow();
                        bonusTerminalParametrRow.LOCALCASHDEVICEID = bonusTerminalId;
                        bonusTerminalParametrRow.LOCALCASHDEVICEPARAMKEY = Int32.Parse(bonusTerminalParamData[0].Trim());
                        bonusTerminalParametrRow.LOCALCASHDEVICEPARAMVALUE = bonusTerminalParamData[1].Trim();
                        cashProfileDataSet.LOCALCASHDEVICEPARAM.AddLOCALCASHDEVICEPARAMRow(bonusTerminalParametrRow);
                    }
                    catch (Exception ex)
                    {
                        Log.Write(ex);
                    }
                }
            }

            if (devicesSetting.PhoneQrTerminalSettings != null) {
                var phoneQrTerminalParams =
                  devicesSetting.PhoneQrTerminalSettings.Settings.Split(new[] { '\u0003' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var phoneQrTerminalParam in phoneQrTerminalParams)
                {
                    var phoneQrTerminalParamData =
                        phoneQrTerminalParam.Split(new[] { '\u001F' }, StringSplitOptions.RemoveEmptyEntries);
                    if (phoneQrTerminalParamData.Length != 2) continue;
                    try
                    {
                        var phoneQrTerminalParametrRow = cashProfileDataSet.LOCALCASHDEVICEPARAM.NewLOCALCASHDEVICEPARAMRow();
                        phoneQrTerminalParametrRow.LOCALCASHDEVICEID = phoneQrTerminalId;
                        phoneQrTerminalParametrRow.LOCALCASHDEVICEPARAMKEY = Int32.Parse(phoneQrTerminalParamData[0].Trim());
                        phoneQrTerminalParametrRow.LOCALCASHDEVICEPARAMVALUE = phoneQrTerminalParamData[1].Trim();
                        cashProfileDataSet.LOCALCASHDEVICEPARAM.AddLOCALCASHDEVICEPARAMRow(phoneQrTerminalParametrRow);
                    }
                    catch (Exception ex)
                    {
                        Log.Write(ex);
                    }
                }
            }

            if (devicesSetting.CashQrTerminalSettings != null)
            {
                var cashQrTerminalParams =
                  devicesSetting.CashQrTerminalSettings.Settings.Split(new[] { '\u0003' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var cashQrTerminalParam in cashQrTerminalParams)
                {
                    var cashQrTerminalParamData =
                        cashQrTerminalParam.Split(new[] { '\u001F' }, StringSplitOptions.RemoveEmptyEntries);
                    if (cashQrTerminalParamData.Length != 2) continue;
                    try
                    {
                        var cashQrTerminalParametrRow = cashProfileDataSet.LOCALCASHDEVICEPARAM.NewLOCALCASHDEVICEPARAMRow();
                        cashQrTerminalParametrRow.LOCALCASHDEVICEID = cashQrTerminalId;
                        cashQrTerminalParametrRow.LOCALCASHDEVICEPARAMKEY = Int32.Parse(cashQrTerminalParamData[0].Trim());
                        cashQrTerminalParametrRow.LOCALCASHDEVICEPARAMVALUE = cashQrTerminalParamData[1].Trim();
                        cashProfileDataSet.LOCALCASHDEVICEPARAM.AddLOCALCASHDEVICEPARAMRow(cashQrTerminalParametrRow);
                    }
                    catch (Exception ex)
                    {
                        Log.Write(ex);
                    }
                }
            }

            if (devicesSetting.CertificateTerminalSettings != null)
            {
                var certificateTerminalParams =
                  devicesSetting.CertificateTerminalSettings.Settings.Split(new[] { '\u0003' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var certificateTerminalParam in certificateTerminalParams)
                {
                    var certificateTerminalParamData =
                        certificateTerminalParam.Split(new[] { '\u001F' }, StringSplitOptions.RemoveEmptyEntries);
                    if (certificateTerminalParamData.Length != 2) continue;
                    try
                    {
                        var certificateTerminalParametrRow = cashProfileDataSet.LOCALCASHDEVICEPARAM.NewLOCALCASHDEVICEPARAMRow();
                        certificateTerminalParametrRow.LOCALCASHDEVICEID = certificateTerminalId;
                        certificateTerminalParametrRow.LOCALCASHDEVICEPARAMKEY = Int32.Parse(certificateTerminalParamData[0].Trim());
                        certificateTerminalParametrRow.LOCALCASHDEVICEPARAMVALUE = certificateTerminalParamData[1].Trim();
                        cashProfileDataSet.LOCALCASHDEVICEPARAM.AddLOCALCASHDEVICEPARAMRow(certificateTerminalParametrRow);
                    }
                    catch (Exception ex)
                    {
                        Log.Write(ex);
                    }
                }
            }

            #endregion 

            #endregion

            // The rows were added without AcceptChanges, so they are returned still in the Added
            // state for the caller to pass to CashProfile.LoadSettings.
            return cashProfileDataSet;
        }
	}
}
