using System;
using System.IO;
using System.Xml;

namespace QuaneRen.MP2003.CashDesk.Globals
{
	/// <summary>
	/// Файл оформления кассы Logo.xml в папке программы (например, узел CashDesk с атрибутом AppName).
	/// </summary>
	public static class LogoXmlDocHelper
	{
		public const string LogoFileName = "Logo.xml";

		/// <summary>
		/// Корневой элемент файла оформления или null, если файла нет.
		/// </summary>
		public static XmlNode GetLogoDoc()
		{
			string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LogoFileName);
			if (!File.Exists(fileName))
			{
				return null;
			}
			XmlDocument doc = new XmlDocument();
			doc.Load(fileName);
			return doc.DocumentElement;
		}
	}
}
