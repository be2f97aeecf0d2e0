/*
 * Keeps the billing setup: the devices with their channels and the number of days closed sessions
 * are kept, stored as XML beside the program, plus the place tree and the session rows read from
 * the program's database. Load rebuilds devices from the file and, on request, the place tree.
 * Save writes them back in the attribute format that Load and Int read, with numbers in invariant
 * culture. Driver types are found by reflection once per process and cached under a lock, while
 * every lookup creates fresh driver instances. Each database access opens its own connection and
 * closes it in finally.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

using QuaneRen.Devices;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.MobileDataServer.Service.Tariffication
{
	/// <summary>
	/// Профиль тарификации: устройства с каналами мест и срок хранения закрытых сессий. Хранится в файле
	/// Tariffication.xml каталога программы; места (SAREA, HALL, PLACE) и сессии - в базе программы.
	/// </summary>
	public class TRProfile
	{
		public const string FileName = "Tariffication.xml";

		private static readonly object syncRoot = new object();
		/// <summary>
		/// The list is filled on the first DriverTypes call and never cleared, so assemblies put in
		/// the program folder later are not seen by this process.
		/// </summary>
		private static List<Type> driverTypes;

		private readonly List<TRDevice> devices = new List<TRDevice>();
		private readonly List<Sarea> sareas = new List<Sarea>();
		/// <summary>
		/// The default of 30 is also what Load uses when the attribute is missing or not an
		/// integer.
		/// </summary>
		private int clearOldSession = 30;

		/// <summary>Полный путь файла профиля.</summary>
		public static string FilePath
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName); }
		}

		/// <summary>Сколько суток хранятся закрытые сессии (1-365).</summary>
		public int ClearOldSession
		{
			get { return clearOldSession; }
			set { clearOldSession = value; }
		}

		public TRDevice[] Devices
		{
			get { return devices.ToArray(); }
		}

		/// <summary>Торговые площади с залами и местами; загружаются Load(true).</summary>
		internal Sarea[] Sareas
		{
			get { return sareas.ToArray(); }
		}

		#region Загрузка и сохранение

		/// <summary>
		/// Читает профиль из файла (нет файла - пустой профиль); loadPlaces - ещё и дерево мест из базы, для
		/// редактирования каналов.
		/// </summary>
		public void Load(bool loadPlaces)
		{
			// Both lists are cleared first, so a second Load replaces rather than appends. Without
			// a file there are no devices, and ClearOldSession keeps its current value.
			devices.Clear();
			sareas.Clear();
			if (File.Exists(FilePath))
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(FilePath);
				XmlElement root = doc.DocumentElement;
				clearOldSession = Int(root, "ClearOldSession", 30);
				foreach (XmlElement node in root.SelectNodes("Device"))
					devices.Add(LoadDevice(node));
			}
			if (loadPlaces)
				LoadPlaces();
		}

		private static TRDevice LoadDevice(XmlElement node)
		{
			TRDevice device = new TRDevice(Int(node, "Id", 0));
			device.DeviceUserName = node.GetAttribute("Name");
			// The port is set before DeviceName because the defaults below depend on the port
			// type. Missing or bad attributes fall back to 0 or an empty address.
			device.DevicePort = new Port((PortType)Int(node, "PortType", 0), Int(node, "PortNumber", 0), node.GetAttribute("IPAddress"));
			// This throws DeviceException when no found driver has this name. That aborts Load
			// with the devices read so far already in the list.
			device.DeviceName = node.GetAttribute("Driver");
			// Parameters start from the driver's defaults for the port type.
			Parameter[] parameters = device.Device.GetDefaultParameters(device.DevicePort.Type) ?? new Parameter[0];
			// Saved values overwrite the defaults whose Key matches, and an element without a
			// valid Key reads as -1. Keys the driver does not know are dropped, and defaults
			// absent from the file keep their value.
			foreach (XmlElement p in node.SelectNodes("Parameter"))
				foreach (Parameter parameter in parameters)
					if (parameter.Key == Int(p, "Key", -1))
						SetValue(parameter, p.GetAttribute("Value"));
			device.DeviceParameters = parameters;
			foreach (XmlElement c in node.SelectNodes("Channel"))
			{
				TRChannel channel = new TRChannel(device);
				channel.SetName(c.GetAttribute("Name"));
				channel.HallId = Int(c, "Hall", 0);
				channel.PlaceId = Int(c, "Place", 0);
				// A second channel with the same name on one device makes AddChannel throw, which
				// stops Load.
				device.AddChannel(channel);
			}
			return device;
		}

		private void LoadPlaces()
		{
			IMPDataBase db = new MPBaseMediator();
			try
			{
				db.Open(null, false, false);
				TRDataSet ds = new TRDataSet();
				// Each table goes through TRDataSet.Merge, which maps the returned names onto
				// SAREA, HALL and PLACE and ignores columns it does not declare.
				ds.Merge(db.GetDir(SyncConst.SArea.TableName), false, MissingSchemaAction.Ignore);
				ds.Merge(db.GetDir(SyncConst.Hall.TableName), false, MissingSchemaAction.Ignore);
				ds.Merge(db.GetDir(SyncConst.Place.TableName), false, MissingSchemaAction.Ignore);
				// Areas whose DELFLAG is neither null nor 0 are skipped.
				foreach (TRDataSet.SAREARow row in ds.SAREA)
					if (row.IsNull("DELFLAG") || (int)row["DELFLAG"] == 0)
						sareas.Add(new Sarea(row));
			}
			finally
			{
				// The connection is closed whether or not loading succeeded.
				db.Close();
			}
		}

		/// <summary>Записывает профиль в файл.</summary>
		public void Save()
		{
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("TarifficationProfile");
			doc.AppendChild(root);
			// Invariant culture keeps the numbers readable by Int whatever the machine's locale.
			root.SetAttribute("ClearOldSession", clearOldSession.ToString(CultureInfo.InvariantCulture));
			foreach (TRDevice device in devices)
			{
				XmlElement node = doc.CreateElement("Device");
				root.AppendChild(node);
				node.SetAttribute("Id", device.DeviceId.ToString(CultureInfo.InvariantCulture));
				node.SetAttribute("Driver", device.DeviceName);
				node.SetAttribute("Name", device.DeviceUserName);
				node.SetAttribute("PortType", ((int)device.DevicePort.Type).ToString(CultureInfo.InvariantCulture));
				node.SetAttribute("PortNumber", device.DevicePort.Number.ToString(CultureInfo.InvariantCulture));
				node.SetAttribute("IPAddress", device.DevicePort.IPAddress);
				foreach (Parameter parameter in device.DeviceParameters)
				{
					XmlElement p = doc.CreateElement("Parameter");
					node.AppendChild(p);
					p.SetAttribute("Key", parameter.Key.ToString(CultureInfo.InvariantCulture));
					p.SetAttribute("Value", GetValue(parameter));
				}
				foreach (TRChannel channel in device.Channels)
				{
					XmlElement c = doc.CreateElement("Channel");
					node.AppendChild(c);
					c.SetAttribute("Name", channel.ChannelName);
					c.SetAttribute("Hall", channel.HallId.ToString(CultureInfo.InvariantCulture));
					c.SetAttribute("Place", channel.PlaceId.ToString(CultureInfo.InvariantCulture));
				}
			}
			// The file is rebuilt from scratch, so elements or attributes this class does not
			// write are not kept.
			doc.Save(FilePath);
		}

		private static int Int(XmlElement node, string name, int defaultValue)
		{
			int value;
			// Empty or non-numeric text gives defaultValue. For example, PortNumber="abc" with
			// default 0 returns 0.
			return int.TryParse(node.GetAttribute(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		/// <summary>Значение параметра текстом: строка, число или да/нет, по его типу.</summary>
		internal static string GetValue(Parameter parameter)
		{
			// The same text form serves the XML file and the device dialog's grid, and SetValue
			// reads it back.
			switch (parameter.Type)
			{
				case Parameter.ParametrType.Integer:
				case Parameter.ParametrType.Enumerator:
				case Parameter.ParametrType.DeviceType:
				case Parameter.ParametrType.PasswordInt:
					return parameter.IntValue.ToString(CultureInfo.InvariantCulture);
				case Parameter.ParametrType.Boolean:
					// Booleans are written as "1" or "0".
					return parameter.BoolVal ? "1" : "0";
				default:
					return parameter.StringValue;
			}
		}

		internal static void SetValue(Parameter parameter, string value)
		{
			switch (parameter.Type)
			{
				case Parameter.ParametrType.Integer:
				case Parameter.ParametrType.Enumerator:
				case Parameter.ParametrType.DeviceType:
				case Parameter.ParametrType.PasswordInt:
					// Non-integer text throws FormatException, and a value beyond the int range
					// throws OverflowException.
					parameter.IntValue = int.Parse(value, CultureInfo.InvariantCulture);
					break;
				case Parameter.ParametrType.Boolean:
					// Any text other than "1" or "true" in any case means false, so "yes" reads as
					// false.
					parameter.BoolVal = value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
					break;
				default:
					parameter.StringValue = value;
					break;
			}
		}

		#endregion

		#region Устройства и каналы

		/// <summary>Новое устройство со свободным номером; в профиль его вносит AddDevice.</summary>
		public TRDevice NewDevice()
		{
			// The new number is one above the highest in use: devices 1 and 4 give 5, and an empty
			// profile gives 1. Gaps are not reused, and two calls before AddDevice return the same
			// number.
			int id = 0;
			foreach (TRDevice device in devices)
				id = Math.Max(id, device.DeviceId);
			return new TRDevice(id + 1);
		}

		public void AddDevice(TRDevice device)
		{
			// TRDevice does not override Equals, so this is a reference check and the same
			// instance is never listed twice.
			if (!devices.Contains(device))
				devices.Add(device);
		}

		public void RemoveDevice(TRDevice device)
		{
			devices.Remove(device);
		}

		/// <summary>Канал места placeId зала hallId или null.</summary>
		public TRChannel GetChannel(int hallId, int placeId)
		{
			// If several channels bind the same place, the first in device and channel order wins.
			foreach (TRDevice device in devices)
				foreach (TRChannel channel in device.Channels)
					if (channel.HallId == hallId && channel.PlaceId == placeId)
						return channel;
			return null;
		}

		/// <summary>Канал, на котором идёт сессия (устройство и имя канала), или null.</summary>
		internal TRChannel GetChannel(TRSession session)
		{
			// Sessions find their channel by device number and channel name, not by place, so a
			// channel whose place was changed still matches its running sessions.
			foreach (TRDevice device in devices)
				if (device.DeviceId == session.DeviceId)
					foreach (TRChannel channel in device.Channels)
						if (channel.ChannelName == session.ChannelName)
							return channel;
			return null;
		}

		#endregion

		#region Сессии

		/// <summary>Незакрытые сессии из базы программы.</summary>
		internal TRSession[] GetNoClosedSession()
		{
			IMPDataBase db = new MPBaseMediator();
			try
			{
				db.Open(null, false, false);
				// The array is returned before finally closes the connection, so everything it
				// holds must already have been read.
				return TRSession.GetNoClosedSession(db);
			}
			finally
			{
				db.Close();
			}
		}

		internal void SaveSessions(TRSession[] sessions)
		{
			IMPDataBase db = new MPBaseMediator();
			try
			{
				db.Open(null, false, false);
				// All sessions are saved over one connection. An exception from one session skips
				// the ones after it.
				foreach (TRSession session in sessions)
					session.Save(db);
			}
			finally
			{
				db.Close();
			}
		}

		#endregion

		#region Драйверы

		/// <summary>Найденные драйверы тарификации, каждый новым экземпляром.</summary>
		public static ITarifficationDevice[] GetDrivers()
		{
			List<ITarifficationDevice> result = new List<ITarifficationDevice>();
			foreach (Type type in DriverTypes())
				result.Add((ITarifficationDevice)Activator.CreateInstance(type));
			return result.ToArray();
		}

		/// <summary>Драйвер с именем name новым экземпляром или null.</summary>
		public static ITarifficationDevice CreateDriver(string name)
		{
			// Every driver is instantiated to compare names. The comparison is ordinal and
			// case-sensitive, and the first match is returned.
			foreach (ITarifficationDevice driver in GetDrivers())
				if (driver.DeviceName == name)
					return driver;
			return null;
		}

		/// <summary>
		/// Классы драйверов: открытые классы с конструктором без параметров, реализующие ITarifficationDevice, из
		/// загруженных сборок и сборок (*.dll, *.exe) каталога программы; ищутся один раз.
		/// </summary>
		private static List<Type> DriverTypes()
		{
			lock (syncRoot)
			{
				if (driverTypes != null)
					return driverTypes;
				// Assemblies are keyed by full name, so one that is already loaded is not loaded a
				// second time from its file.
				Dictionary<string, Assembly> assemblies = new Dictionary<string, Assembly>();
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
					if (!assembly.IsDynamic)
						assemblies[assembly.FullName] = assembly;
				string directory = AppDomain.CurrentDomain.BaseDirectory;
				List<string> files = new List<string>(Directory.GetFiles(directory, "*.dll"));
				files.AddRange(Directory.GetFiles(directory, "*.exe"));
				foreach (string file in files)
				{
					try
					{
						// GetAssemblyName reads the name without loading the file, so already
						// loaded assemblies are recognised before LoadFrom. Native DLLs throw here
						// and are skipped.
						AssemblyName name = AssemblyName.GetAssemblyName(file);
						if (!assemblies.ContainsKey(name.FullName))
							assemblies.Add(name.FullName, Assembly.LoadFrom(file));
					}
					catch (Exception)
					{
						// не сборка .NET или не загружается: драйверов в ней нет
					}
				}
				List<Type> result = new List<Type>();
				foreach (Assembly assembly in assemblies.Values)
				{
					Type[] types;
					try
					{
						types = assembly.GetTypes();
					}
					catch (ReflectionTypeLoadException ex)
					{
						// The exception still carries the types that did load, with null in place
						// of those that failed, hence the null check below.
						types = ex.Types;
					}
					catch (Exception)
					{
						continue;
					}
					// A driver must be a public concrete class with a parameterless constructor,
					// because GetDrivers creates it with Activator.CreateInstance.
					foreach (Type type in types)
						if (type != null && type.IsClass && type.IsPublic && !type.IsAbstract
							&& typeof(ITarifficationDevice).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
							result.Add(type);
				}
				driverTypes = result;
				return driverTypes;
			}
		}

		#endregion
	}
}
