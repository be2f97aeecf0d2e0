/*
 * Lists the input-device drivers that the QuaneRen.Devices registry reports, grouped into the few
 * categories the picker window shows. LoadData walks a fixed table that maps each registry
 * DeviceType to a window group and asks DeviceInfo.GetDevices for each one. It drops repeats and
 * then publishes the result as an array through Source. The window subscribes to the start and
 * finish events and reads Source after the finish.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.Devices;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>
	/// Группы устройств ввода окна выбора; значение — номер картинки группы в окне.
	/// </summary>
	public enum InputDeviceType
	{
		BarCodeReader = 0,
		CardReader = 1,
		TMKey = 2,
		Other = 3,
		FiscalPrinter = 4
	}

	/// <summary>Установленный драйвер устройства ввода.</summary>
	[Serializable]
	public class InputDeviceDriverInfo
	{
		/// <summary>
		/// Both fields are set once in the constructor and are only read afterwards.
		/// </summary>
		private readonly InputDeviceType deviceType;
		private readonly string deviceFriendlyName;

		public InputDeviceDriverInfo(InputDeviceType deviceType, string deviceFriendlyName)
		{
			this.deviceType = deviceType;
			this.deviceFriendlyName = deviceFriendlyName;
		}

		public InputDeviceType DeviceType
		{
			get { return deviceType; }
		}

		public string DeviceFriendlyName
		{
			get { return deviceFriendlyName; }
		}
	}

	#region Interfaces of the input device window

	public interface IChooseInputDeviceFormShowInputDevicesDomain
	{
		InputDeviceDriverInfo[] Source { get; }
		void LoadData();
	}

	public interface IChooseInputDeviceFormInputDevicesDomain
	{
		event MethodInvoker SourceUpdatingWasFinished;
		event InfoEventHandler NeedToUpdateDBOperationInformation;
		IChooseInputDeviceFormShowInputDevicesDomain IShowDomain { get; }
	}

	public interface IChooseInputDeviceFormDomain
	{
		IChooseInputDeviceFormInputDevicesDomain IInputDevicesDomain { get; }
		void Clear();
	}

	#endregion

	/// <summary>
	/// Окно выбора устройства ввода: драйверы, установленные рядом с программой (реестр драйверов
	/// QuaneRen.Devices), по группам сканеров, считывателей карт и ключей, принтеров и прочих.
	/// </summary>
	internal class ChooseInputDeviceFormDomain : BaseDomain, IChooseInputDeviceFormDomain,
		IChooseInputDeviceFormInputDevicesDomain, IChooseInputDeviceFormShowInputDevicesDomain
	{
		/// <summary>
		/// The order here sets the order of the resulting list. Several registry kinds fold into
		/// one group: CardReader and ProximityReader both land in CardReader, while Keyboard and
		/// RemoteDevice both land in Other.
		/// </summary>
		private static readonly KeyValuePair<DeviceType, InputDeviceType>[] groups = new KeyValuePair<DeviceType, InputDeviceType>[]
		{
			new KeyValuePair<DeviceType, InputDeviceType>(DeviceType.BarcodeScanner, InputDeviceType.BarCodeReader),
			new KeyValuePair<DeviceType, InputDeviceType>(DeviceType.CardReader, InputDeviceType.CardReader),
			new KeyValuePair<DeviceType, InputDeviceType>(DeviceType.ProximityReader, InputDeviceType.CardReader),
			new KeyValuePair<DeviceType, InputDeviceType>(DeviceType.TMKeyReader, InputDeviceType.TMKey),
			new KeyValuePair<DeviceType, InputDeviceType>(DeviceType.Printer, InputDeviceType.FiscalPrinter),
			new KeyValuePair<DeviceType, InputDeviceType>(DeviceType.Keyboard, InputDeviceType.Other),
			new KeyValuePair<DeviceType, InputDeviceType>(DeviceType.RemoteDevice, InputDeviceType.Other)
		};

		/// <summary>
		/// Source starts as an empty array, not null, so it can be read before the first load.
		/// </summary>
		private InputDeviceDriverInfo[] source = new InputDeviceDriverInfo[0];

		public ChooseInputDeviceFormDomain()
		{
		}

		public IChooseInputDeviceFormInputDevicesDomain IInputDevicesDomain { get { return this; } }
		public IChooseInputDeviceFormShowInputDevicesDomain IShowDomain { get { return this; } }

		public InputDeviceDriverInfo[] Source
		{
			get { return source; }
		}

		public void LoadData()
		{
			RaiseSourceUpdatingWasStarted();
			Inform("Поиск драйверов устройств...");
			List<InputDeviceDriverInfo> drivers = new List<InputDeviceDriverInfo>();
			List<string> seen = new List<string>();
			foreach (KeyValuePair<DeviceType, InputDeviceType> group in groups)
			{
				foreach (DeviceInfo info in DeviceInfo.GetDevices(group.Key))
				{
					// Драйвер нескольких видов одной группы показывается в ней один раз.
					string key = group.Value + "|" + info.DeviceDriver.GetType().FullName;
					// The key joins the group's enum name with the driver's full type name, for
					// example CardReader|Some.Driver. A driver class found under both CardReader
					// and ProximityReader therefore yields one entry. The same class found in two
					// different groups appears once in each.
					if (seen.Contains(key))
						continue;
					seen.Add(key);
					drivers.Add(new InputDeviceDriverInfo(group.Value, info.DeviceDriver.DeviceFriendlyName));
				}
			}
			// Source keeps the previous array until every group has been scanned.
			source = drivers.ToArray();
			RaiseSourceUpdatingWasFinished();
		}
	}
}
