using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace QuaneRen.Globals
{
	/// <summary>
	/// Настройки программы в XML-файле (имя файла задаёт Init):
	/// &lt;Settings&gt;&lt;Parameter Name="..." Value="..." Crypted="..." Comment="..." /&gt;&lt;/Settings&gt;.
	/// Каждый SetParameter сразу сохраняет файл.
	/// </summary>
	public sealed class FileSettings
	{
		private const string RootElement = "Settings";
		private const string ParameterElement = "Parameter";
		private const string NameAttribute = "Name";
		private const string ValueAttribute = "Value";
		private const string CryptedAttribute = "Crypted";
		private const string CommentAttribute = "Comment";

		private static readonly object syncRoot = new object();
		private static string settingsPath = null;
		private static XmlDocument document = null;

		private FileSettings()
		{
		}

		/// <summary>
		/// Открыть файл настроек. Относительный путь считается от каталога программы.
		/// Отсутствующий файл не ошибка: он будет создан первым SetParameter.
		/// Файл, который не читается как XML, - исключение.
		/// </summary>
		public static void Init(string fileName)
		{
			if (fileName == null || fileName.Length == 0)
			{
				throw new ArgumentNullException("fileName");
			}
			string path = Path.IsPathRooted(fileName)
				? fileName
				: Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
			path = Path.GetFullPath(path);

			XmlDocument doc = new XmlDocument();
			if (File.Exists(path))
			{
				doc.Load(path);
				if (doc.DocumentElement == null)
				{
					doc.AppendChild(doc.CreateElement(RootElement));
				}
			}
			else
			{
				doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
				doc.AppendChild(doc.CreateElement(RootElement));
			}

			lock (syncRoot)
			{
				settingsPath = path;
				document = doc;
			}
		}

		/// <summary>
		/// Init уже вызван.
		/// </summary>
		public static bool IsInitialized
		{
			get
			{
				lock (syncRoot)
				{
					return document != null;
				}
			}
		}

		/// <summary>
		/// Полное имя файла настроек (null до Init).
		/// </summary>
		public static string SettingsPath
		{
			get
			{
				lock (syncRoot)
				{
					return settingsPath;
				}
			}
		}

		/// <summary>
		/// Файл настроек существует на диске.
		/// </summary>
		public static bool IsSettingsExist()
		{
			string path = SettingsPath;
			return path != null && File.Exists(path);
		}

		/// <summary>
		/// В настройках есть параметр с таким именем.
		/// </summary>
		public static bool IsParameterExist(string name)
		{
			lock (syncRoot)
			{
				return FindParameter(name) != null;
			}
		}

		/// <summary>
		/// Значение параметра. Нет параметра - ArgumentException.
		/// </summary>
		public static string GetString(string name)
		{
			lock (syncRoot)
			{
				XmlElement element = FindParameter(name);
				if (element == null)
				{
					throw new ArgumentException(String.Format(
						"Параметр \"{0}\" не найден в файле настроек \"{1}\"", name, settingsPath), "name");
				}
				return ReadValue(element);
			}
		}

		/// <summary>
		/// Значение параметра или defaultValue, если параметра нет.
		/// </summary>
		public static string GetString(string name, string defaultValue)
		{
			lock (syncRoot)
			{
				XmlElement element = FindParameter(name);
				return element == null ? defaultValue : ReadValue(element);
			}
		}

		/// <summary>
		/// Целое значение параметра. Нет параметра - ArgumentException, не число - FormatException.
		/// </summary>
		public static int GetInt(string name)
		{
			return Int32.Parse(GetString(name).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Целое значение параметра или defaultValue, если параметра нет или он не число.
		/// </summary>
		public static int GetInt(string name, int defaultValue)
		{
			string value = GetString(name, null);
			int result;
			if (value == null || !Int32.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
			{
				return defaultValue;
			}
			return result;
		}

		/// <summary>
		/// Записать параметр и сохранить файл.
		/// </summary>
		public static void SetParameter(string name, string value)
		{
			SetParameter(name, value, false, null);
		}

		/// <summary>
		/// Записать целый параметр и сохранить файл.
		/// </summary>
		public static void SetParameter(string name, int value)
		{
			SetParameter(name, value.ToString(CultureInfo.InvariantCulture), false, null);
		}

		/// <summary>
		/// Записать параметр и сохранить файл.
		/// </summary>
		/// <param name="crypted">Хранить значение через Crypt (пароли)</param>
		public static void SetParameter(string name, string value, bool crypted)
		{
			SetParameter(name, value, crypted, null);
		}

		/// <summary>
		/// Записать параметр с комментарием и сохранить файл. Пустой или null комментарий
		/// оставляет прежний.
		/// </summary>
		/// <param name="crypted">Хранить значение через Crypt (пароли)</param>
		public static void SetParameter(string name, string value, bool crypted, string comment)
		{
			if (name == null || name.Length == 0)
			{
				throw new ArgumentNullException("name");
			}
			lock (syncRoot)
			{
				if (document == null)
				{
					throw new InvalidOperationException("Файл настроек не задан (FileSettings.Init не вызван)");
				}
				XmlElement element = FindParameter(name);
				if (element == null)
				{
					element = document.CreateElement(ParameterElement);
					element.SetAttribute(NameAttribute, name);
					document.DocumentElement.AppendChild(element);
				}
				if (value == null)
				{
					value = String.Empty;
				}
				element.SetAttribute(ValueAttribute, crypted ? new Crypt().CryptValue(value) : value);
				element.SetAttribute(CryptedAttribute, crypted ? "true" : "false");
				if (comment != null && comment.Length > 0)
				{
					element.SetAttribute(CommentAttribute, comment);
				}
				Save();
			}
		}

		/// <summary>
		/// Вызывается под syncRoot.
		/// </summary>
		private static XmlElement FindParameter(string name)
		{
			if (document == null || name == null)
			{
				return null;
			}
			foreach (XmlNode node in document.DocumentElement.ChildNodes)
			{
				XmlElement element = node as XmlElement;
				if (element != null && element.Name == ParameterElement && element.GetAttribute(NameAttribute) == name)
				{
					return element;
				}
			}
			return null;
		}

		private static string ReadValue(XmlElement element)
		{
			string value = element.GetAttribute(ValueAttribute);
			if (String.Compare(element.GetAttribute(CryptedAttribute), "true", true, CultureInfo.InvariantCulture) == 0)
			{
				value = new Crypt().UncryptValue(value);
			}
			return value;
		}

		/// <summary>
		/// Вызывается под syncRoot. Пишет во временный файл и заменяет им прежний,
		/// чтобы сбой посреди записи не испортил настройки.
		/// </summary>
		private static void Save()
		{
			string dir = Path.GetDirectoryName(settingsPath);
			if (dir != null && dir.Length > 0)
			{
				Directory.CreateDirectory(dir);
			}
			string temp = settingsPath + ".tmp";
			document.Save(temp);
			if (File.Exists(settingsPath))
			{
				File.Delete(settingsPath);
			}
			File.Move(temp, settingsPath);
		}
	}
}
