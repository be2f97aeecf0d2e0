using System.Globalization;
using System.Resources;
using QuaneRen.MP2003.CashDesk.Globals;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys
{
	/// <summary>
	/// Тексты ядра кассы по номерам (ресурс CashDeskSysStrings); номера, которых в нём нет, берутся из общей
	/// таблицы кассы CashDeskStings.
	/// </summary>
	public class CashDeskSysStrings
	{
		private static ResourceManager resourceManager;

		public static ResourceManager ResourceManager
		{
			get
			{
				if (resourceManager == null)
				{
					resourceManager = new ResourceManager("QuaneRen.MP2003.CashDesk.CashDeskSys.CashDeskSysStrings", typeof(CashDeskSysStrings).Assembly);
				}
				return resourceManager;
			}
		}

		/// <summary>
		/// Текст по номеру; нет текста - номер.
		/// </summary>
		public static string GetString(int key)
		{
			string name = key.ToString(CultureInfo.InvariantCulture);
			string text = null;
			try
			{
				text = ResourceManager.GetString(name, CultureInfo.CurrentUICulture);
			}
			catch (MissingManifestResourceException)
			{
			}
			return text ?? CashDeskStings.GetString(key);
		}
	}

	/// <summary>
	/// Номера текстов CashDeskSysStrings.
	/// </summary>
	public static class StringId
	{
		/// <summary>"Касса №" (номер кассы в чеках и отчётах).</summary>
		public const int ModuleNo = 2937;
	}

	/// <summary>
	/// Номера текстов CashDeskSysStrings (те же, что StringId).
	/// </summary>
	public static class CashDeskSysStringResources
	{
		public const int CashDeskCaptionNo = StringId.ModuleNo;
	}
}
