namespace QuaneRen.MP2003.ProcessingCashDesk.Globals
{
	/// <summary>
	/// Константы кассы; ключи и значения по умолчанию файла настроек — те же, что у кассы 180.
	/// </summary>
	public class Const
	{
		/// <summary>
		/// Ключи файла настроек.
		/// </summary>
		public class FileSetting : QuaneRen.MP2003.CashDesk.Globals.Const.FileSetting
		{
		}

		/// <summary>
		/// Значения файла настроек по умолчанию.
		/// </summary>
		public class FileSettingDefault : QuaneRen.MP2003.CashDesk.Globals.Const.FileSettingDefault
		{
		}
	}
}
