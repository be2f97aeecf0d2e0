/*
 * Holds the cash desk's profile as a process-wide singleton: the list of local profiles, the id of
 * the current one, the online profiles list and the current online profile's parameters.
 * LoadSettings reads all local profile tables into memory, then the online parameters. The nested
 * DevicesProfile and SubsystemsProfile classes, and the profile properties, read and edit only the
 * current local profile through Current. Edits stay in memory until SaveSettings, which needs the
 * database from an earlier LoadSettings and rewrites every local profile in one transaction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.Text.RegularExpressions;
using QuaneRen.Devices;
using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals.CashDesk;
using L = QuaneRen.MP2003.CashDesk.Globals.LocalDbConst;

namespace QuaneRen.MP2003.CashDesk.Globals
{
	/// <summary>
	/// Профиль кассы. Локальный профиль (номера кассы и торговой точки, интерфейс, устройства
	/// и подсистемы) хранится в локальной БД кассы, их может быть несколько, текущий - один.
	/// Он называет онлайн-профиль (CASHPROFILE), параметры которого (CASHPROFILEPVG/SPVG)
	/// приходят с сервера.
	/// </summary>
	public partial class CashProfile
	{
		#region Nested types

		/// <summary>
		/// Устройство локального профиля.
		/// </summary>
		[Serializable]
		public class Device
		{
			/// <summary>
			/// Unique only within one local profile; loading and saving always pair it with the
			/// profile id.
			/// </summary>
			private int idDevice;
			private DeviceType deviceType;
			private string deviceName = string.Empty;
			private Port devicePort = new Port();
			/// <summary>
			/// Cache for DeviceFriendlyName; null means the name has not been looked up yet.
			/// </summary>
			private string deviceFriendlyName;
			/// <summary>
			/// Maps a parameter key to its value as text, in the form written by Parameter.ToString
			/// and read back by SetParameterValue.
			/// </summary>
			private Dictionary<int, string> parameters = new Dictionary<int, string>();

			public Device()
			{
			}

			public Device(int idDevice, DeviceType deviceType, string deviceName, Port devicePort)
			{
				this.idDevice = idDevice;
				this.deviceType = deviceType;
				// A null name becomes an empty string and a null port becomes a new Port, so the
				// getters never return null.
				this.deviceName = deviceName == null ? string.Empty : deviceName;
				this.devicePort = devicePort == null ? new Port() : devicePort;
			}

			/// <summary>Номер устройства в профиле.</summary>
			public int IdDevice
			{
				get { return idDevice; }
			}

			public DeviceType DeviceType
			{
				get { return deviceType; }
			}

			/// <summary>Имя драйвера (DeviceInfo.GetDriver).</summary>
			public string DeviceName
			{
				get { return deviceName; }
			}

			public Port DevicePort
			{
				get { return devicePort; }
			}

			/// <summary>Имя для пользователя: имя драйвера, найденного в папке программы, иначе DeviceName.</summary>
			public string DeviceFriendlyName
			{
				get
				{
					// The name assigned below is never null, so the driver lookup runs only on the
					// first read.
					if (deviceFriendlyName == null)
					{
						string name = null;
						try
						{
							DeviceInfo info = DeviceInfo.GetDevice(deviceType, deviceName);
							if (info != null && info.DeviceDriver != null)
							{
								name = info.DeviceDriver.DeviceFriendlyName;
							}
						}
						catch (Exception)
						{
						}
						// Any failure in the lookup is ignored and the device name is shown
						// instead. This fallback is cached too, so the lookup is not tried again.
						deviceFriendlyName = string.IsNullOrEmpty(name) ? deviceName : name;
					}
					return deviceFriendlyName;
				}
			}

			/// <summary>Сохранённые значения параметров драйвера: ключ параметра - значение строкой.</summary>
			public IDictionary<int, string> ParameterValues
			{
				get { return parameters; }
			}

			/// <summary>
			/// Builds a new object instead of changing this one. The copy takes the new port, the
			/// cached name and its own copy of the parameter map, so editing the copy leaves the
			/// original's values unchanged.
			/// </summary>
			internal Device Copy(Port port)
			{
				Device copy = new Device(idDevice, deviceType, deviceName, port);
				copy.deviceFriendlyName = deviceFriendlyName;
				copy.parameters = new Dictionary<int, string>(parameters);
				return copy;
			}

			/// <summary>
			/// Sets the cached display name directly, so a device taken from another profile or
			/// from the printer list keeps its name without a driver lookup.
			/// </summary>
			internal static Device Create(int idDevice, DeviceType deviceType, string deviceName, Port port, string friendlyName)
			{
				Device device = new Device(idDevice, deviceType, deviceName, port);
				device.deviceFriendlyName = friendlyName;
				return device;
			}

			public override string ToString()
			{
				return DeviceFriendlyName;
			}
		}

		/// <summary>
		/// Онлайн-профиль кассы (строка CASHPROFILE).
		/// </summary>
		[Serializable]
		public class OnlineProfile
		{
			private int profileId;
			private string profileName;

			public OnlineProfile(int profileId, string profileName)
			{
				this.profileId = profileId;
				this.profileName = profileName;
			}

			public int ProfileId
			{
				get { return profileId; }
			}

			public string ProfileName
			{
				get { return profileName; }
			}

			/// <summary>
			/// Two profiles are equal when their ids are equal, whatever their names; the hash code
			/// is the id, to match.
			/// </summary>
			public override bool Equals(object obj)
			{
				OnlineProfile other = obj as OnlineProfile;
				return other != null && other.profileId == profileId;
			}

			public override int GetHashCode()
			{
				return profileId;
			}

			public override string ToString()
			{
				return profileName;
			}
		}

		/// <summary>
		/// Локальный профиль в списке профилей.
		/// </summary>
		public class LocalProfile
		{
			/// <summary>
			/// CashProfile reads and writes these fields directly; ProfileId and ProfileName are
			/// the only public views of them.
			/// </summary>
			internal int profileId;
			internal string profileName = string.Empty;
			internal int sareaId;
			internal int cashDeskId;
			internal int cashDeskExtId;
			internal string cashDeskName = string.Empty;
			internal string dataServerPath = string.Empty;
			/// <summary>
			/// -1 means no online profile. SaveProfile writes it as NULL, and LoadSettings reads
			/// NULL back as -1.
			/// </summary>
			internal int onlineProfileId = -1;
			internal string guiName = string.Empty;
			internal int selfServiceHallId;
			internal int selfServicePlaceId;
			internal bool trainingMode;
			internal bool shotDownComp;
			internal List<Device> devices = new List<Device>();
			/// <summary>
			/// Pairs of a subsystem and a device id. One device may appear under several
			/// subsystems; SubsystemsProfile.AddDevice adds each pair only once.
			/// </summary>
			internal List<KeyValuePair<Const.Subsystems, int>> subsystems = new List<KeyValuePair<Const.Subsystems, int>>();

			public int ProfileId
			{
				get { return profileId; }
			}

			public string ProfileName
			{
				get { return profileName; }
			}

			public override string ToString()
			{
				return profileName;
			}
		}

		/// <summary>
		/// Зал кассы (ресторанный режим).
		/// </summary>
		[Serializable]
		public class Hall
		{
			private int hallNumber;

			public Hall(int hallNumber)
			{
				this.hallNumber = hallNumber;
			}

			public int HallNumber
			{
				get { return hallNumber; }
			}
		}

		/// <summary>
		/// Место (стол) зала.
		/// </summary>
		[Serializable]
		public class Place
		{
			private int placeNumber;

			public Place(int placeNumber)
			{
				this.placeNumber = placeNumber;
			}

			public int PlaceNumber
			{
				get { return placeNumber; }
			}
		}

		/// <summary>
		/// Устройства текущего локального профиля.
		/// </summary>
		public class DevicesProfile
		{
			/// <summary>
			/// Holds no device data of its own. Every call goes through owner.Current, so switching
			/// the current profile changes what it returns.
			/// </summary>
			private CashProfile owner;

			internal DevicesProfile(CashProfile owner)
			{
				this.owner = owner;
			}

			private List<Device> List
			{
				get
				{
					LocalProfile current = owner.Current;
					// Without a current profile this is a new empty list. Reads then return
					// nothing and anything added to it would be lost, so Add checks Current
					// itself.
					return current == null ? new List<Device>() : current.devices;
				}
			}

			/// <summary>Все устройства профиля.</summary>
			public Device[] Devices
			{
				// Returns an array copy; later adds and deletes do not change an array already
				// handed out.
				get { return List.ToArray(); }
			}

			/// <summary>Устройство по номеру или null.</summary>
			public Device this[int idDevice]
			{
				get { return List.Find(delegate(Device d) { return d.IdDevice == idDevice; }); }
			}

			/// <summary>
			/// Returns one above the highest id in the current profile, e.g. ids 1 and 4 give 5,
			/// and an empty profile gives 1. Ids below the maximum that were freed by deletion are
			/// not reused.
			/// </summary>
			private int NextId()
			{
				int id = 0;
				foreach (Device d in List)
				{
					id = Math.Max(id, d.IdDevice);
				}
				return id + 1;
			}

			private Device Add(Device device)
			{
				if (owner.Current == null)
				{
					throw new MPProfileException(MPProfileException.ProfileExceptionType.LocalProfly, CashDeskStings.GetString(CashDeskStings.LocalProfileNotFound));
				}
				List.Add(device);
				return device;
			}

			/// <summary>Добавляет в профиль драйвер name на порту port.</summary>
			public Device AddDevice(DeviceType deviceType, string name, Port port)
			{
				// NextId runs before Add checks for a profile; with no current profile Add throws
				// and the id is discarded.
				return Add(new Device(NextId(), deviceType, name, port));
			}

			/// <summary>Добавляет в профиль копию устройства device (другого профиля или списка
			/// принтеров Windows) под новым номером, с параметрами parameters.</summary>
			public Device AddDevice(Device device, Parameter[] parameters)
			{
				// The device takes a new id in this profile, so a source id from another profile
				// or a negative printer id is not kept. The source's port object is passed on as
				// is.
				Device added = Device.Create(NextId(), device.DeviceType, device.DeviceName, device.DevicePort, device.DeviceFriendlyName);
				// Create starts the device with no parameter values, so only the parameters given
				// here are stored.
				SetValues(added, parameters);
				return Add(added);
			}

			/// <summary>Удаляет устройство из профиля и из его подсистем.</summary>
			public void DeleteDevice(int idDevice)
			{
				LocalProfile current = owner.Current;
				if (current == null)
				{
					return;
				}
				// Removing the subsystem links as well leaves no pair pointing at the deleted id;
				// an unknown id changes nothing.
				current.devices.RemoveAll(delegate(Device d) { return d.IdDevice == idDevice; });
				current.subsystems.RemoveAll(delegate(KeyValuePair<Const.Subsystems, int> s) { return s.Value == idDevice; });
			}

			/// <summary>Меняет порт и параметры устройства.</summary>
			public void EditDevice(int idDevice, Port port, Parameter[] parameters)
			{
				List<Device> list = List;
				int index = list.FindIndex(delegate(Device d) { return d.IdDevice == idDevice; });
				if (index < 0)
				{
					return;
				}
				// The device is replaced by a changed copy rather than edited in place, so Device
				// objects or arrays obtained earlier keep their old port and values.
				Device edited = list[index].Copy(port);
				SetValues(edited, parameters);
				list[index] = edited;
			}

			/// <summary>
			/// Параметры драйвера driverParameters (копии) со значениями, сохранёнными для устройства.
			/// </summary>
			public Parameter[] GetDeviceParameters(int idDevice, Parameter[] driverParameters)
			{
				if (driverParameters == null)
				{
					return new Parameter[0];
				}
				// Null when the id is unknown; every parameter then keeps the driver's default
				// value.
				Device device = this[idDevice];
				Parameter[] result = new Parameter[driverParameters.Length];
				for (int i = 0; i < driverParameters.Length; i++)
				{
					// The copies are filled in, so the driver's own parameter definitions stay
					// unchanged; a key with no stored value keeps the copy's value.
					result[i] = driverParameters[i].Copy();
					string value;
					if (device != null && device.ParameterValues.TryGetValue(result[i].Key, out value))
					{
						// Text that does not parse for the parameter's type leaves the copied
						// value unchanged; see SetParameterValue.
						SetParameterValue(result[i], value);
					}
				}
				return result;
			}

			/// <summary>
			/// Принтеры Windows (для подсистемы защиты); под Mono - принтеры CUPS, если есть.
			/// </summary>
			public static Device[] GetWinPrinters()
			{
				List<Device> printers = new List<Device>();
				try
				{
					int i = 0;
					foreach (string name in PrinterSettings.InstalledPrinters)
					{
						// The predecrement gives ids -1, -2 and so on, which never equal the
						// positive ids NextId assigns. AddDevice(Device, Parameter[]) gives a
						// printer a real id when it is added to the profile.
						printers.Add(Device.Create(--i, DeviceType.Protection, name, new Port(), name));
					}
				}
				catch (Exception ex)
				{
					// A failure while listing printers is logged, and the printers found so far
					// are returned.
					Log.Write(ex, null);
				}
				return printers.ToArray();
			}

			private static void SetValues(Device device, Parameter[] parameters)
			{
				// Cleared first, so keys missing from parameters are dropped; null parameters
				// leave the device with no stored values.
				device.ParameterValues.Clear();
				if (parameters == null)
				{
					return;
				}
				foreach (Parameter p in parameters)
				{
					// Stored as Parameter.ToString text; SetParameterValue parses it back when the
					// values are applied to driver parameters.
					device.ParameterValues[p.Key] = p.ToString();
				}
			}
		}

		/// <summary>
		/// Подсистемы текущего локального профиля и их устройства.
		/// </summary>
		public class SubsystemsProfile
		{
			private CashProfile owner;

			internal SubsystemsProfile(CashProfile owner)
			{
				this.owner = owner;
			}

			/// <summary>
			/// Устройства подсистемы; для Const.Subsystems.CashDesk - устройства всех подсистем кассы.
			/// </summary>
			public Device[] GetDevices(Const.Subsystems subsystem)
			{
				List<Device> result = new List<Device>();
				LocalProfile current = owner.Current;
				if (current == null)
				{
					return result.ToArray();
				}
				foreach (KeyValuePair<Const.Subsystems, int> s in current.subsystems)
				{
					// CashDesk acts as a wildcard: every pair passes, and the result holds each
					// linked device once. For example, a printer linked to both Printer and
					// CashDesk appears once.
					if (subsystem != Const.Subsystems.CashDesk && s.Key != subsystem)
					{
						continue;
					}
					// Looks the id up in the current profile; a pair whose device no longer exists
					// yields null and is skipped.
					Device device = owner.Devices[s.Value];
					// Contains compares Device references, because Device does not override
					// Equals.
					if (device != null && !result.Contains(device))
					{
						result.Add(device);
					}
				}
				return result.ToArray();
			}

			/// <summary>Закрепляет устройство профиля за подсистемой (повторно - не добавляется).</summary>
			public void AddDevice(int idDevice, Const.Subsystems subsystem)
			{
				LocalProfile current = owner.Current;
				if (current == null)
				{
					return;
				}
				// KeyValuePair compares by key and value, so the Contains check stops an identical
				// link from being added twice. The device id is not checked against the device
				// list.
				KeyValuePair<Const.Subsystems, int> pair = new KeyValuePair<Const.Subsystems, int>(subsystem, idDevice);
				if (!current.subsystems.Contains(pair))
				{
					current.subsystems.Add(pair);
				}
			}

			/// <summary>Убирает устройство из подсистемы.</summary>
			public void DeleteDevice(int idDevice, Const.Subsystems subsystem)
			{
				LocalProfile current = owner.Current;
				if (current != null)
				{
					// Removes the first matching pair; with no current profile or no such pair,
					// nothing changes.
					current.subsystems.Remove(new KeyValuePair<Const.Subsystems, int>(subsystem, idDevice));
				}
			}
		}

		/// <summary>
		/// Параметры онлайн-профиля: CASHPROFILEPVG (CashPvg) и CASHPROFILESPVG (CashSPvg).
		/// </summary>
		public class ProfileParameters
		{
			/// <summary>
			/// Keys are enum values cast from the stored integer keys; a key missing here means the
			/// parameter is not set for the online profile.
			/// </summary>
			private Dictionary<CashPvg, int> pvg = new Dictionary<CashPvg, int>();
			private Dictionary<CashSPvg, string> spvg = new Dictionary<CashSPvg, string>();
			private Dictionary<CashBPvg, byte[]> bpvg = new Dictionary<CashBPvg, byte[]>();

			internal void Load(Dictionary<CashPvg, int> pvg, Dictionary<CashSPvg, string> spvg)
			{
				this.pvg = pvg;
				this.spvg = spvg;
				// Binary parameters are reset here, so LoadBinary must follow Load for them to be
				// available.
				this.bpvg = new Dictionary<CashBPvg, byte[]>();
			}

			internal void LoadBinary(Dictionary<CashBPvg, byte[]> bpvg)
			{
				this.bpvg = bpvg;
			}

			/// <summary>Двоичный параметр (CASHPROFILEBPVG) или null, если не задан.</summary>
			public byte[] GetBinaryParameter(CashBPvg key)
			{
				byte[] value;
				return bpvg.TryGetValue(key, out value) ? value : null;
			}

			/// <summary>Логический параметр: задан и не 0.</summary>
			public bool this[CashPvg key]
			{
				get
				{
					int value;
					// Missing and 0 both read as false; any other number, e.g. 2, reads as true.
					return pvg.TryGetValue(key, out value) && value != 0;
				}
			}

			/// <summary>Числовой параметр или null, если не задан.</summary>
			public int? GetNumberParameter(CashPvg key)
			{
				int value;
				if (pvg.TryGetValue(key, out value))
				{
					return value;
				}
				// Tells a parameter set to 0 apart from one that is absent, which GetIntParameter
				// cannot do.
				return null;
			}

			/// <summary>Числовой параметр; не задан - 0.</summary>
			public int GetIntParameter(CashPvg key)
			{
				int value;
				return pvg.TryGetValue(key, out value) ? value : 0;
			}

			/// <summary>Строковый параметр; не задан - пустая строка.</summary>
			public string GetStringParameter(CashSPvg key)
			{
				string value;
				// A missing key and a stored null both give an empty string, so callers never
				// receive null.
				return spvg.TryGetValue(key, out value) && value != null ? value : string.Empty;
			}

			/// <summary>Число знаков, до которого округляется скидка (CashPvg.NumberCountForRoundDiscount; не задан - 0).</summary>
			public int NumberCountForRoundDiscount
			{
				get { return GetIntParameter(CashPvg.NumberCountForRoundDiscount); }
			}

			/// <summary>Тайм-аут сервера приложений, с (CashPvg.AppServerTimeOut; не задан - 10).</summary>
			public int AppServerTimeOut
			{
				// Only a missing value gives 10; a stored 0 returns 0.
				get { return GetNumberParameter(CashPvg.AppServerTimeOut) ?? 10; }
			}

			/// <summary>Пароль администратора кассы.</summary>
			public string AdminPassword
			{
				get { return GetStringParameter(CashSPvg.AdminPassword); }
			}

			/// <summary>Имя библиотеки скидок (IDiscount).</summary>
			public string DiscountName
			{
				get { return GetStringParameter(CashSPvg.DiscountName); }
			}

			/// <summary>Маски дисконтных карт.</summary>
			public string DiscountMask
			{
				get { return GetStringParameter(CashSPvg.DiscountMask); }
			}

			/// <summary>Адрес службы удалённого администрирования.</summary>
			public string RemoteAdminServicePath
			{
				get { return GetStringParameter(CashSPvg.RemoteAdminServicePath); }
			}

			/// <summary>Выражение кода маркировки (группы gtin ...) или null.</summary>
			public Regex SiRegex
			{
				// A new Regex is built on every read. An empty parameter gives null, and an
				// invalid pattern makes the Regex constructor throw ArgumentException.
				get { return ToRegex(GetStringParameter(CashSPvg.RegexSi)); }
			}

			/// <summary>Выражение УКЗ или null.</summary>
			public Regex UkzRegex
			{
				get { return ToRegex(GetStringParameter(CashSPvg.RegexUKZ)); }
			}

			/// <summary>Валюты (коды), курс которых задан за 10 единиц (CashSPvg.RatePer10: коды через любой разделитель).</summary>
			public List<int> CurrencyPer10
			{
				get { return ToIds(GetStringParameter(CashSPvg.RatePer10)); }
			}

			/// <summary>Валюты (коды), курс которых задан за 100 единиц (CashSPvg.RatePer100).</summary>
			public List<int> CurrencyPer100
			{
				get { return ToIds(GetStringParameter(CashSPvg.RatePer100)); }
			}

			private static List<int> ToIds(string list)
			{
				List<int> ids = new List<int>();
				// Each run of digits is one code and every other character separates them, e.g.
				// "12; 34,56" gives 12, 34 and 56. A run too large for int makes int.Parse throw
				// OverflowException.
				foreach (Match match in Regex.Matches(list, "[0-9]+"))
				{
					ids.Add(int.Parse(match.Value));
				}
				return ids;
			}

			private static Regex ToRegex(string pattern)
			{
				// A null or empty pattern means the expression is not configured.
				return string.IsNullOrEmpty(pattern) ? null : new Regex(pattern);
			}
		}

		#endregion

		/// <summary>
		/// Created lazily under the sync lock by GetUniqueInstance.
		/// </summary>
		private static CashProfile uniqueInstance;
		private static readonly object sync = new object();

		/// <summary>
		/// The database from the last LoadSettings; SaveSettings writes back into it and throws
		/// while it is null.
		/// </summary>
		private IMPDataBase localDB;
		private List<LocalProfile> profiles = new List<LocalProfile>();
		private List<OnlineProfile> onlineProfiles = new List<OnlineProfile>();
		/// <summary>
		/// -1 means there is no current local profile; Current then returns null.
		/// </summary>
		private int profileId = -1;
		/// <summary>
		/// Both flags are cleared at the start of LoadSettings and set only as each stage
		/// completes, so after a failed load they show how far it got.
		/// </summary>
		private bool isLocalProfileInit = false;
		private bool isOnlineProfileLoad = false;
		private bool isRunLicensePks = false;
		private bool isSuncLockNewData = false;
		private readonly DevicesProfile devices;
		private readonly SubsystemsProfile subsystems;
		/// <summary>
		/// Created once and reloaded in place, so references to Parameters stay valid across
		/// LoadSettings calls.
		/// </summary>
		private readonly ProfileParameters parameters = new ProfileParameters();

		public CashProfile()
		{
			// Both views keep a reference to this instance and read its current profile on each
			// call.
			devices = new DevicesProfile(this);
			subsystems = new SubsystemsProfile(this);
		}

		public static CashProfile GetUniqueInstance()
		{
			lock (sync)
			{
				if (uniqueInstance == null)
				{
					uniqueInstance = new CashProfile();
				}
				return uniqueInstance;
			}
		}

		private LocalProfile Current
		{
			// A linear search by id on every access; returns null when profileId is -1 or names a
			// removed profile.
			get { return profiles.Find(delegate(LocalProfile p) { return p.profileId == profileId; }); }
		}

		private LocalProfile CurrentOrEmpty
		{
			// Lets getters return defaults instead of throwing: empty strings, zero numbers, false
			// flags and online profile -1. The fresh object is never stored, so setters cannot use
			// it.
			get { return Current ?? new LocalProfile(); }
		}

		#region Load / Save

		/// <summary>
		/// Загружает из локальной БД локальные профили, текущий профиль с его устройствами и
		/// подсистемами и параметры его онлайн-профиля. Нет текущего локального профиля или его
		/// онлайн-профиля - MPProfileException (LocalProfly): профиль задают в настройках.
		/// </summary>
		public void LoadSettings(IMPDataBase db)
		{
			// Everything is reset first, so a failed query or check below leaves no data from an
			// earlier load mixed with the new one.
			localDB = db;
			isLocalProfileInit = false;
			isOnlineProfileLoad = false;
			profiles = new List<LocalProfile>();
			onlineProfiles = new List<OnlineProfile>();
			profileId = -1;
			// Cleared so that Parameters reads as unset until LoadOnlineParameters succeeds.
			parameters.Load(new Dictionary<CashPvg, int>(), new Dictionary<CashSPvg, string>());

			// All tables are read before any row is processed; if any query fails, the load ends
			// with the profile lists still empty.
			DataTable profileTable = db.GetDir(new PrepQuery(
				"SELECT * FROM " + L.LocalProfile.TableName + " ORDER BY " + L.LocalProfile.ProfileId, new QueryParamCollection()), false);
			DataTable deviceTable = db.GetDir(new PrepQuery(
				"SELECT * FROM " + L.LocalDevice.TableName + " ORDER BY " + L.LocalDevice.ProfileId + ", " + L.LocalDevice.DeviceId, new QueryParamCollection()), false);
			DataTable paramTable = db.GetDir(new PrepQuery(
				"SELECT * FROM " + L.LocalDeviceParam.TableName, new QueryParamCollection()), false);
			DataTable subsystemTable = db.GetDir(new PrepQuery(
				"SELECT * FROM " + L.LocalSubsystem.TableName + " ORDER BY " + L.LocalSubsystem.ProfileId + ", " + L.LocalSubsystem.Subsystem + ", " + L.LocalSubsystem.DeviceId, new QueryParamCollection()), false);
			DataTable onlineTable = db.GetDir(new PrepQuery(
				"SELECT " + L.CashProfile.CashProfileId + ", " + L.CashProfile.CashProfileName + " FROM " + L.CashProfile.TableName
				+ " WHERE " + L.CashProfile.DelFlag + " = 0 ORDER BY " + L.CashProfile.CashProfileId, new QueryParamCollection()), false);

			Dictionary<int, LocalProfile> byId = new Dictionary<int, LocalProfile>();
			foreach (DataRow row in profileTable.Rows)
			{
				LocalProfile p = new LocalProfile();
				p.profileId = ToInt(row[L.LocalProfile.ProfileId]);
				p.profileName = ToStr(row[L.LocalProfile.ProfileName]);
				p.sareaId = ToInt(row[L.LocalProfile.SareaId]);
				p.cashDeskId = ToInt(row[L.LocalProfile.CashDeskId]);
				p.cashDeskExtId = ToInt(row[L.LocalProfile.CashDeskExtId]);
				p.cashDeskName = ToStr(row[L.LocalProfile.CashDeskName]);
				p.dataServerPath = ToStr(row[L.LocalProfile.DataServerPath]);
				// NULL means no online profile and becomes -1; the other columns go through ToInt,
				// where NULL becomes 0.
				p.onlineProfileId = row[L.LocalProfile.CashProfileId] == DBNull.Value ? -1 : ToInt(row[L.LocalProfile.CashProfileId]);
				p.guiName = ToStr(row[L.LocalProfile.GUIName]);
				p.selfServiceHallId = ToInt(row[L.LocalProfile.SelfServiceHallId]);
				p.selfServicePlaceId = ToInt(row[L.LocalProfile.SelfServicePlaceId]);
				p.trainingMode = ToInt(row[L.LocalProfile.TrainingMode]) != 0;
				p.shotDownComp = ToInt(row[L.LocalProfile.ShutDownComp]) != 0;
				profiles.Add(p);
				byId[p.profileId] = p;
				// If several rows are flagged current, the last one in id order wins. If none is
				// flagged, profileId stays -1 and the check below throws.
				if (ToInt(row[L.LocalProfile.IsCurrent]) != 0)
				{
					profileId = p.profileId;
				}
			}

			Dictionary<string, Device> deviceByKey = new Dictionary<string, Device>();
			foreach (DataRow row in deviceTable.Rows)
			{
				LocalProfile p;
				if (!byId.TryGetValue(ToInt(row[L.LocalDevice.ProfileId]), out p))
				{
					// Devices of profiles missing from the profile table are skipped.
					continue;
				}
				// The stored integers are cast to the enums without a check, so a value outside an
				// enum still loads as that number.
				Port port = new Port((PortType)ToInt(row[L.LocalDevice.PortType]), ToInt(row[L.LocalDevice.PortNumber]),
					ToStr(row[L.LocalDevice.PortAddress]));
				Device device = new Device(ToInt(row[L.LocalDevice.DeviceId]), (DeviceType)ToInt(row[L.LocalDevice.DeviceType]),
					ToStr(row[L.LocalDevice.DeviceName]), port);
				p.devices.Add(device);
				// The key combines profile id and device id, e.g. "2:3" for device 3 of profile 2,
				// because device ids can repeat across profiles.
				deviceByKey[p.profileId + ":" + device.IdDevice] = device;
			}
			foreach (DataRow row in paramTable.Rows)
			{
				Device device;
				if (deviceByKey.TryGetValue(ToInt(row[L.LocalDeviceParam.ProfileId]) + ":" + ToInt(row[L.LocalDeviceParam.DeviceId]), out device))
				{
					// Parameters of unknown devices are dropped; a repeated key keeps the last
					// value read.
					device.ParameterValues[ToInt(row[L.LocalDeviceParam.ParamKey])] = ToStr(row[L.LocalDeviceParam.ParamValue]);
				}
			}
			foreach (DataRow row in subsystemTable.Rows)
			{
				LocalProfile p;
				if (byId.TryGetValue(ToInt(row[L.LocalSubsystem.ProfileId]), out p))
				{
					// Links are added as they are read, without checking that the device exists;
					// GetDevices skips missing devices later.
					p.subsystems.Add(new KeyValuePair<Const.Subsystems, int>((Const.Subsystems)ToInt(row[L.LocalSubsystem.Subsystem]),
						ToInt(row[L.LocalSubsystem.DeviceId])));
				}
			}
			foreach (DataRow row in onlineTable.Rows)
			{
				onlineProfiles.Add(new OnlineProfile(ToInt(row[L.CashProfile.CashProfileId]), ToStr(row[L.CashProfile.CashProfileName])));
			}
			// Set before the checks below, so the profile list can be used to choose or create a
			// profile even when the load then throws.
			isLocalProfileInit = true;

			LocalProfile current = Current;
			if (current == null)
			{
				throw new MPProfileException(MPProfileException.ProfileExceptionType.LocalProfly,
					CashDeskStings.GetString(CashDeskStings.LocalProfileNotFound));
			}
			// Also fails when the current profile has no online profile (-1) or names one marked
			// deleted, since only rows with delete flag 0 were read.
			if (!onlineProfiles.Exists(delegate(OnlineProfile o) { return o.ProfileId == current.onlineProfileId; }))
			{
				throw new MPProfileException(MPProfileException.ProfileExceptionType.LocalProfly,
					string.Format(CashDeskStings.GetString(CashDeskStings.OnlineProfileNotFound), current.onlineProfileId));
			}

			// Runs only after both checks pass; isOnlineProfileLoad becomes true only if this
			// returns normally.
			LoadOnlineParameters(db, current.onlineProfileId);
			isOnlineProfileLoad = true;
		}

		private void LoadOnlineParameters(IMPDataBase db, int cashProfileId)
		{
			QueryParamCollection pvgParams = new QueryParamCollection();
			// The profile id is passed as the :PROFILEID bind parameter, not spliced into the SQL
			// text.
			pvgParams.Add(new QueryParam(L.CashProfilePvg.TableName, L.CashProfilePvg.CashProfileId, "PROFILEID", cashProfileId));
			DataTable pvgTable = db.GetDir(new PrepQuery(
				"SELECT " + L.CashProfilePvg.CashProfilePvgKey + ", " + L.CashProfilePvg.CashProfilePvgValue + " FROM " + L.CashProfilePvg.TableName
				+ " WHERE " + L.CashProfilePvg.CashProfileId + " = :PROFILEID AND " + L.CashProfilePvg.DelFlag + " = 0", pvgParams), false);

			QueryParamCollection spvgParams = new QueryParamCollection();
			spvgParams.Add(new QueryParam(L.CashProfileSPvg.TableName, L.CashProfileSPvg.CashProfileId, "PROFILEID", cashProfileId));
			DataTable spvgTable = db.GetDir(new PrepQuery(
				"SELECT " + L.CashProfileSPvg.CashProfileSPvgKey + ", " + L.CashProfileSPvg.CashProfileSPvgValue + " FROM " + L.CashProfileSPvg.TableName
				+ " WHERE " + L.CashProfileSPvg.CashProfileId + " = :PROFILEID AND " + L.CashProfileSPvg.DelFlag + " = 0", spvgParams), false);

			Dictionary<CashPvg, int> pvg = new Dictionary<CashPvg, int>();
			foreach (DataRow row in pvgTable.Rows)
			{
				// Duplicate keys overwrite each other, so the last row read wins; a NULL value
				// becomes 0 through ToInt.
				pvg[(CashPvg)ToInt(row[L.CashProfilePvg.CashProfilePvgKey])] = ToInt(row[L.CashProfilePvg.CashProfilePvgValue]);
			}
			Dictionary<CashSPvg, string> spvg = new Dictionary<CashSPvg, string>();
			foreach (DataRow row in spvgTable.Rows)
			{
				spvg[(CashSPvg)ToInt(row[L.CashProfileSPvg.CashProfileSPvgKey])] = ToStr(row[L.CashProfileSPvg.CashProfileSPvgValue]);
			}
			// Load must come before LoadBinary, because Load empties the binary dictionary.
			parameters.Load(pvg, spvg);

			QueryParamCollection bpvgParams = new QueryParamCollection();
			bpvgParams.Add(new QueryParam(L.CashProfileBPvg.TableName, L.CashProfileBPvg.CashProfileId, "PROFILEID", cashProfileId));
			DataTable bpvgTable = db.GetDir(new PrepQuery(
				"SELECT " + L.CashProfileBPvg.CashProfileBPvgKey + ", " + L.CashProfileBPvg.CashProfileBPvgValue + " FROM " + L.CashProfileBPvg.TableName
				+ " WHERE " + L.CashProfileBPvg.CashProfileId + " = :PROFILEID AND " + L.CashProfileBPvg.DelFlag + " = 0", bpvgParams), false);
			Dictionary<CashBPvg, byte[]> bpvg = new Dictionary<CashBPvg, byte[]>();
			foreach (DataRow row in bpvgTable.Rows)
			{
				// A value that is not a byte array, including NULL, is stored as null, which
				// GetBinaryParameter returns just as it does for an unset key.
				bpvg[(CashBPvg)ToInt(row[L.CashProfileBPvg.CashProfileBPvgKey])] = row[L.CashProfileBPvg.CashProfileBPvgValue] as byte[];
			}
			parameters.LoadBinary(bpvg);
		}

		/// <summary>
		/// Сохраняет локальные профили (с устройствами и подсистемами) в локальную БД, из которой
		/// профиль загружен, одной транзакцией.
		/// </summary>
		public void SaveSettings()
		{
			if (localDB == null)
			{
				throw new MPProfileException(MPProfileException.ProfileExceptionType.LocalProfly,
					CashDeskStings.GetString(CashDeskStings.LocalProfileNotFound));
			}
			IMPDataBase db = localDB;
			// The deletes and inserts run in one transaction. commit stays false unless every
			// statement succeeds, and EndTransaction receives it in the finally block; any
			// exception still propagates to the caller.
			db.BeginTransaction();
			bool commit = false;
			try
			{
				// The child tables are emptied before the profile table, the reverse of the insert
				// order. Every profile is then written again, so profiles deleted in memory
				// disappear from the database.
				db.ExecuteNonQuery("DELETE FROM " + L.LocalSubsystem.TableName);
				db.ExecuteNonQuery("DELETE FROM " + L.LocalDeviceParam.TableName);
				db.ExecuteNonQuery("DELETE FROM " + L.LocalDevice.TableName);
				db.ExecuteNonQuery("DELETE FROM " + L.LocalProfile.TableName);
				foreach (LocalProfile p in profiles)
				{
					SaveProfile(db, p);
				}
				commit = true;
			}
			finally
			{
				db.EndTransaction(commit);
			}
		}

		private void SaveProfile(IMPDataBase db, LocalProfile p)
		{
			string t = L.LocalProfile.TableName;
			QueryParamCollection qp = new QueryParamCollection();
			qp.Add(new QueryParam(t, L.LocalProfile.ProfileId, "P1", p.profileId));
			qp.Add(new QueryParam(t, L.LocalProfile.ProfileName, "P2", p.profileName));
			// Only the profile matching profileId is flagged current, and LoadSettings uses that
			// flag to pick Current next time.
			qp.Add(new QueryParam(t, L.LocalProfile.IsCurrent, "P3", p.profileId == profileId ? 1 : 0));
			qp.Add(new QueryParam(t, L.LocalProfile.SareaId, "P4", p.sareaId));
			qp.Add(new QueryParam(t, L.LocalProfile.CashDeskId, "P5", p.cashDeskId));
			qp.Add(new QueryParam(t, L.LocalProfile.CashDeskExtId, "P6", p.cashDeskExtId));
			qp.Add(new QueryParam(t, L.LocalProfile.CashDeskName, "P7", p.cashDeskName));
			qp.Add(new QueryParam(t, L.LocalProfile.DataServerPath, "P8", p.dataServerPath));
			// -1 is written as NULL, so that LoadSettings turns it back into -1.
			qp.Add(new QueryParam(t, L.LocalProfile.CashProfileId, "P9", p.onlineProfileId < 0 ? (object)DBNull.Value : p.onlineProfileId));
			qp.Add(new QueryParam(t, L.LocalProfile.GUIName, "P10", p.guiName));
			qp.Add(new QueryParam(t, L.LocalProfile.SelfServiceHallId, "P11", p.selfServiceHallId));
			qp.Add(new QueryParam(t, L.LocalProfile.SelfServicePlaceId, "P12", p.selfServicePlaceId));
			qp.Add(new QueryParam(t, L.LocalProfile.TrainingMode, "P13", p.trainingMode ? 1 : 0));
			qp.Add(new QueryParam(t, L.LocalProfile.ShutDownComp, "P14", p.shotDownComp ? 1 : 0));
			db.ExecuteNonQuery(new PrepQuery("INSERT INTO " + t + " (" + L.LocalProfile.ProfileId + ", " + L.LocalProfile.ProfileName + ", "
				+ L.LocalProfile.IsCurrent + ", " + L.LocalProfile.SareaId + ", " + L.LocalProfile.CashDeskId + ", " + L.LocalProfile.CashDeskExtId + ", "
				+ L.LocalProfile.CashDeskName + ", " + L.LocalProfile.DataServerPath + ", " + L.LocalProfile.CashProfileId + ", " + L.LocalProfile.GUIName + ", "
				+ L.LocalProfile.SelfServiceHallId + ", " + L.LocalProfile.SelfServicePlaceId + ", " + L.LocalProfile.TrainingMode + ", " + L.LocalProfile.ShutDownComp
				+ ") VALUES (:P1, :P2, :P3, :P4, :P5, :P6, :P7, :P8, :P9, :P10, :P11, :P12, :P13, :P14)", qp));

			foreach (Device d in p.devices)
			{
				string td = L.LocalDevice.TableName;
				QueryParamCollection dp = new QueryParamCollection();
				dp.Add(new QueryParam(td, L.LocalDevice.ProfileId, "P1", p.profileId));
				dp.Add(new QueryParam(td, L.LocalDevice.DeviceId, "P2", d.IdDevice));
				dp.Add(new QueryParam(td, L.LocalDevice.DeviceType, "P3", (int)d.DeviceType));
				dp.Add(new QueryParam(td, L.LocalDevice.DeviceName, "P4", d.DeviceName));
				dp.Add(new QueryParam(td, L.LocalDevice.PortType, "P5", (int)d.DevicePort.Type));
				dp.Add(new QueryParam(td, L.LocalDevice.PortNumber, "P6", d.DevicePort.Number));
				// A null address is written as an empty string, as are null parameter values
				// below.
				dp.Add(new QueryParam(td, L.LocalDevice.PortAddress, "P7", d.DevicePort.IPAddress ?? string.Empty));
				db.ExecuteNonQuery(new PrepQuery("INSERT INTO " + td + " (" + L.LocalDevice.ProfileId + ", " + L.LocalDevice.DeviceId + ", "
					+ L.LocalDevice.DeviceType + ", " + L.LocalDevice.DeviceName + ", " + L.LocalDevice.PortType + ", " + L.LocalDevice.PortNumber + ", "
					+ L.LocalDevice.PortAddress + ") VALUES (:P1, :P2, :P3, :P4, :P5, :P6, :P7)", dp));

				// Parameter rows carry both profile id and device id, which LoadSettings combines
				// into its profile:device key to reattach them.
				foreach (KeyValuePair<int, string> pv in d.ParameterValues)
				{
					string tp = L.LocalDeviceParam.TableName;
					QueryParamCollection pp = new QueryParamCollection();
					pp.Add(new QueryParam(tp, L.LocalDeviceParam.ProfileId, "P1", p.profileId));
					pp.Add(new QueryParam(tp, L.LocalDeviceParam.DeviceId, "P2", d.IdDevice));
					pp.Add(new QueryParam(tp, L.LocalDeviceParam.ParamKey, "P3", pv.Key));
					pp.Add(new QueryParam(tp, L.LocalDeviceParam.ParamValue, "P4", pv.Value ?? string.Empty));
					db.ExecuteNonQuery(new PrepQuery("INSERT INTO " + tp + " (" + L.LocalDeviceParam.ProfileId + ", " + L.LocalDeviceParam.DeviceId + ", "
						+ L.LocalDeviceParam.ParamKey + ", " + L.LocalDeviceParam.ParamValue + ") VALUES (:P1, :P2, :P3, :P4)", pp));
				}
			}

			foreach (KeyValuePair<Const.Subsystems, int> s in p.subsystems)
			{
				string ts = L.LocalSubsystem.TableName;
				QueryParamCollection sp = new QueryParamCollection();
				sp.Add(new QueryParam(ts, L.LocalSubsystem.ProfileId, "P1", p.profileId));
				sp.Add(new QueryParam(ts, L.LocalSubsystem.Subsystem, "P2", (int)s.Key));
				sp.Add(new QueryParam(ts, L.LocalSubsystem.DeviceId, "P3", s.Value));
				db.ExecuteNonQuery(new PrepQuery("INSERT INTO " + ts + " (" + L.LocalSubsystem.ProfileId + ", " + L.LocalSubsystem.Subsystem + ", "
					+ L.LocalSubsystem.DeviceId + ") VALUES (:P1, :P2, :P3)", sp));
			}
		}

		private static int ToInt(object value)
		{
			// NULL and null read as 0; Convert.ToInt32 throws FormatException for non-numeric
			// text.
			return value == null || value == DBNull.Value ? 0 : Convert.ToInt32(value);
		}

		private static string ToStr(object value)
		{
			// NULL becomes an empty string and trailing whitespace is cut, e.g. "Desk 1   "
			// becomes "Desk 1".
			return value == null || value == DBNull.Value ? string.Empty : Convert.ToString(value).TrimEnd();
		}

		/// <summary>
		/// Значение параметра драйвера из строки хранения (Parameter.ToString()).
		/// </summary>
		internal static void SetParameterValue(Parameter parameter, string value)
		{
			switch (parameter.Type)
			{
				// Integer and enumerator values are stored as numbers; text that does not parse
				// leaves IntValue unchanged.
				case Parameter.ParametrType.Integer:
				case Parameter.ParametrType.Enumerator:
					int i;
					if (int.TryParse(value, out i))
					{
						parameter.IntValue = i;
					}
					break;
				case Parameter.ParametrType.Boolean:
					// "1" and "True" in any letter case give true; anything else, including empty
					// text, gives false.
					parameter.BoolVal = value == "1" || string.Equals(value, bool.TrueString, StringComparison.OrdinalIgnoreCase);
					break;
				default:
					// All other types take the stored text as it is.
					parameter.StringValue = value;
					break;
			}
		}

		#endregion

		#region Local profiles

		/// <summary>Локальные профили загружены (таблицы профиля есть в локальной БД).</summary>
		public bool IsLocalProfileInit
		{
			get { return isLocalProfileInit; }
		}

		/// <summary>Параметры онлайн-профиля загружены.</summary>
		public bool IsOnlineProfileLoad
		{
			get { return isOnlineProfileLoad; }
		}

		/// <summary>Локальные профили кассы.</summary>
		public LocalProfile[] Profiles
		{
			get { return profiles.ToArray(); }
		}

		/// <summary>Онлайн-профили из локальной БД.</summary>
		public OnlineProfile[] OnlineProfiles
		{
			get { return onlineProfiles.ToArray(); }
		}

		/// <summary>Номер текущего локального профиля; -1 - текущего нет.</summary>
		public int ProfileId
		{
			get { return profileId; }
		}

		/// <summary>Делает текущим локальный профиль id.</summary>
		public void SetCurrentProfile(int id)
		{
			// An id that is not in the list is ignored, and the current profile stays the same.
			if (profiles.Exists(delegate(LocalProfile p) { return p.profileId == id; }))
			{
				profileId = id;
			}
		}

		/// <summary>Добавляет новый локальный профиль и делает его текущим.</summary>
		public void AddNewProfile()
		{
			LocalProfile p = new LocalProfile();
			// The new id is one above the highest, e.g. profiles 1 and 3 give 4, and an empty list
			// gives 1. The name is the NewProfileName text, a space, then that id.
			int id = 0;
			foreach (LocalProfile existing in profiles)
			{
				id = Math.Max(id, existing.profileId);
			}
			p.profileId = id + 1;
			p.profileName = CashDeskStings.GetString(CashDeskStings.NewProfileName) + " " + p.profileId;
			// Online profiles are read ordered by id, so the new profile gets the online profile
			// with the lowest id; if there are none it keeps -1.
			if (onlineProfiles.Count > 0)
			{
				p.onlineProfileId = onlineProfiles[0].ProfileId;
			}
			profiles.Add(p);
			// The new profile exists only in memory until SaveSettings.
			profileId = p.profileId;
		}

		/// <summary>Удаляет текущий локальный профиль; текущим становится первый оставшийся.</summary>
		public void DeleteProfile()
		{
			// With profileId -1 nothing is removed, but the first profile still becomes current if
			// any remain.
			profiles.RemoveAll(delegate(LocalProfile p) { return p.profileId == profileId; });
			profileId = profiles.Count > 0 ? profiles[0].profileId : -1;
		}

		public string ProfileName
		{
			// With no current profile, the getter returns a CurrentOrEmpty default and the setter
			// does nothing; the properties below follow the same pattern.
			get { return CurrentOrEmpty.profileName; }
			set { if (Current != null) Current.profileName = value; }
		}

		public int SareaId
		{
			get { return CurrentOrEmpty.sareaId; }
			set { if (Current != null) Current.sareaId = value; }
		}

		public int CashDeskId
		{
			get { return CurrentOrEmpty.cashDeskId; }
			set { if (Current != null) Current.cashDeskId = value; }
		}

		/// <summary>Внешний номер кассы.</summary>
		public int CashDescExtId
		{
			get { return CurrentOrEmpty.cashDeskExtId; }
			set { if (Current != null) Current.cashDeskExtId = value; }
		}

		public string CashDeskName
		{
			get { return CurrentOrEmpty.cashDeskName; }
			set { if (Current != null) Current.cashDeskName = value; }
		}

		/// <summary>Адрес сервера данных (синхронизация).</summary>
		public string DataServerPath
		{
			get { return CurrentOrEmpty.dataServerPath; }
			set { if (Current != null) Current.dataServerPath = value; }
		}

		/// <summary>Имя пользовательского интерфейса (IUserInterface.GUIName).</summary>
		public string GUIName
		{
			get { return CurrentOrEmpty.guiName; }
			set { if (Current != null) Current.guiName = value; }
		}

		public int SelfServiceHallId
		{
			get { return CurrentOrEmpty.selfServiceHallId; }
			set { if (Current != null) Current.selfServiceHallId = value; }
		}

		public int SelfServicePlaceId
		{
			get { return CurrentOrEmpty.selfServicePlaceId; }
			set { if (Current != null) Current.selfServicePlaceId = value; }
		}

		public bool IsTrainingMode
		{
			get { return CurrentOrEmpty.trainingMode; }
			set { if (Current != null) Current.trainingMode = value; }
		}

		/// <summary>Выключать компьютер после критической ошибки.</summary>
		public bool ShotDownComp
		{
			get { return CurrentOrEmpty.shotDownComp; }
			set { if (Current != null) Current.shotDownComp = value; }
		}

		/// <summary>Онлайн-профиль текущего локального профиля (null - не выбран).</summary>
		public OnlineProfile OnlineProfileLocalValue
		{
			get
			{
				// With no current profile the id is -1, which finds an online profile only if one
				// has id -1.
				int id = CurrentOrEmpty.onlineProfileId;
				return onlineProfiles.Find(delegate(OnlineProfile o) { return o.ProfileId == id; });
			}
			set
			{
				if (Current != null)
				{
					// Null stores -1, meaning no online profile is selected.
					Current.onlineProfileId = value == null ? -1 : value.ProfileId;
				}
			}
		}

		/// <summary>Устройства текущего профиля.</summary>
		public DevicesProfile Devices
		{
			get { return devices; }
		}

		/// <summary>Подсистемы текущего профиля.</summary>
		public SubsystemsProfile Subsystems
		{
			get { return subsystems; }
		}

		/// <summary>Параметры онлайн-профиля.</summary>
		public ProfileParameters Parameters
		{
			get { return parameters; }
		}

		#endregion

		#region Run-time flags

		/// <summary>Касса работает с фискальным принтером ПКС (лицензия кассового сервера).</summary>
		public bool IsRunLicensePks
		{
			// A run-time flag only; this class neither loads nor saves it, and the same holds for
			// IsSuncLockNewData.
			get { return isRunLicensePks; }
			set { isRunLicensePks = value; }
		}

		/// <summary>Получение новых данных при синхронизации запрещено.</summary>
		public bool IsSuncLockNewData
		{
			get { return isSuncLockNewData; }
			set { isSuncLockNewData = value; }
		}

		#endregion
	}
}
