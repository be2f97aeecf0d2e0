using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace QuaneRen.Globals.License
{
	/// <summary>
	/// Менеджер лицензий: установленные на машине лицензии, действующие для системы провайдеры
	/// и значения их параметров (число рабочих мест и т.п.).
	/// Хранилище лицензий в этот слой не входит, поэтому установленных лицензий всегда нет:
	/// GetValidLicProviders возвращает пустой массив, ParamValue - null, и вызывающие
	/// работают как с нелицензированной программой (предлагают установить лицензию, отказывают
	/// в подключениях).
	/// </summary>
	public class MPLicenseEx
	{
		/// <summary>
		/// Значение параметра "число рабочих мест", означающее "без ограничения".
		/// Не 0: отсутствующий параметр читается вызывающими как 0 подключений и должен
		/// давать отказ, а не неограниченную лицензию.
		/// </summary>
		public const int UnlimitedWorkPlaces = -1;

		private readonly List<LicProviderEntry> installedProviders;

		public MPLicenseEx()
		{
			installedProviders = LoadInstalledProviders();
		}

		/// <summary>
		/// Действующие на сегодня провайдеры лицензий для системы systemID.
		/// Пустой массив - лицензии нет.
		/// </summary>
		public LicProviderEntry[] GetValidLicProviders(int systemID)
		{
			List<LicProviderEntry> result = new List<LicProviderEntry>();
			DateTime today = DateTime.Now.Date;

			foreach (LicProviderEntry entry in installedProviders)
			{
				if (entry.SystemID != systemID)
					continue;
				if (!entry.IsDateUnlimited && entry.ExpirationDate.Date < today)
					continue;
				result.Add(entry);
			}

			return result.ToArray();
		}

		/// <summary>
		/// Значение параметра paramKey первого действующего провайдера системы systemID,
		/// у которого этот параметр есть; null, если параметра (или лицензии) нет.
		/// </summary>
		public object ParamValue(int systemID, int paramKey)
		{
			foreach (LicProviderEntry entry in GetValidLicProviders(systemID))
			{
				if (entry.Parameters.Exists(paramKey))
					return entry.Parameters.GetByKey(paramKey).IntValue;
			}

			return null;
		}

		/// <summary>
		/// MAC-адрес первого сетевого адаптера (не loopback), по которому машина
		/// отличается от других, в виде "00-1A-2B-3C-4D-5E"; пустая строка, если адаптеров нет.
		/// </summary>
		public static string FirstMACAddress
		{
			get
			{
				try
				{
					foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
					{
						if (adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback)
							continue;

						byte[] bytes = adapter.GetPhysicalAddress().GetAddressBytes();
						if (bytes.Length == 0)
							continue;

						string[] parts = new string[bytes.Length];
						for (int i = 0; i < bytes.Length; i++)
							parts[i] = bytes[i].ToString("X2");
						return String.Join("-", parts);
					}
				}
				catch (NetworkInformationException)
				{
				}

				return String.Empty;
			}
		}

		/// <summary>
		/// Установленные на машине лицензии. Хранилища лицензий в этом слое нет,
		/// поэтому список всегда пуст.
		/// </summary>
		private static List<LicProviderEntry> LoadInstalledProviders()
		{
			return new List<LicProviderEntry>();
		}
	}
}
