using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DocManager.Enviroment
{
    /// <summary>
    /// Задает внутренние установки, которые можно не менять в конфигурационном файле
    /// </summary>
    class DefaultSettings
    {
        public static SystemType LocalSystemType
        {
            get { return SystemType.Seller; }
        }

        /// <summary>
        /// Цвет фона заблокированных документом ячеек (напр. ячейки цены при неактивном переключателе "с наценкой")
        /// </summary>
        public static Color CellReadonlyColor
        {
            get { return Color.Gainsboro; }
        }

        /// <summary>
        /// Цвет фона ячеек передачи статуса документа
        /// </summary>
        public static Color CellDocClosedColor
        {
            get { return Color.LightCyan; }
        }

        public static Color CellDocIsRequestColor
        {
            get { return Color.FromArgb(0xFF, 0xFF, 0xAA); }
        }

        public static Color CellUnknownGoodColor
        {
            get { return Color.Red; }
        }

        /// <summary>
        /// Цвет шрифта несовпадений
        /// </summary>
        public static Color CellHasDifferenceColor
        {
            get { return Color.Red; }
        }

        public static Size ChildFormMinSize
        {
            get { return new Size(750, 500); }
        }

        public static Color InfoFormBackColor
        {
            get { return Color.Gainsboro; }
        }

        /// <summary>
        /// Путь до репортов DocManager'а.
        /// </summary>
        public static String ReportsPath
        {
            get
            {
                // BaseDirectory is the application folder, so reports are looked for under
                // Reports\DocManager beside the executable.
                String reportPath = AppDomain.CurrentDomain.BaseDirectory;

                // Чтобы путь к репортам вычислялся правильно, вдруг BaseDirectory не завершается разделителем.
                if (!reportPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    reportPath += Path.DirectorySeparatorChar;

                // The result always ends with a separator, so a report file name can be appended
                // directly.
                return reportPath + String.Format("Reports{0}DocManager{0}", Path.DirectorySeparatorChar);
            }
        }

        /// <summary>
        /// Путь к файлу локализации FastReport'а
        /// </summary>
        public static String FastReportLanguageFilename
        {
            get
            {
                String reportPath = AppDomain.CurrentDomain.BaseDirectory;

                // Чтобы путь к файлу локализации FastReport'а вычислялся правильно, вдруг BaseDirectory
                // не завершается разделителем.
                if (!reportPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    reportPath += Path.DirectorySeparatorChar;

                // The localisation file is expected directly in the application folder, not in the
                // reports folder.
                return reportPath + "Russian.frc";
            }
        }
    }
}
