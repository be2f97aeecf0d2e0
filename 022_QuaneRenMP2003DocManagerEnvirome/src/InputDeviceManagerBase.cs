using System;
using System.Collections.Generic;
using QuaneRen.Devices;

namespace QuaneRen.MP2003.DocManager.Enviroment
{
	/// <summary>
	/// Менеджер устройств ввода рабочего места: открывает устройства подсистем профиля и сообщает
	/// прочитанное ими (код товара от устройств подсистемы «Товары»).
	/// </summary>
	public abstract class InputDeviceManagerBase
	{
		public delegate void DeviceManagerEventHandler(object sender, InputDeviceManagerEventArgs args);

		/// <summary>
		/// Код, прочитанный устройством подсистемы «Товары» (сканер штрихкода …).
		/// </summary>
		public event DeviceManagerEventHandler ArticleMessage;

		/// <summary>Открывает устройства.</summary>
		public abstract void Start();

		/// <summary>Закрывает устройства; повторный вызов ничего не делает.</summary>
		public abstract void Stop();

		protected void OnArticleMessage(string message)
		{
			DeviceManagerEventHandler handler = ArticleMessage;
			if (handler != null)
				handler(this, new InputDeviceManagerEventArgs(message));
		}
	}

	/// <summary>
	/// Менеджер устройств по профилю рабочего места (ProfileSettings): устройства подсистемы
	/// «Товары», открытые драйвером, найденным через DeviceInfo.
	/// </summary>
	internal sealed class InputDeviceManager : InputDeviceManagerBase
	{
		private readonly object guard = new object();
		private readonly List<Device> openedDevices = new List<Device>();

		public override void Start()
		{
			lock (guard)
			{
				Stop();
				List<string> errors = new List<string>();
				Subsystem articleSubsystem = ProfileSettings.GetUniqueInstance().GetSubsystem(SubsystemType.Article);
				if (articleSubsystem == null)
					return;
				foreach (Device device in articleSubsystem.Devices)
				{
					try
					{
						device.DeviceDriver.Open(device.Port);
					}
					catch (Exception ex)
					{
						errors.Add(string.Format("{0}: {1}", device, ex.Message));
						continue;
					}
					IDeviceMessage messageDevice = device.DeviceDriver as IDeviceMessage;
					if (messageDevice != null)
						messageDevice.StringDataInputed += OnStringDataInputed;
					openedDevices.Add(device);
				}
				if (errors.Count > 0)
					throw new DeviceException(string.Join(Environment.NewLine, errors.ToArray()));
			}
		}

		public override void Stop()
		{
			lock (guard)
			{
				foreach (Device device in openedDevices)
				{
					IDeviceMessage messageDevice = device.DeviceDriver as IDeviceMessage;
					if (messageDevice != null)
						messageDevice.StringDataInputed -= OnStringDataInputed;
					try
					{
						device.DeviceDriver.Close();
					}
					catch (Exception ex)
					{
						QuaneRen.Globals.Log.Write(ex, this);
					}
				}
				openedDevices.Clear();
			}
		}

		private void OnStringDataInputed(object sender, StringDataInputedEventArgs e)
		{
			// Часть сообщения ждёт остального; сообщается только прочитанный целиком код.
			if (e.PieceOfMessage || string.IsNullOrEmpty(e.Message))
				return;
			OnArticleMessage(e.Message.Trim());
		}
	}

	/// <summary>
	/// Точка доступа к общим объектам окружения.
	/// </summary>
	public static class EnviromentFactory
	{
		private static readonly object guard = new object();
		private static InputDeviceManagerBase deviceManager;

		/// <summary>
		/// Менеджер устройств ввода рабочего места (один на программу).
		/// </summary>
		public static InputDeviceManagerBase GetDeviceManager()
		{
			lock (guard)
			{
				if (deviceManager == null)
					deviceManager = new InputDeviceManager();
				return deviceManager;
			}
		}
	}
}
