using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Reflection;
using System.Threading;

namespace QuaneRen.Devices
{
	/// <summary>
	/// Событие SerialPort.DataReceived для драйверов, созданных DeviceInfo. Mono 6.8 объявляет это
	/// событие, но никогда его не вызывает; здесь оно вызывается так, как его вызывает .NET Framework:
	/// SerialData.Chars, когда в открытом драйвером порту ждут байты, один раз, пока обработчик не
	/// вернется. Под .NET Framework (нет Mono.Runtime) ничего не делается. Драйвер, созданный не
	/// DeviceInfo (повторный драйвер TS-сервера 148), берется под наблюдение здесь же.
	/// </summary>
	public static class SerialDataEvents
	{
		private static readonly bool isMono = Type.GetType("Mono.Runtime") != null;
		private static readonly MethodInfo onDataReceived = typeof(SerialPort).GetMethod("OnDataReceived",
			BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(SerialDataReceivedEventArgs) }, null);
		private static readonly ConstructorInfo argsConstructor = typeof(SerialDataReceivedEventArgs).GetConstructor(
			BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(SerialData) }, null);

		private static readonly object syncRoot = new object();
		private static readonly Dictionary<Type, FieldInfo[]> portFields = new Dictionary<Type, FieldInfo[]>();
		private static readonly List<WeakReference> drivers = new List<WeakReference>();
		private static readonly List<SerialPort> raising = new List<SerialPort>();
		private static Thread thread;

		/// <summary>
		/// Берет драйвер под наблюдение, если в его полях может быть SerialPort.
		/// </summary>
		public static void Watch(IDevice driver)
		{
			if (!isMono || onDataReceived == null || argsConstructor == null || GetPortFields(driver.GetType()).Length == 0)
			{
				return;
			}
			lock (syncRoot)
			{
				drivers.Add(new WeakReference(driver));
				if (thread == null)
				{
					thread = new Thread(Run);
					thread.IsBackground = true;
					thread.Name = "SerialPort.DataReceived";
					thread.Start();
				}
			}
		}

		private static FieldInfo[] GetPortFields(Type type)
		{
			lock (portFields)
			{
				FieldInfo[] result;
				if (!portFields.TryGetValue(type, out result))
				{
					List<FieldInfo> fields = new List<FieldInfo>();
					for (Type t = type; t != null; t = t.BaseType)
					{
						foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						{
							if (typeof(SerialPort).IsAssignableFrom(field.FieldType))
							{
								fields.Add(field);
							}
						}
					}
					result = fields.ToArray();
					portFields.Add(type, result);
				}
				return result;
			}
		}

		private static void Run()
		{
			while (true)
			{
				Thread.Sleep(20);
				List<object> alive = new List<object>();
				lock (syncRoot)
				{
					drivers.RemoveAll(delegate(WeakReference reference)
					{
						object driver = reference.Target;
						if (driver == null)
						{
							return true;
						}
						alive.Add(driver);
						return false;
					});
				}
				foreach (object driver in alive)
				{
					foreach (FieldInfo field in GetPortFields(driver.GetType()))
					{
						SerialPort port = field.GetValue(driver) as SerialPort;
						try
						{
							if (port != null && port.IsOpen && port.BytesToRead > 0)
							{
								Raise(port);
							}
						}
						catch (Exception)
						{
							// порт закрылся во время проверки
						}
					}
				}
			}
		}

		/// <summary>
		/// Вызывает событие в пуле потоков; пока обработчик порта работает, порт не трогается.
		/// </summary>
		private static void Raise(SerialPort port)
		{
			lock (raising)
			{
				if (raising.Contains(port))
				{
					return;
				}
				raising.Add(port);
			}
			ThreadPool.QueueUserWorkItem(delegate
			{
				try
				{
					onDataReceived.Invoke(port, new object[] { argsConstructor.Invoke(new object[] { SerialData.Chars }) });
				}
				catch (Exception)
				{
					// исключение обработчика отбрасывается: порт открыт драйвером, ему и отвечать
				}
				finally
				{
					lock (raising)
					{
						raising.Remove(port);
					}
				}
			});
		}
	}
}
