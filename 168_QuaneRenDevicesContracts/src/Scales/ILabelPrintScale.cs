using System.Data;

namespace QuaneRen.Devices.Scales
{
	/// <summary>
	/// Весы с печатью этикеток, в которые загружаются справочники (товары) и из которых читаются
	/// отчеты.
	/// </summary>
	public interface ILabelPrintScale : IDevice
	{
		/// <summary>Справочники, которые можно записать в весы (по имени таблицы).</summary>
		string[] NomDirsList { get; }

		/// <summary>Отчеты, которые можно прочитать из весов.</summary>
		string[] ReportDirsList { get; }

		bool HasDir(string dirName);

		/// <summary>Записывает строку в справочник, названный таблицей строки.</summary>
		void WriteDir(DataRow record);

		DataTable ReadDir(string dirName);

		void ClearAllDirs();

		void ClearReports();

		void ClearDir(string dirName);

		/// <summary>Сообщения о ходе обмена с весами.</summary>
		event ScaleMessageEventHandler ScaleMessage;
	}
}
