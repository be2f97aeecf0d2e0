using System;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.Documents.Services
{
	/// <summary>
	/// Параметры рабочего места, общие для документов сеанса.
	/// </summary>
	public sealed class EnviromentSettings
	{
		/// <summary>Ключ номера системы в файле настроек программы.</summary>
		public const string PRM_SYSTEMID = "SystemID";

		/// <summary>
		/// Номер системы (рабочего места) из файла настроек; 0, если не задан.
		/// </summary>
		public int SystemID
		{
			get { return FileSettings.IsInitialized ? FileSettings.GetInt(PRM_SYSTEMID, 0) : 0; }
		}

		/// <summary>
		/// Наибольшая длина номера документа (LOCALDOC.DOCNUM).
		/// </summary>
		public int DocNumMaxLength
		{
			get { return 32; }
		}
	}
}
