using System;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.Update
{
	/// <summary>
	/// Программный модуль обновления БД (скрипт типа DLLScript): выполняет обновление
	/// до версии hiVer.lowVer. Модули обновления с программой не поставляются, поэтому
	/// такой скрипт не выполняется: DBUpdater откатывает транзакцию и сообщает ошибку.
	/// </summary>
	public class UpdateService
	{
		public void Run(IMPDataBase dataBase, SystemType systemType, ushort hiVer, ushort lowVer)
		{
			throw new NotSupportedException(string.Format("Update module {0} {1}.{2} is not available", systemType, hiVer, lowVer));
		}
	}
}
