/*
 * Keeps ini-style settings in an in-memory XML document: an IniFile root element, nested Section
 * elements and Key elements, each named by a Name attribute, with the value held as element text.
 * Every read and write resolves the section path in RootSection through GetSection and finds
 * children by element name and Name attribute with FindChild. Typed Write methods turn values into
 * invariant strings for WriteValue, and typed Read methods parse what ReadValue returns, falling
 * back to the caller's default. Only the loading constructor and UpdateFile touch a stream.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace QuaneRen.Globals
{
	/// <summary>
	/// Файл настроек в духе ini-файла, хранимый в XML: разделы (секции) с именованными
	/// значениями. Текущий раздел задаётся путём RootSection: RootName - корень,
	/// RootName + "Имя" - раздел "Имя" в корне, разделы глубже отделяются символом '/'.
	/// Write* создаёт недостающие разделы; Read* из отсутствующего раздела или ключа,
	/// а также из значения не того формата, возвращает значение по умолчанию.
	/// Числа хранятся в инвариантной культуре, двоичные данные - в Base64.
	/// </summary>
	public class XmlIniFile
	{
		/// <summary>
		/// Путь корневого раздела.
		/// </summary>
		public const string RootName = "/";

		private const char PathSeparator = '/';
		private const string DocumentElementName = "IniFile";
		private const string SectionElement = "Section";
		private const string KeyElement = "Key";
		private const string NameAttribute = "Name";

		/// <summary>
		/// The whole file lives in this document; edits change only memory until UpdateFile saves
		/// it.
		/// </summary>
		private readonly XmlDocument document;
		/// <summary>
		/// Path of the section that all element, read and write calls work in; never null or empty,
		/// because the setter maps both to RootName.
		/// </summary>
		private string rootSection = RootName;

		/// <summary>
		/// Пустой файл.
		/// </summary>
		public XmlIniFile()
		{
			this.document = new XmlDocument();
			this.document.PreserveWhitespace = true;
			this.document.AppendChild(this.document.CreateXmlDeclaration("1.0", "utf-8", null));
			this.document.AppendChild(this.document.CreateElement(DocumentElementName));
		}

		/// <summary>
		/// Файл, прочитанный из потока (поток не закрывается).
		/// </summary>
		public XmlIniFile(Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			this.document = new XmlDocument();
			// Whitespace is kept so a loaded file is saved back with its own layout; new elements
			// are added without any.
			this.document.PreserveWhitespace = true;
			this.document.Load(stream);
			// Only a root named IniFile is accepted; any other well-formed XML throws here, after
			// the stream has already been read.
			if (this.document.DocumentElement == null || this.document.DocumentElement.Name != DocumentElementName)
			{
				throw new XmlException("Поток не содержит XmlIniFile");
			}
		}

		/// <summary>
		/// Путь текущего раздела (RootName - корень).
		/// </summary>
		public string RootSection
		{
			get { return this.rootSection; }
			set { this.rootSection = value == null || value.Length == 0 ? RootName : value; }
		}

		/// <summary>
		/// Записать файл в поток.
		/// </summary>
		public void UpdateFile(Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			this.document.Save(stream);
		}

		#region Elements
		/// <summary>
		/// В текущем разделе есть подраздел или ключ с таким именем.
		/// </summary>
		public bool ElementExists(string name)
		{
			XmlElement section = this.GetSection(false);
			return section != null && (FindChild(section, SectionElement, name) != null || FindChild(section, KeyElement, name) != null);
		}

		/// <summary>
		/// Удалить из текущего раздела подраздел и ключ с таким именем (если есть).
		/// </summary>
		public void DeleteElement(string name)
		{
			XmlElement section = this.GetSection(false);
			if (section == null)
			{
				return;
			}
			XmlElement child;
			// FindChild returns only the first match, so the loop repeats until no section with
			// the name is left, which also removes duplicates.
			while ((child = FindChild(section, SectionElement, name)) != null)
			{
				section.RemoveChild(child);
			}
			while ((child = FindChild(section, KeyElement, name)) != null)
			{
				section.RemoveChild(child);
			}
		}

		/// <summary>
		/// Имена ключей текущего раздела в порядке записи.
		/// </summary>
		public List<string> ReadKeys()
		{
			List<string> keys = new List<string>();
			XmlElement section = this.GetSection(false);
			if (section != null)
			{
				foreach (XmlNode node in section.ChildNodes)
				{
					XmlElement element = node as XmlElement;
					if (element != null && element.Name == KeyElement)
					{
						// A key element without a Name attribute yields an empty string here.
						keys.Add(element.GetAttribute(NameAttribute));
					}
				}
			}
			return keys;
		}
		#endregion

		#region Write
		public void WriteString(string key, string value)
		{
			// Null is stored as an empty string, so it reads back as empty rather than as the
			// default.
			this.WriteValue(key, value == null ? String.Empty : value);
		}

		public void WriteInt32(string key, int value)
		{
			this.WriteValue(key, value.ToString(CultureInfo.InvariantCulture));
		}

		public void WriteByte(string key, byte value)
		{
			this.WriteValue(key, value.ToString(CultureInfo.InvariantCulture));
		}

		public void WriteBool(string key, bool value)
		{
			this.WriteValue(key, value ? "True" : "False");
		}

		/// <summary>Символ хранится своим кодом, чтобы управляющие символы не портили XML.</summary>
		public void WriteChar(string key, char value)
		{
			// For example 'A' is written as 65 and read back by ReadChar.
			this.WriteValue(key, ((int)value).ToString(CultureInfo.InvariantCulture));
		}

		public void WriteSingle(string key, float value)
		{
			// The R format gives a string that parses back to the same float.
			this.WriteValue(key, value.ToString("R", CultureInfo.InvariantCulture));
		}

		public void WriteBinary(string key, byte[] value)
		{
			this.WriteValue(key, value == null ? String.Empty : Convert.ToBase64String(value));
		}
		#endregion

		#region Read
		public string ReadString(string key, string defaultValue)
		{
			string value = this.ReadValue(key);
			return value == null ? defaultValue : value;
		}

		public int ReadInt32(string key, int defaultValue)
		{
			int result;
			string value = this.ReadValue(key);
			if (value == null || !Int32.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
			{
				return defaultValue;
			}
			return result;
		}

		public byte ReadByte(string key, byte defaultValue)
		{
			byte result;
			string value = this.ReadValue(key);
			if (value == null || !Byte.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
			{
				return defaultValue;
			}
			return result;
		}

		public bool ReadBool(string key, bool defaultValue)
		{
			string value = this.ReadValue(key);
			if (value == null)
			{
				return defaultValue;
			}
			value = value.Trim();
			// After trimming, accepts True or False in any letter case, or 1 and 0; anything else,
			// such as yes, returns the default.
			if (String.Compare(value, "True", true, CultureInfo.InvariantCulture) == 0 || value == "1")
			{
				return true;
			}
			if (String.Compare(value, "False", true, CultureInfo.InvariantCulture) == 0 || value == "0")
			{
				return false;
			}
			return defaultValue;
		}

		public char ReadChar(string key, char defaultValue)
		{
			int code;
			string value = this.ReadValue(key);
			// Codes outside 0 to 65535 also return the default; for example 70000 parses but fails
			// the range check.
			if (value == null || !Int32.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out code)
				|| code < Char.MinValue || code > Char.MaxValue)
			{
				return defaultValue;
			}
			return (char)code;
		}

		public float ReadSingle(string key, float defaultValue)
		{
			float result;
			string value = this.ReadValue(key);
			if (value == null || !Single.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
			{
				return defaultValue;
			}
			return result;
		}

		public byte[] ReadBinary(string key, byte[] defaultValue)
		{
			string value = this.ReadValue(key);
			if (value == null)
			{
				return defaultValue;
			}
			try
			{
				return Convert.FromBase64String(value);
			}
			catch (FormatException)
			{
				return defaultValue;
			}
		}
		#endregion

		#region Implementation
		private void WriteValue(string key, string value)
		{
			// An empty key is rejected too, reported as ArgumentNullException.
			if (key == null || key.Length == 0)
			{
				throw new ArgumentNullException("key");
			}
			// Creating the path here means a write into a missing section, for example RootSection
			// a/b, adds both sections before the key.
			XmlElement section = this.GetSection(true);
			XmlElement element = FindChild(section, KeyElement, key);
			if (element == null)
			{
				element = this.document.CreateElement(KeyElement);
				element.SetAttribute(NameAttribute, key);
				section.AppendChild(element);
			}
			// Setting InnerText replaces the old value of an existing key, so rewriting a key
			// changes the first matching element instead of adding another.
			element.InnerText = value;
		}

		private string ReadValue(string key)
		{
			XmlElement section = this.GetSection(false);
			// A missing section or a null key reads as absent, so every Read method returns its
			// default.
			if (section == null || key == null)
			{
				return null;
			}
			XmlElement element = FindChild(section, KeyElement, key);
			return element == null ? null : element.InnerText;
		}

		/// <summary>
		/// Элемент текущего раздела; create - создать недостающие разделы пути.
		/// </summary>
		private XmlElement GetSection(bool create)
		{
			XmlElement current = this.document.DocumentElement;
			// Empty parts from leading, trailing or doubled separators are skipped, so /, a and
			// /a//b/ resolve to the root, to a, and to a then b.
			foreach (string part in this.rootSection.Split(PathSeparator))
			{
				if (part.Length == 0)
				{
					continue;
				}
				XmlElement next = FindChild(current, SectionElement, part);
				if (next == null)
				{
					if (!create)
					{
						return null;
					}
					next = this.document.CreateElement(SectionElement);
					next.SetAttribute(NameAttribute, part);
					current.AppendChild(next);
				}
				current = next;
			}
			return current;
		}

		private static XmlElement FindChild(XmlElement parent, string elementName, string name)
		{
			foreach (XmlNode node in parent.ChildNodes)
			{
				XmlElement element = node as XmlElement;
				// Matches the exact element name and the exact Name value, case-sensitive, and
				// returns the first match in document order.
				if (element != null && element.Name == elementName && element.GetAttribute(NameAttribute) == name)
				{
					return element;
				}
			}
			return null;
		}
		#endregion
	}
}
