/*
 * Fills the profile without reading the local profile tables. One in-memory local profile is
 * built, either from given numbers or from a CashProfileDataSet. It is then checked against the
 * online profiles list, and that online profile's parameters are loaded. The dataset overload
 * calls the number-based overload first, then overwrites the profile it built with the dataset
 * row, its devices, its subsystem links and its parameter values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.Devices;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.DataProviders;
using L = QuaneRen.MP2003.CashDesk.Globals.LocalDbConst;

namespace QuaneRen.MP2003.CashDesk.Globals
{
	/// <summary>
	/// Профиль кассы без локального профиля в БД: касса, которую обслуживает сервер (киоск сервера
	/// мобильных устройств, веб-шлюз), задана номерами, её параметры - онлайн-профиль.
	/// </summary>
	public partial class CashProfile
	{
		/// <summary>
		/// Профиль кассы cashDeskId торговой точки sareaId (устройств нет) с параметрами онлайн-профиля
		/// cashProfileId. Онлайн-профиля нет - MPProfileException (LocalProfly).
		/// </summary>
		public void LoadSettings(IMPDataBase db, int sareaId, int cashDeskId, int cashProfileId)
		{
			// Keeping db here makes a later SaveSettings write to this same database.
			localDB = db;
			LocalProfile local = new LocalProfile();
			// The single profile gets the fixed id 1; profileId is set to it so that Current finds
			// it.
			local.profileId = 1;
			local.profileName = cashDeskId.ToString();
			local.sareaId = sareaId;
			local.cashDeskId = cashDeskId;
			local.cashDeskExtId = cashDeskId;
			local.cashDeskName = cashDeskId.ToString();
			local.onlineProfileId = cashProfileId;
			// Replaces any profiles loaded earlier, so afterwards the list holds only this
			// profile.
			profiles = new List<LocalProfile>();
			profiles.Add(local);
			profileId = local.profileId;
			// Set before the online-profile check, so the local profile stays readable even when
			// that check throws.
			isLocalProfileInit = true;

			onlineProfiles = new List<OnlineProfile>();
			DataTable onlineTable = db.GetDir(new PrepQuery(
				"SELECT " + L.CashProfile.CashProfileId + ", " + L.CashProfile.CashProfileName + " FROM " + L.CashProfile.TableName
				+ " WHERE " + L.CashProfile.DelFlag + " = 0 ORDER BY " + L.CashProfile.CashProfileId, new QueryParamCollection()), false);
			foreach (DataRow row in onlineTable.Rows)
			{
				onlineProfiles.Add(new OnlineProfile(ToInt(row[L.CashProfile.CashProfileId]), ToStr(row[L.CashProfile.CashProfileName])));
			}
			// Only online profiles with a zero delete flag were read, so the id of a deleted
			// profile also fails here.
			if (!onlineProfiles.Exists(delegate(OnlineProfile o) { return o.ProfileId == cashProfileId; }))
			{
				throw new MPProfileException(MPProfileException.ProfileExceptionType.LocalProfly,
					string.Format(CashDeskStings.GetString(CashDeskStings.OnlineProfileNotFound), cashProfileId));
			}
			LoadOnlineParameters(db, cashProfileId);
			isOnlineProfileLoad = true;
		}
	
		/// <summary>
		/// Профиль из локального профиля localProfileId, собранного в памяти (dataSet): касса, её устройства с ролями
		/// и параметрами (вид устройства WinPrinter - принтер Windows: защита, не драйвер); онлайн-профиль - номер в
		/// GUINAME, его параметры - из CASHPROFILE db. saveSettings - локальный профиль записывается в локальную БД
		/// db; loadHall - схема зала (профиль её не хранит). Онлайн-профиля нет - MPProfileException (LocalProfly).
		/// </summary>
		public void LoadSettings(IMPDataBase db, CashProfileDataSet dataSet, int localProfileId, bool saveSettings, bool loadHall)
		{
			CashProfileDataSet.LOCALCASHPROFILERow row = null;
			// The loop does not stop at a match, so if ids repeat, the last matching row is used.
			foreach (CashProfileDataSet.LOCALCASHPROFILERow r in dataSet.LOCALCASHPROFILE.Rows)
			{
				if (r.LOCALCASHPROFILEID == localProfileId)
				{
					row = r;
				}
			}
			if (row == null)
			{
				throw new MPProfileException(MPProfileException.ProfileExceptionType.LocalProfly,
					CashDeskStings.GetString(CashDeskStings.LocalProfileNotFound));
			}
			int onlineProfileId;
			// GUINAME holds the online profile number here. Text that is not an integer becomes
			// -1, which the call below rejects unless an online profile with id -1 exists.
			if (!int.TryParse(row.GUINAME, out onlineProfileId))
			{
				onlineProfileId = -1;
			}
			// Builds profile 1 and loads the online parameters first; the lines after it give the
			// profile the id localProfileId and fill in the dataset fields.
			LoadSettings(db, row.SAREAID, row.CASHDESKID, onlineProfileId);
			LocalProfile local = Current;
			local.profileId = localProfileId;
			profileId = localProfileId;
			local.profileName = row.LOCALCASHPROFILENAME;
			local.cashDeskExtId = row.CASHDESKEXTID;
			local.cashDeskName = row.CASHDESKNAME;
			local.dataServerPath = row.DATASERVERNAME;
			local.guiName = row.GUINAME;
			local.trainingMode = row.TRAININGMODE != 0;
			local.shotDownComp = row.SHOTDOWNCOMP != 0;

			Dictionary<int, Device> byId = new Dictionary<int, Device>();
			foreach (CashProfileDataSet.LOCALCASHDEVICERow d in dataSet.LOCALCASHDEVICE.Rows)
			{
				if (d.LOCALCASHPROFILEID != localProfileId)
				{
					continue;
				}
				DeviceType type;
				// WinPrinter is not a DeviceType name, so it is mapped to Protection by hand.
				// Other names are parsed case-insensitively, and Enum.TryParse also accepts
				// numeric text.
				if (d.DEVICETYPE == "WinPrinter")
				{
					type = DeviceType.Protection;
				}
				else if (!Enum.TryParse(d.DEVICETYPE, true, out type))
				{
					throw new MPProfileException(MPProfileException.ProfileExceptionType.LocalProfly,
						string.Format(CashDeskStings.GetString(CashDeskStings.DriverNotFound), d.DEVICETYPE + " " + d.DEVICENAME));
				}
				PortType portType;
				// An unknown or empty port type does not stop the load; the device gets
				// PortType.None.
				if (!Enum.TryParse(d.PORTTYPE, true, out portType))
				{
					portType = PortType.None;
				}
				Device device = new Device(d.LOCALCASHDEVICEID, type, d.DEVICENAME, new Port(portType, d.PORTNUMBER, d.PORTADDRESS));
				local.devices.Add(device);
				byId[device.IdDevice] = device;
				// Every device is linked to CashDesk, and protection devices also to Protection,
				// so GetDevices finds them under either subsystem.
				local.subsystems.Add(new KeyValuePair<Const.Subsystems, int>(Const.Subsystems.CashDesk, device.IdDevice));
				if (type == DeviceType.Protection)
				{
					local.subsystems.Add(new KeyValuePair<Const.Subsystems, int>(Const.Subsystems.Protection, device.IdDevice));
				}
			}
			foreach (CashProfileDataSet.LOCALCASHSYSTYPERow r in dataSet.LOCALCASHSYSTYPE.Rows)
			{
				KeyValuePair<Const.Subsystems, int> printer = new KeyValuePair<Const.Subsystems, int>(Const.Subsystems.Printer, r.LOCALCASHDEVICEID);
				// Only a primary or secondary printer role for a device loaded above adds a
				// Printer link. The Contains check keeps a single link even when both roles name
				// the same device.
				if (byId.ContainsKey(r.LOCALCASHDEVICEID) && (r.LOCALCASHSYSTYPEID == "PrimaryPrinter" || r.LOCALCASHSYSTYPEID == "SecondaryPrinter")
					&& !local.subsystems.Contains(printer))
				{
					local.subsystems.Add(printer);
				}
			}
			foreach (CashProfileDataSet.LOCALCASHDEVICEPARAMRow p in dataSet.LOCALCASHDEVICEPARAM.Rows)
			{
				Device device;
				if (byId.TryGetValue(p.LOCALCASHDEVICEID, out device))
				{
					device.ParameterValues[p.LOCALCASHDEVICEPARAMKEY] = p.LOCALCASHDEVICEPARAMVALUE;
				}
			}
			// SaveSettings rewrites the local profile tables of db with this in-memory profile.
			if (saveSettings)
			{
				SaveSettings();
			}
		}
	}
}
