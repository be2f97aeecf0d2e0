using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.MPASPServer.SettingsSupport
{
	/// <summary>
	/// Класс, описывающий настройки веб-сервера
	/// </summary>
	[Serializable]
	public class Settings : ICloneable
	{
		private readonly int defaultPort = 80;
		private readonly int defaultSSLPort = 443;
		private int port;
		private List<string> defaultIndexes = new List<string>(8);
		private bool isStartupWithService = false;
		private string serverRootDir = string.Empty;
		private string serverStartPage = string.Empty;
		private bool isSSLSupported = false;
		private string certificateFile = string.Empty;
		private string keyPassword = string.Empty;
		private int sslPort;

		/// <summary>
		/// Конструктор
		/// </summary>
		public Settings()
		{
			// New settings start on ports 80 and 443; Clone relies on this constructor and then
			// overwrites both ports.
			port = defaultPort;
			sslPort = defaultSSLPort;
		}
		
		/// <summary>
		/// Список типов файлов для поиска индексной страницы, если имя файла не указано
		/// </summary>
		public List<string> DefaultIndexes
		{
			get { return defaultIndexes; }
		}

		/// <summary>
		/// Следует ли запускаться при запуске службы
		/// </summary>
		public bool IsStartupWithService
		{
			get { return isStartupWithService; }
			set { isStartupWithService = value; }
		}

		/// <summary>
		/// Порт, используемый для связи
		/// </summary>
		public int Port
		{
			get { return port; }
			set { port = value; }
		}

		/// <summary>
		/// Каталог, являющийся корнем сервера
		/// </summary>
		public string ServerRootDir
		{
			get { return serverRootDir; }
			set { serverRootDir = value; }
		}

		/// <summary>
		/// Файл, открываемый по умолчанию
		/// </summary>
		public string ServerStartPage
		{
			get { return serverStartPage; }
			set { serverStartPage = value; }
		}
		
		/// <summary>
		/// Поддерживается ли SSL
		/// </summary>
		public bool IsSSLSupported
		{
			get { return isSSLSupported; }
			set { isSSLSupported = value; }
		}

		/// <summary>
		/// Сертификат с закрытым ключом
		/// </summary>
		public string CertificateFile
		{
			get { return certificateFile; }
			set { certificateFile = value; }
		}

		/// <summary>
		/// Пароль для доступа к закрытому ключу
		/// </summary>
		public string KeyPassword
		{
			get { return keyPassword; }
			set { keyPassword = value; }
		}

		/// <summary>
		/// Порт для HTTPS соединения
		/// </summary>
		public int SSLPort
		{
			get { return sslPort; }
			set { sslPort = value; }
		}

		#region ICloneable Members

		/// <summary>
		/// Копирование текущего объекта
		/// </summary>
		/// <returns>Клон объекта</returns>
		public object Clone()
		{
			Settings self = new Settings();
			self.port = this.Port;
			self.isStartupWithService = this.IsStartupWithService;
			// The copy gets its own list filled with the same strings, so adding to or removing
			// from one object's index list does not affect the other.
			self.defaultIndexes.AddRange(this.DefaultIndexes.ToArray());
			self.serverRootDir = this.ServerRootDir;
			self.serverStartPage = this.ServerStartPage;
			self.isSSLSupported = this.IsSSLSupported;
			self.certificateFile = this.CertificateFile;
			self.keyPassword = this.KeyPassword;
			self.sslPort = this.SSLPort;
			return self;
		}

		#endregion

		/// <summary>
		/// Перегрузка метода сравнения для размещения в коллекции
		/// </summary>
		/// <param name="obj">Объект для сравнения</param>
		/// <returns>True, если объекты одного типа и данные равны</returns>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			if (this.GetType() != obj.GetType())
				return false;

			Settings settings = (Settings)obj;

			// Index lists must match in length and in order; the same names in a different order
			// make the settings unequal.
			bool result = (this.defaultIndexes.Count == settings.DefaultIndexes.Count);
			if (result == true)
			{
				for (int i = 0; i < this.defaultIndexes.Count; i++)
				{
					if (this.defaultIndexes[i] != settings.DefaultIndexes[i])
					{
						result = false;
						break;
					}
				}
			}

			// If the index lists already differ, the remaining fields are not compared.
			if (result == false)
				return result;

			// The key password is part of equality, so settings that differ only in the password
			// are not equal.
			return ((this.port == settings.port) &&
						(this.isStartupWithService == settings.isStartupWithService) &&
						(this.serverRootDir == settings.serverRootDir) &&
						(this.serverStartPage == settings.serverStartPage) &&
						(this.isSSLSupported == settings.isSSLSupported) &&
						(this.certificateFile == settings.certificateFile) &&
						(this.keyPassword == settings.keyPassword) &&
						(this.sslPort == settings.sslPort)
						);
		}

		/// <summary>
		/// Перегрузка метода получения хэш-кода
		/// </summary>
		/// <returns>Хэш-код объекта</returns>
		public override int GetHashCode()
		{
			// Only the count of index names feeds the hash, not the names themselves; equal
			// settings always have equal counts, so the hash stays consistent with Equals.
			int hash =
				this.port.GetHashCode() &
				this.isStartupWithService.GetHashCode() &
				this.defaultIndexes.Count.GetHashCode() &
				this.serverRootDir.GetHashCode() &
				this.serverStartPage.GetHashCode() &
				this.isSSLSupported.GetHashCode() &
				this.certificateFile.GetHashCode() &
				this.keyPassword.GetHashCode() &
				this.sslPort.GetHashCode();

			return hash;
		}
	}
}
