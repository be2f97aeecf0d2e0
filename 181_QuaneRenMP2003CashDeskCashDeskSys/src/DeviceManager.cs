using System;
using System.Collections.Generic;
using System.Drawing;
using QuaneRen.Devices;
using QuaneRen.Devices.InputDevices.RemoteDevices;
using QuaneRen.Devices.OutputDevices;
using QuaneRen.Devices.Printers;
using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys
{
	/// <summary>
	/// Устройства кассы: драйверы (DeviceInfo) устройств подсистем профиля, открытые на их портах
	/// с параметрами из профиля. Основной принтер - первый фискальный принтер подсистемы принтеров,
	/// индикаторы - дисплеи подсистемы дисплеев.
	/// </summary>
	public partial class DeviceManager
	{
		/// <summary>
		/// Принтеры кассы.
		/// </summary>
		public partial class PrinterManager
		{
			private readonly List<IFiscalPrinter> printers = new List<IFiscalPrinter>();

			internal void Add(IFiscalPrinter printer)
			{
				printers.Add(printer);
			}

			internal void Clear()
			{
				printers.Clear();
			}

			/// <summary>Открытые фискальные принтеры.</summary>
			public IFiscalPrinter[] Printers
			{
				get { return printers.ToArray(); }
			}

			/// <summary>
			/// Основной принтер (печать чеков); нет - MPCashDeskException.
			/// </summary>
			public IFiscalPrinter PrimaryPrinter
			{
				get
				{
					if (printers.Count == 0)
					{
						throw new MPCashDeskException(CashDeskStings.GetString(CashDeskStings.PrimaryPrinterNotFound));
					}
					return printers[0];
				}
			}

			/// <summary>
			/// Отчёт основного принтера по его номеру (IFiscalPrinter.PrintExtReport).
			/// </summary>
			public void PrintUserReport(int reportId, object[] parameters)
			{
				PrimaryPrinter.PrintExtReport(reportId, parameters);
			}
		}

		/// <summary>
		/// Индикаторы (дисплеи покупателя) кассы: сообщение уходит на каждый.
		/// </summary>
		public class IndicatorsManager
		{
			private readonly List<IIndicator> indicators = new List<IIndicator>();

			internal void Add(IIndicator indicator)
			{
				indicators.Add(indicator);
			}

			internal void Remove()
			{
				indicators.Clear();
			}

			public IIndicator[] Indicators
			{
				get { return indicators.ToArray(); }
			}

			public void ShowMessage(string message)
			{
				foreach (IIndicator indicator in indicators)
				{
					Run(delegate { indicator.ShowMessage(message); }, indicator);
				}
			}

			public void ShowMessage(string[] messages)
			{
				foreach (IIndicator indicator in indicators)
				{
					Run(delegate { indicator.ShowMessage(messages); }, indicator);
				}
			}

			/// <summary>Строка row индикаторов.</summary>
			public void ShowMessage(string message, int row)
			{
				foreach (IIndicator indicator in indicators)
				{
					Run(delegate { indicator.ShowMessage(message, row); }, indicator);
				}
			}

			/// <summary>Строка row индикаторов: caption слева, value справа (по длине строки индикатора).</summary>
			public void ShowMessage(string caption, string value, int row)
			{
				foreach (IIndicator indicator in indicators)
				{
					string left = caption ?? string.Empty;
					string right = value ?? string.Empty;
					int spaces = Math.Max(1, indicator.RowLength - left.Length - right.Length);
					string line = left + new string(' ', spaces) + right;
					Run(delegate { indicator.ShowMessage(line, row); }, indicator);
				}
			}

			/// <summary>QR-код qr с сообщением на дополнительных дисплеях.</summary>
			public void ShowQrMessage(string qr, string message)
			{
				foreach (IIndicator indicator in indicators)
				{
					if (indicator.IsAddDisplay)
					{
						Run(delegate { indicator.ShowAddDisplayQr(qr, message); }, indicator);
					}
				}
			}

			public void Clear()
			{
				foreach (IIndicator indicator in indicators)
				{
					Run(delegate { indicator.Clear(); }, indicator);
				}
			}

			public void ShowAddDisplayMessage(Image image, string message)
			{
				foreach (IIndicator indicator in indicators)
				{
					if (indicator.IsAddDisplay)
					{
						Run(delegate { indicator.ShowAddDisplayMessage(image, message); }, indicator);
					}
				}
			}

			public void CloseAddDisplayMessage()
			{
				foreach (IIndicator indicator in indicators)
				{
					if (indicator.IsAddDisplay)
					{
						Run(delegate { indicator.CloseAddDisplayMessage(); }, indicator);
					}
				}
			}

			/// <summary>Ошибка дисплея пишется в журнал: продажа идёт дальше.</summary>
			private static void Run(Action action, IIndicator indicator)
			{
				try
				{
					action();
				}
				catch (Exception ex)
				{
					Log.Write(ex, indicator);
				}
			}
		}

		private static DeviceManager uniqueInstance;
		private static readonly object sync = new object();

		private readonly PrinterManager printManager = new PrinterManager();
		private readonly IndicatorsManager indicatorManager = new IndicatorsManager();
		private readonly List<IDevice> opened = new List<IDevice>();
		private readonly List<IRemoteDevice> remoteDevices = new List<IRemoteDevice>();

		public static DeviceManager GetUniqueInstance()
		{
			lock (sync)
			{
				if (uniqueInstance == null)
				{
					uniqueInstance = new DeviceManager();
				}
				return uniqueInstance;
			}
		}

		/// <summary>
		/// Драйверы устройств вида deviceType из папки программы.
		/// </summary>
		public static DeviceInfo[] GetDeviceNames(DeviceType deviceType)
		{
			return DeviceInfo.GetDevices(deviceType);
		}

		public PrinterManager PrintManager
		{
			get { return printManager; }
		}

		public IndicatorsManager IndicatorManager
		{
			get { return indicatorManager; }
		}

		/// <summary>
		/// Настроечные устройства профиля (IRemoteDevice: например, управление синхронизацией).
		/// </summary>
		public IRemoteDevice[] GetRemoteDevices()
		{
			return remoteDevices.ToArray();
		}

		/// <summary>
		/// Открывает устройства подсистем профиля, кроме защиты (прежние закрываются). Устройство,
		/// драйвер которого не найден или не открылся, - MPCashDeskException.
		/// </summary>
		public void Init(CashProfile profile)
		{
			Close();
			try
			{
				Open(profile);
			}
			catch (Exception)
			{
				// открытые до ошибки устройства закрываются
				Close();
				throw;
			}
		}

		private void Open(CashProfile profile)
		{
			CashProfile.Device[] printers = profile.Subsystems.GetDevices(Const.Subsystems.Printer);
			CashProfile.Device[] displays = profile.Subsystems.GetDevices(Const.Subsystems.ExtDisplay);
			CashProfile.Device[] protection = profile.Subsystems.GetDevices(Const.Subsystems.Protection);
			foreach (CashProfile.Device device in profile.Subsystems.GetDevices(Const.Subsystems.CashDesk))
			{
				// Защита - принтеры Windows, не драйверы: их не открывают; место устройства без драйвера - устройство не выбрано.
				if (Array.IndexOf(protection, device) >= 0 || string.IsNullOrEmpty(device.DeviceName))
				{
					continue;
				}
				IDevice driver = CreateDriver(profile, device);
				OpenDriver(driver, device);
				opened.Add(driver);
				InitBankTerminal(profile, device, driver);
				if (Array.IndexOf(printers, device) >= 0 && driver is IFiscalPrinter)
				{
					printManager.Add((IFiscalPrinter)driver);
					SetPaymentTypes((IFiscalPrinter)driver);
				}
				if (Array.IndexOf(displays, device) >= 0 && driver is IIndicator)
				{
					indicatorManager.Add((IIndicator)driver);
				}
			}
			foreach (CashProfile.Device device in profile.Devices.Devices)
			{
				if (device.DeviceType == DeviceType.RemoteDevice)
				{
					IRemoteDevice remote = CreateDriver(profile, device) as IRemoteDevice;
					if (remote != null)
					{
						remoteDevices.Add(remote);
					}
				}
			}
		}

		/// <summary>
		/// Названия видов оплаты на принтере, который их берёт от кассы (064/065: подписи оплат чека и отчётов).
		/// </summary>
		private static void SetPaymentTypes(IFiscalPrinter printer)
		{
			if (printer.Features == null || !printer.Features.SetPaymentTypes)
			{
				return;
			}
			Dictionary<PaymentType, string> names = new Dictionary<PaymentType, string>();
			names[PaymentType.Cash] = "Наличные";
			names[PaymentType.Card] = "Карта";
			// отчёты по кассирам 064/065 подписывают наличные оплаты (SALESTYPE 1) этим местом
			names[PaymentType.Check] = "Наличные";
			names[PaymentType.Credit] = "Кредит";
			names[PaymentType.Ext1] = "Доп. оплата 1";
			names[PaymentType.Ext2] = "Доп. оплата 2";
			names[PaymentType.Ext3] = "Доп. оплата 3";
			printer.SetPaymentTypes(names);
			// карта - безналичная оплата регистратора (064 иначе шлёт её как прочую)
			Dictionary<PaymentType, bool> additional = new Dictionary<PaymentType, bool>();
			additional[PaymentType.Card] = false;
			printer.SetAdditionalPayment(additional);
		}

		private static IDevice CreateDriver(CashProfile profile, CashProfile.Device device)
		{
			IDevice driver = DeviceInfo.GetDriver(device.DeviceType, device.DeviceName);
			if (driver == null)
			{
				throw new MPCashDeskException(string.Format(CashDeskStings.GetString(CashDeskStings.DriverNotFound), device.DeviceName));
			}
			Parameter[] defaults = driver.Parameters;
			if (defaults != null)
			{
				driver.Parameters = profile.Devices.GetDeviceParameters(device.IdDevice, defaults);
			}
			return driver;
		}

		private static void OpenDriver(IDevice driver, CashProfile.Device device)
		{
			try
			{
				driver.Open(device.DevicePort);
			}
			catch (Exception ex)
			{
				Log.Write(ex, driver);
				throw new MPCashDeskException(string.Format(CashDeskStings.GetString(CashDeskStings.DeviceNotOpened),
					device.DeviceFriendlyName, device.DevicePort) + " " + ex.Message, ex);
			}
		}

		/// <summary>
		/// Закрывает открытые устройства.
		/// </summary>
		public void Close()
		{
			foreach (IDevice driver in opened)
			{
				try
				{
					driver.Close();
				}
				catch (Exception ex)
				{
					Log.Write(ex, driver);
				}
			}
			opened.Clear();
			remoteDevices.Clear();
			printManager.Clear();
			indicatorManager.Remove();
			BankTerminalHolder.Clear();
		}
	}
}
