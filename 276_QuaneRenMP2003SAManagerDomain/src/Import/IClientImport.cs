namespace QuaneRen.MP2003.SAManager.Domain.Import
{
	/// <summary>
	/// Модуль импорта клиентов (сборка в каталоге программы): домен клиентов запускает Run.
	/// </summary>
	public interface IClientImport
	{
		void Run(IImportEnvironment environment);
	}
}
