using System.IO;
namespace AlnoTec
{
    /// <summary>
    /// Plain file storage for report receipts. The text is written and read whole.
    /// </summary>
    public static class BankReportSave
    {
        /// <summary>
        /// Сохранить отчет в файл
        /// </summary>
        /// <param name="check">Чек</param>
        /// <param name="filePath">Путь сохранения отчета</param>
        public static void SaveReport(string check, string filePath)
        {
            // An existing file is overwritten. The directory must already exist.
            File.WriteAllText(filePath, check);
        }

        /// <summary>
        /// Загрузить отчет
        /// </summary>
        /// <param name="filePath">Путь к файлу</param>
        /// <returns>Отчет</returns>
        public static string LoadReport(string filePath)
        {
            // Throws if the file is missing.
            return File.ReadAllText(filePath);
        }
    }
}
