using System.IO;

namespace QuaneRen.MP2003.MPASPHostingServer
{
    /// <summary>
    /// Константы веб-сервера
    /// </summary>
    public static class AppConst
    {
        /// <summary>
        /// Разделитель каталогов файловой системы
        /// </summary>
        public static readonly string DirSeparator = Path.DirectorySeparatorChar.ToString();

        /// <summary>
        /// Корень сайта в адресе запроса (ключ стартовой страницы в таблице алиасов)
        /// </summary>
        public const string Slash = "/";
    }
}
