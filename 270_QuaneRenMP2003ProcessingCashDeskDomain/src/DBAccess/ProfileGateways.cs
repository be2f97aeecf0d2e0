/*
 * Reads and writes cash desk profiles. CashProfileGateway and CashParametersGateway fetch an
 * online profile with its integer and string parameters, and PCashProfileGateway combines them
 * with fast keys and caller-supplied local profiles into one PCashProfile, first resolving a trade
 * area to its profile when asked. LocalProfileGateway stores each local profile with its devices,
 * device parameters and subsystems, rewriting them all on save and regrouping them by profile on
 * load. DevicesProfileGateway hands out device numbers above both the stored maximum and any
 * number it has already issued.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.Devices;
using QuaneRen.Globals;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DbAccess;
using QuaneRen.MP2003.DbExecutors;
using QuaneRen.MP2003.DbMappers;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;
using QuaneRen.MP2003.ProcessingCashDesk.Globals;
using QuaneRen.MP2003.ProcessingCashDesk.Gateways;
using LocalDb = QuaneRen.MP2003.CashDesk.Globals.LocalDbConst;

namespace QuaneRen.MP2003.ProcessingCashDesk.DBAccess
{
	/// <summary>
	/// Онлайн-профиль кассы (CASHPROFILE) через исполнитель 048 и преобразователь 019.
	/// </summary>
	public class CashProfileGateway : PCashDbGateway
	{
		private readonly CashProfileDbExecutor executor;

		public CashProfileGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
			: base(contextManager, permissionChecker)
		{
			executor = new CashProfileDbExecutor(contextManager, false);
		}

		/// <summary>
		/// Профиль cashProfileID; null, если его нет.
		/// </summary>
		public CashProfile LoadByID(int cashProfileID)
		{
			DataTable table = executor.LoadByID(cashProfileID);
			// Only the first row is mapped; an empty table gives null, which
			// PCashProfileGateway.Load turns into an exception.
			return table.Rows.Count == 0 ? null : CashProfileMapper.CreateFromRow(table.Rows[0]);
		}
	}

	/// <summary>
	/// Параметры онлайн-профиля: CASHPROFILEPVG (CashPvg) и CASHPROFILESPVG (CashSPvg).
	/// </summary>
	public class CashParametersGateway : PCashDbGateway
	{
		public CashParametersGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
			: base(contextManager, permissionChecker)
		{
		}

		public CashParameters Load(int cashProfileID)
		{
			Dictionary<CashPvg, int> pvg = new Dictionary<CashPvg, int>();
			// Both parameter queries filter by profile and DELFLAG=0, so deleted parameter rows
			// never appear in the result.
			DataTable table = Select(String.Format("select {0}, {1} from {2} where {3}=:{3} and DELFLAG=0",
				LocalDb.CashProfilePvg.CashProfilePvgKey, LocalDb.CashProfilePvg.CashProfilePvgValue,
				LocalDb.CashProfilePvg.TableName, LocalDb.CashProfilePvg.CashProfileId),
				Params(LocalDb.CashProfilePvg.TableName, LocalDb.CashProfilePvg.CashProfileId, cashProfileID));
			foreach (DataRow row in table.Rows)
			{
				// The key is cast straight to the enum; if a key repeats, the later row overwrites
				// the earlier one.
				pvg[(CashPvg)ToInt(row[0])] = ToInt(row[1]);
			}

			Dictionary<CashSPvg, string> spvg = new Dictionary<CashSPvg, string>();
			table = Select(String.Format("select {0}, {1} from {2} where {3}=:{3} and DELFLAG=0",
				LocalDb.CashProfileSPvg.CashProfileSPvgKey, LocalDb.CashProfileSPvg.CashProfileSPvgValue,
				LocalDb.CashProfileSPvg.TableName, LocalDb.CashProfileSPvg.CashProfileId),
				Params(LocalDb.CashProfileSPvg.TableName, LocalDb.CashProfileSPvg.CashProfileId, cashProfileID));
			foreach (DataRow row in table.Rows)
			{
				// A NULL string value is stored as an empty string, so every key that is read is
				// present in the dictionary.
				spvg[(CashSPvg)ToInt(row[0])] = row[1] == DBNull.Value ? string.Empty : Convert.ToString(row[1]);
			}

			// Binary parameters are always returned as an empty dictionary.
			return new CashParameters(pvg, spvg, new Dictionary<CashBPvg, byte[]>());
		}
	}

	/// <summary>
	/// Профиль процессинговой кассы: онлайн-профиль с параметрами, быстрыми клавишами CASHPROFILEKEY и локальные
	/// профили. Цвета база кассы не хранит: профиль получает цвета по умолчанию.
	/// </summary>
	public class PCashProfileGateway : PCashDbGateway, IPCashProfileGateway
	{
		/// <summary>
		/// The three helper gateways share this gateway's context manager and permission checker.
		/// </summary>
		private readonly CashProfileGateway cashProfileGateway;
		private readonly CashParametersGateway cashParametersGateway;
		private readonly SAreaGateway sareaGateway;

		public PCashProfileGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
			: base(contextManager, permissionChecker)
		{
			cashProfileGateway = new CashProfileGateway(contextManager, permissionChecker);
			cashParametersGateway = new CashParametersGateway(contextManager, permissionChecker);
			sareaGateway = new SAreaGateway(contextManager, permissionChecker);
		}

		public PCashProfile Load(int onlineProfileId, ICollection<LocalProfile> localProfiles, int currentLocalProfileId)
		{
			CashProfile cashProfile = cashProfileGateway.LoadByID(onlineProfileId);
			if (cashProfile == null)
			{
				// A missing profile is an error here, unlike CashProfileGateway.LoadByID, which
				// returns null.
				throw new MPDataAccessException(String.Format("Профиль кассы {0} не найден.", onlineProfileId));
			}
			// Parameters and fast keys are loaded by onlineProfileId in separate queries after the
			// profile row, and the local profiles and current local profile id are passed through
			// untouched.
			return new PCashProfile(cashProfile.CashProfileID, cashProfile.CashProfileName,
				cashParametersGateway.Load(onlineProfileId), new CashColors(null), LoadFastKeys(onlineProfileId),
				localProfiles, currentLocalProfileId);
		}

		/// <summary>
		/// Быстрые клавиши профиля, как их пишет редактор профиля кассы: ключ - FastKeys, значение - код клавиши (Keys).
		/// </summary>
		private CashFastKeys LoadFastKeys(int cashProfileID)
		{
			Dictionary<FastKeys, int> keys = new Dictionary<FastKeys, int>();
			DataTable table = Select("select CASHPROFILEKEYKEY, CASHPROFILEKEYVALUE from CASHPROFILEKEY where CASHPROFILEID=:CASHPROFILEID and DELFLAG=0",
				Params("CASHPROFILEKEY", "CASHPROFILEID", cashProfileID));
			foreach (DataRow row in table.Rows)
			{
				// Both the key and the key code are read as integers; a NULL in either becomes 0.
				keys[(FastKeys)ToInt(row[0])] = ToInt(row[1]);
			}
			return new CashFastKeys(keys);
		}

		public PCashProfile LoadBySarea(int sareaId, ICollection<LocalProfile> localProfiles, int currentLocalProfileId)
		{
			SArea sarea = sareaGateway.Load(sareaId);
			// A trade area that is missing and one whose profile id is 0 are treated the same way:
			// it has no cash profile, and an exception is thrown.
			if (sarea == null || sarea.CashProfileID == 0)
			{
				throw new MPDataAccessException(String.Format("У торговой области {0} нет профиля кассы.", sareaId));
			}
			return Load(sarea.CashProfileID, localProfiles, currentLocalProfileId);
		}

		public OnlineProfileInfo[] LoadOnlineProfilesInfo()
		{
			// No parameters are passed because the query has no placeholders; rows come back
			// ordered by profile id.
			DataTable table = Select(String.Format("select {0}, {1} from {2} where DELFLAG=0 order by {0}",
				LocalDb.CashProfile.CashProfileId, LocalDb.CashProfile.CashProfileName, LocalDb.CashProfile.TableName), null);
			List<OnlineProfileInfo> result = new List<OnlineProfileInfo>();
			foreach (DataRow row in table.Rows)
			{
				// A NULL name becomes an empty string.
				result.Add(new OnlineProfileInfo(ToInt(row[0]), row[1] == DBNull.Value ? string.Empty : Convert.ToString(row[1])));
			}
			return result.ToArray();
		}
	}

	/// <summary>
	/// Локальные профили: LOCALPROFILE, устройства LOCALDEVICE с параметрами LOCALDEVICEPARAM и подсистемами
	/// LOCALSUBSYSTEM (DeviceSubsystems).
	/// </summary>
	public class LocalProfileGateway : PCashDbGateway, ILocalProfileGateway
	{
		/// <summary>
		/// Column name of the explorer flag: it is used both to check whether the loaded table has
		/// that column and as the field name on insert.
		/// </summary>
		public const string AsExplorer = "ASEXPLORER";

		public LocalProfileGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
			: base(contextManager, permissionChecker)
		{
		}

		public LocalProfile[] LoadProfiles()
		{
			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				// Devices for all profiles are loaded up front in three queries and then matched
				// to profiles by id, rather than being queried once per profile.
				Dictionary<int, List<Device>> devices = LoadDevices();
				DataTable table = Select(String.Format("select * from {0} order by {1}",
					LocalDb.LocalProfile.TableName, LocalDb.LocalProfile.ProfileId), null);
				List<LocalProfile> result = new List<LocalProfile>();
				foreach (DataRow row in table.Rows)
				{
					int id = ToInt(row[LocalDb.LocalProfile.ProfileId]);
					List<Device> list;
					devices.TryGetValue(id, out list);
					// A profile with no stored devices gets an empty device array, never null.
					LocalProfile profile = new LocalProfile(id, new DevicesProfile(id, list == null ? new Device[0] : list.ToArray()));
					profile.ProfileName = Text(row, LocalDb.LocalProfile.ProfileName);
					profile.IsActive = ToInt(row[LocalDb.LocalProfile.IsCurrent]) != 0;
					profile.SareaId = ToInt(row[LocalDb.LocalProfile.SareaId]);
					profile.CashDeskId = ToInt(row[LocalDb.LocalProfile.CashDeskId]);
					int extId = ToInt(row[LocalDb.LocalProfile.CashDeskExtId]);
					// An external id of 0 (or NULL, which ToInt turns into 0) is read as no
					// external id; SaveProfile writes null back as 0.
					profile.CashDescExtId = extId == 0 ? (int?)null : extId;
					profile.CashDeskName = Text(row, LocalDb.LocalProfile.CashDeskName);
					profile.DataServerPath = Text(row, LocalDb.LocalProfile.DataServerPath);
					// Here only NULL means no online profile; a stored 0 stays 0.
					profile.OnlineProfileId = row[LocalDb.LocalProfile.CashProfileId] == DBNull.Value
						? (int?)null : ToInt(row[LocalDb.LocalProfile.CashProfileId]);
					profile.GUIName = Text(row, LocalDb.LocalProfile.GUIName);
					profile.TrainingMode = ToInt(row[LocalDb.LocalProfile.TrainingMode]) != 0;
					profile.ShotDownComp = ToInt(row[LocalDb.LocalProfile.ShutDownComp]) != 0;
					// If the table has no such column, the flag is false instead of the read
					// failing on the missing column.
					profile.AsExplorer = table.Columns.Contains(AsExplorer) && ToInt(row[AsExplorer]) != 0;
					result.Add(profile);
				}
				return result.ToArray();
			}
		}

		public void SaveProfile(LocalProfile profile)
		{
			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				QueryParamCollectionBuilder key = new QueryParamCollectionBuilder(LocalDb.LocalProfile.TableName);
				key.Add(LocalDb.LocalProfile.ProfileId, profile.ProfileId);
				// When this profile becomes current, the current flag is first cleared on every
				// other profile, so no other profile stays marked current.
				if (profile.IsActive)
				{
					Execute(String.Format("update {0} set {1}=0 where {2}<>:{2}", LocalDb.LocalProfile.TableName,
						LocalDb.LocalProfile.IsCurrent, LocalDb.LocalProfile.ProfileId), key.Collection);
				}
				// Saving is a full replace: the profile row and all its device, parameter and
				// subsystem rows are deleted and then inserted again from the object. Anything
				// removed from the object therefore disappears from the database.
				Execute(String.Format("delete from {0} where {1}=:{1}", LocalDb.LocalProfile.TableName, LocalDb.LocalProfile.ProfileId), key.Collection);
				foreach (string table in new string[] { LocalDb.LocalDevice.TableName, LocalDb.LocalDeviceParam.TableName, LocalDb.LocalSubsystem.TableName })
				{
					Execute(String.Format("delete from {0} where PROFILEID=:PROFILEID", table), Params(table, "PROFILEID", profile.ProfileId));
				}

				QueryParamCollectionBuilder p = new QueryParamCollectionBuilder(LocalDb.LocalProfile.TableName);
				p.Add(LocalDb.LocalProfile.ProfileId, profile.ProfileId);
				p.Add(LocalDb.LocalProfile.ProfileName, profile.ProfileName);
				p.Add(LocalDb.LocalProfile.IsCurrent, profile.IsActive ? 1 : 0);
				p.Add(LocalDb.LocalProfile.SareaId, profile.SareaId);
				p.Add(LocalDb.LocalProfile.CashDeskId, profile.CashDeskId);
				p.Add(LocalDb.LocalProfile.CashDeskExtId, profile.CashDescExtId ?? 0);
				p.Add(LocalDb.LocalProfile.CashDeskName, profile.CashDeskName);
				p.Add(LocalDb.LocalProfile.DataServerPath, profile.DataServerPath);
				// A null online profile id is stored as NULL, which LoadProfiles reads back as
				// null.
				p.Add(LocalDb.LocalProfile.CashProfileId, profile.OnlineProfileId);
				p.Add(LocalDb.LocalProfile.GUIName, profile.GUIName);
				p.Add(LocalDb.LocalProfile.TrainingMode, profile.TrainingMode ? 1 : 0);
				p.Add(LocalDb.LocalProfile.ShutDownComp, profile.ShotDownComp ? 1 : 0);
				p.Add(AsExplorer, profile.AsExplorer ? 1 : 0);
				Execute(p.InsertSql(), p.Collection);

				// Each device row is written before its parameters and subsystems, all keyed by
				// profile id and device id as LoadDevices expects.
				foreach (Device device in profile.DevicesProfile.Devices)
				{
					QueryParamCollectionBuilder d = new QueryParamCollectionBuilder(LocalDb.LocalDevice.TableName);
					d.Add(LocalDb.LocalDevice.ProfileId, profile.ProfileId);
					d.Add(LocalDb.LocalDevice.DeviceId, device.IdDevice);
					d.Add(LocalDb.LocalDevice.DeviceType, (int)device.DeviceType);
					d.Add(LocalDb.LocalDevice.DeviceName, device.DeviceName);
					d.Add(LocalDb.LocalDevice.PortType, (int)device.DevicePort.Type);
					d.Add(LocalDb.LocalDevice.PortNumber, device.DevicePort.Number);
					d.Add(LocalDb.LocalDevice.PortAddress, device.DevicePort.IPAddress);
					Execute(d.InsertSql(), d.Collection);
					foreach (KeyValuePair<int, string> value in device.ParameterValues)
					{
						QueryParamCollectionBuilder v = new QueryParamCollectionBuilder(LocalDb.LocalDeviceParam.TableName);
						v.Add(LocalDb.LocalDeviceParam.ProfileId, profile.ProfileId);
						v.Add(LocalDb.LocalDeviceParam.DeviceId, device.IdDevice);
						v.Add(LocalDb.LocalDeviceParam.ParamKey, value.Key);
						v.Add(LocalDb.LocalDeviceParam.ParamValue, value.Value);
						Execute(v.InsertSql(), v.Collection);
					}
					foreach (DeviceSubsystems subsystem in device.Sybsystems)
					{
						QueryParamCollectionBuilder s = new QueryParamCollectionBuilder(LocalDb.LocalSubsystem.TableName);
						s.Add(LocalDb.LocalSubsystem.ProfileId, profile.ProfileId);
						s.Add(LocalDb.LocalSubsystem.Subsystem, (int)subsystem);
						s.Add(LocalDb.LocalSubsystem.DeviceId, device.IdDevice);
						Execute(s.InsertSql(), s.Collection);
					}
				}
			}
		}

		private Dictionary<int, List<Device>> LoadDevices()
		{
			Dictionary<int, List<Device>> result = new Dictionary<int, List<Device>>();
			// byKey indexes devices by a "profileId/deviceId" string, so profile 2, device 5 gives
			// "2/5"; parameter and subsystem rows use it to find their device.
			Dictionary<string, Device> byKey = new Dictionary<string, Device>();
			DataTable table = Select(String.Format("select * from {0} order by {1}, {2}",
				LocalDb.LocalDevice.TableName, LocalDb.LocalDevice.ProfileId, LocalDb.LocalDevice.DeviceId), null);
			foreach (DataRow row in table.Rows)
			{
				int profileId = ToInt(row[LocalDb.LocalDevice.ProfileId]);
				int deviceId = ToInt(row[LocalDb.LocalDevice.DeviceId]);
				Device device = new Device(deviceId, (DeviceType)ToInt(row[LocalDb.LocalDevice.DeviceType]),
					Text(row, LocalDb.LocalDevice.DeviceName),
					new Port((PortType)ToInt(row[LocalDb.LocalDevice.PortType]), ToInt(row[LocalDb.LocalDevice.PortNumber]),
						Text(row, LocalDb.LocalDevice.PortAddress)));
				List<Device> list;
				// Creates a profile's list the first time that profile id appears; the ordered
				// query keeps devices in device id order within each list.
				if (!result.TryGetValue(profileId, out list))
				{
					list = new List<Device>();
					result[profileId] = list;
				}
				list.Add(device);
				byKey[profileId + "/" + deviceId] = device;
			}

			table = Select(String.Format("select * from {0}", LocalDb.LocalDeviceParam.TableName), null);
			foreach (DataRow row in table.Rows)
			{
				Device device;
				// Parameter rows whose profile and device have no matching device row are ignored.
				if (byKey.TryGetValue(ToInt(row[LocalDb.LocalDeviceParam.ProfileId]) + "/" + ToInt(row[LocalDb.LocalDeviceParam.DeviceId]), out device))
				{
					// If a parameter key repeats for the same device, the last value read is kept.
					device.ParameterValues[ToInt(row[LocalDb.LocalDeviceParam.ParamKey])] = Text(row, LocalDb.LocalDeviceParam.ParamValue);
				}
			}

			table = Select(String.Format("select * from {0}", LocalDb.LocalSubsystem.TableName), null);
			foreach (DataRow row in table.Rows)
			{
				Device device;
				int subsystem = ToInt(row[LocalDb.LocalSubsystem.Subsystem]);
				// Подсистемы кассы 180 (Const.Subsystems) в той же таблице не относятся к этой кассе.
				if (Enum.IsDefined(typeof(DeviceSubsystems), subsystem)
					&& byKey.TryGetValue(ToInt(row[LocalDb.LocalSubsystem.ProfileId]) + "/" + ToInt(row[LocalDb.LocalSubsystem.DeviceId]), out device))
				{
					device.Sybsystems.Add((DeviceSubsystems)subsystem);
				}
			}
			return result;
		}

		private static string Text(DataRow row, string column)
		{
			// NULL becomes an empty string, so text properties are never null after loading.
			return row[column] == DBNull.Value ? string.Empty : Convert.ToString(row[column]);
		}
	}

	/// <summary>
	/// Новые устройства: номер — следующий после наибольшего в LOCALDEVICE и выданных этим шлюзом.
	/// </summary>
	public class DevicesProfileGateway : PCashDbGateway, IDevicesProfileGateway
	{
		/// <summary>
		/// Highest number this instance has issued, so two devices created before either is saved
		/// still get different numbers.
		/// </summary>
		private int lastIssued;

		public DevicesProfileGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
			: base(contextManager, permissionChecker)
		{
		}

		public Device CreateNewDevice(DeviceInfo deviceInfo)
		{
			if (deviceInfo == null)
			{
				throw new ArgumentNullException("deviceInfo");
			}
			string name = deviceInfo.DeviceDriver != null ? deviceInfo.DeviceDriver.DeviceName : string.Empty;
			// A missing driver gives an empty name, and the port is a default Port.
			return new Device(NextDeviceId(), deviceInfo.DeviceType, name, new Port());
		}

		public Device CreateNewDevice(Device device, Parameter[] parameters)
		{
			if (device == null)
			{
				throw new ArgumentNullException("device");
			}
			// Copies type, name and port into a new device with a fresh number; the given device
			// itself is left unchanged.
			Device created = new Device(NextDeviceId(), device.DeviceType, device.DeviceName,
				new Port(device.DevicePort.Type, device.DevicePort.Number, device.DevicePort.IPAddress));
			created.SetParameters(parameters);
			return created;
		}

		private int NextDeviceId()
		{
			DataTable table = Select(String.Format("select max({0}) from {1}", LocalDb.LocalDevice.DeviceId, LocalDb.LocalDevice.TableName), null);
			// An empty table gives a NULL maximum, which is read as 0.
			int max = table.Rows.Count == 0 ? 0 : ToInt(table.Rows[0][0]);
			lock (this)
			{
				// Example: a stored maximum of 7 with nothing issued gives 8; a second call before
				// saving sees 7 again and gives max(8, 7) + 1 = 9.
				lastIssued = Math.Max(lastIssued, max) + 1;
				return lastIssued;
			}
		}
	}
}
