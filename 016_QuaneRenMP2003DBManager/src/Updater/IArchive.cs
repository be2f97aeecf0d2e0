using System;
using System.Data;

namespace QuaneRen.MP2003.DBManager.Updater
{
	/// <summary>
	/// Архив таблиц: запись таблицы порциями (разделами) в хранилище архива.
	/// </summary>
	public interface IArchive
	{
		void Open(DataTable tableSchema, int partitionNum);
		void Write(DataTable table);
		void Close();
	}
}
