/*
 * Finds device driver classes by reflection and hands out new instances of them, grouped by device
 * type. GetDevices maps the type to an interface name through deviceInterfaces, takes the matching
 * classes from the list that LoadDriverTypes builds once, and creates each through CreateDriver,
 * dropping drivers whose constructors throw. GetDevice, GetDriver and GetDrivers all go through
 * GetDevices, so every call creates fresh driver objects. The only shared state is the static
 * driverTypes list, filled under syncRoot; once it is built, assemblies added to the directory
 * later are not seen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace QuaneRen.Devices
{
	/// <summary>
	/// Реестр драйверов устройств. Драйвер - открытый класс с конструктором без параметров,
	/// реализующий IDevice и интерфейс вида устройства. Драйверы ищутся в загруженных сборках и в
	/// сборках (*.dll, *.exe) каталога приложения.
	/// </summary>
	public class DeviceInfo
	{
		#region Виды устройств
		/// <summary>
		/// Интерфейс, который реализует драйвер каждого вида. Интерфейсы названы полным именем:
		/// часть из них (принтеры, устройства вывода) лежит в сборках над этой.
		/// </summary>
		private static readonly Dictionary<DeviceType, string> deviceInterfaces = CreateDeviceInterfaces();

		/// <summary>
		/// Several device types share one interface: Printer, ReceiptPrinter and TicketPrinter all
		/// map to IFiscalPrinter, so one fiscal printer driver is listed under each of them. Types
		/// with no entry here, such as CashReceiver or H2H, never yield drivers.
		/// </summary>
		private static Dictionary<DeviceType, string> CreateDeviceInterfaces()
		{
			Dictionary<DeviceType, string> result = new Dictionary<DeviceType, string>();
			result.Add(DeviceType.Printer, "QuaneRen.Devices.Printers.IFiscalPrinter");
			result.Add(DeviceType.ReceiptPrinter, "QuaneRen.Devices.Printers.IFiscalPrinter");
			result.Add(DeviceType.TicketPrinter, "QuaneRen.Devices.Printers.IFiscalPrinter");
			result.Add(DeviceType.TextPrinter, "QuaneRen.Devices.Printers.ITextPrinter");
			result.Add(DeviceType.Scale, "QuaneRen.Devices.Scales.IScaleInput");
			result.Add(DeviceType.Indicator, "QuaneRen.Devices.OutputDevices.IIndicator");
			result.Add(DeviceType.Output, "QuaneRen.Devices.OutputDevices.IOutputDevice");
			result.Add(DeviceType.BankTerminal, "QuaneRen.Devices.BankTerminals.IBankTerminal");
			result.Add(DeviceType.BarcodeScaner, "QuaneRen.Devices.InputDevices.BarcodeScaners.IBarcodeScaner");
			result.Add(DeviceType.CardReader, "QuaneRen.Devices.InputDevices.CardReaders.ICardReader");
			result.Add(DeviceType.TMKeyReader, "QuaneRen.Devices.InputDevices.TMKeyReaders.ITMKeyReader");
			result.Add(DeviceType.Keyboard, "QuaneRen.Devices.InputDevices.Keyboards.IKeyboard");
			result.Add(DeviceType.ProximityReader, "QuaneRen.Devices.InputDevices.ProximityReaders.IProximityReader");
			result.Add(DeviceType.RemoteDevice, "QuaneRen.Devices.InputDevices.RemoteDevices.IRemoteDevice");
			result.Add(DeviceType.Action, "QuaneRen.Devices.ActionDevices.IGateDevice");
			result.Add(DeviceType.Kiosk, "QuaneRen.Devices.Kiosks.IKioskServer");
			return result;
		}
		#endregion

		/// <summary>
		/// Guards the one-time scan in LoadDriverTypes so that concurrent first calls build
		/// driverTypes only once.
		/// </summary>
		private static readonly object syncRoot = new object();
		/// <summary>
		/// Null until the first scan completes; after that, the same list is returned to every
		/// caller.
		/// </summary>
		private static List<Type> driverTypes;

		private readonly DeviceType deviceType;
		private readonly IDevice deviceDriver;

		private DeviceInfo(DeviceType deviceType, IDevice deviceDriver)
		{
			this.deviceType = deviceType;
			this.deviceDriver = deviceDriver;
		}

		/// <summary>Вид устройства.</summary>
		public DeviceType DeviceType
		{
			get { return deviceType; }
		}

		/// <summary>Экземпляр драйвера.</summary>
		public IDevice DeviceDriver
		{
			get { return deviceDriver; }
		}

		#region Реестр
		/// <summary>
		/// Все драйверы вида, каждый новым экземпляром. Вид без драйверов дает пустой массив.
		/// </summary>
		public static DeviceInfo[] GetDevices(DeviceType deviceType)
		{
			List<DeviceInfo> result = new List<DeviceInfo>();
			// Every call instantiates each matching driver anew, in the order of driverTypes.
			foreach (Type type in GetDriverTypes(deviceType))
			{
				IDevice driver = CreateDriver(type);
				// CreateDriver returns null when the driver's constructor throws, so that driver
				// is left out instead of failing the whole list.
				if (driver != null)
				{
					result.Add(new DeviceInfo(deviceType, driver));
				}
			}
			return result.ToArray();
		}

		/// <summary>
		/// Драйвер вида с именем name (IDevice.DeviceName) новым экземпляром, или null, если такого
		/// нет.
		/// </summary>
		public static DeviceInfo GetDevice(DeviceType deviceType, string name)
		{
			// Creates every driver of the type just to read its DeviceName, then returns the first
			// exact, case-sensitive match and drops the others. A null name matches a driver whose
			// DeviceName is null.
			foreach (DeviceInfo info in GetDevices(deviceType))
			{
				if (info.DeviceDriver.DeviceName == name)
				{
					return info;
				}
			}
			return null;
		}

		public static IDevice GetDriver(DeviceType deviceType, string name)
		{
			DeviceInfo info = GetDevice(deviceType, name);
			return info == null ? null : info.DeviceDriver;
		}

		/// <summary>
		/// Holds the same instances, in the same order, as GetDevices, without the DeviceInfo
		/// wrappers.
		/// </summary>
		public static IDevice[] GetDrivers(DeviceType deviceType)
		{
			DeviceInfo[] infos = GetDevices(deviceType);
			IDevice[] result = new IDevice[infos.Length];
			for (int i = 0; i < infos.Length; i++)
			{
				result[i] = infos[i].DeviceDriver;
			}
			return result;
		}

		/// <summary>Название вида устройства для показа пользователю.</summary>
		public static string DeviceTypeDescription(DeviceType deviceType)
		{
			switch (deviceType)
			{
				case DeviceType.CashReceiver: return "Приемники наличных";
				case DeviceType.Printer: return "Фискальные принтеры";
				case DeviceType.Scale: return "Весы";
				case DeviceType.Indicator: return "Индикаторы покупателя";
				case DeviceType.BankTerminal: return "Банковские терминалы";
				case DeviceType.BlankPaperSensor: return "Датчики бумаги";
				case DeviceType.BarcodeScaner: return "Сканеры штрихкода";
				case DeviceType.EquipmentCoverController: return "Датчики крышки оборудования";
				case DeviceType.H2H: return "H2H";
				case DeviceType.Protection: return "Ключи защиты";
				case DeviceType.CardReader: return "Считыватели магнитных карт";
				case DeviceType.TMKeyReader: return "Считыватели ключей Touch Memory";
				case DeviceType.Keyboard: return "Клавиатуры";
				case DeviceType.ProximityReader: return "Бесконтактные считыватели";
				case DeviceType.RemoteDevice: return "Удаленные устройства";
				case DeviceType.ReceiptPrinter: return "Чековые принтеры";
				case DeviceType.TicketPrinter: return "Принтеры билетов";
				case DeviceType.TextPrinter: return "Текстовые принтеры";
				case DeviceType.Action: return "Исполнительные устройства";
				case DeviceType.Output: return "Устройства вывода";
				case DeviceType.Kiosk: return "Киоск-серверы";
				// Types without a listed text show their enum name, or the number for an undefined
				// value.
				default: return deviceType.ToString();
			}
		}
		#endregion

		#region Поиск драйверов
		private static List<Type> GetDriverTypes(DeviceType deviceType)
		{
			List<Type> result = new List<Type>();
			string interfaceName;
			// A device type with no interface entry returns an empty list without triggering the
			// assembly scan.
			if (!deviceInterfaces.TryGetValue(deviceType, out interfaceName))
			{
				return result;
			}
			foreach (Type type in LoadDriverTypes())
			{
				// GetInterface finds an implemented interface by its name, so the match needs no
				// compile-time reference to the interface.
				if (type.GetInterface(interfaceName) != null)
				{
					result.Add(type);
				}
			}
			return result;
		}

		/// <summary>
		/// Классы драйверов всех сборок, один раз за время работы.
		/// </summary>
		private static List<Type> LoadDriverTypes()
		{
			lock (syncRoot)
			{
				// Every call after the first successful scan returns the cached list without
				// touching the disk.
				if (driverTypes != null)
				{
					return driverTypes;
				}
				Dictionary<string, Assembly> assemblies = new Dictionary<string, Assembly>();
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					// Already loaded assemblies are taken first and keyed by full name, so the
					// directory pass below does not load a second copy.
					if (!assembly.IsDynamic && !assemblies.ContainsKey(assembly.FullName))
					{
						assemblies.Add(assembly.FullName, assembly);
					}
				}
				// Only the top level of the application base directory is searched. Errors from
				// listing it are not caught, so driverTypes stays null and the next call scans
				// again.
				string directory = AppDomain.CurrentDomain.BaseDirectory;
				List<string> files = new List<string>(Directory.GetFiles(directory, "*.dll"));
				files.AddRange(Directory.GetFiles(directory, "*.exe"));
				foreach (string file in files)
				{
					try
					{
						// GetAssemblyName reads the identity without loading the file, so a file
						// whose identity matches a known assembly is never loaded.
						AssemblyName name = AssemblyName.GetAssemblyName(file);
						if (!assemblies.ContainsKey(name.FullName))
						{
							assemblies.Add(name.FullName, Assembly.LoadFrom(file));
						}
					}
					catch (Exception)
					{
						// не сборка .NET или не загружается: драйверов в ней нет
					}
				}

				List<Type> result = new List<Type>();
				foreach (Assembly assembly in assemblies.Values)
				{
					foreach (Type type in GetTypes(assembly))
					{
						// ex.Types can hold nulls for classes that failed to load, hence the null
						// check. IsPublic is false for nested types, so only top-level public,
						// non-abstract classes that implement IDevice and have a public
						// parameterless constructor qualify.
						if (type != null && type.IsClass && type.IsPublic && !type.IsAbstract
							&& typeof(IDevice).IsAssignableFrom(type)
							&& type.GetConstructor(Type.EmptyTypes) != null)
						{
							result.Add(type);
						}
					}
				}
				// Assigned only after the whole scan, so a scan that throws leaves no half-filled
				// cache.
				driverTypes = result;
				return driverTypes;
			}
		}

		private static Type[] GetTypes(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException ex)
			{
				// типы, зависимости которых не найдены, пропускаются
				return ex.Types;
			}
			catch (Exception)
			{
				// Any other failure means this assembly contributes no drivers.
				return Type.EmptyTypes;
			}
		}

		private static IDevice CreateDriver(Type type)
		{
			try
			{
				// Activator wraps exceptions thrown by the driver's constructor in
				// TargetInvocationException, which is caught below; other exception types reach
				// the caller.
				IDevice driver = (IDevice)Activator.CreateInstance(type);
				// под Mono DataReceived последовательных портов драйвера вызывает SerialDataEvents
				SerialDataEvents.Watch(driver);
				return driver;
			}
			catch (TargetInvocationException)
			{
				return null;
			}
		}
		#endregion
	}
}
