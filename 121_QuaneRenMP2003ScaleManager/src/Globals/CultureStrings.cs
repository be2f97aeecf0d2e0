namespace QuaneRen.MP2003.ScaleManager.Globals {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    internal class CultureStrings {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal CultureStrings() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.ScaleManager.Globals.CultureStrings", typeof(CultureStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Не задано, по какому полю искать товар: по коду или по наименованию.
        /// </summary>
        internal static string ErrorFindArgument {
            get {
                return ResourceManager.GetString("ErrorFindArgument", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Порт {0} не поддерживается драйвером весов.
        /// </summary>
        internal static string PortNotSupported {
            get {
                return ResourceManager.GetString("PortNotSupported", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Драйвер весов "{0}" не найден.
        /// </summary>
        internal static string ScaleDrvNotFound {
            get {
                return ResourceManager.GetString("ScaleDrvNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Весы не найдены в базе данных.
        /// </summary>
        internal static string ScalesNotFoundInDB {
            get {
                return ResourceManager.GetString("ScalesNotFoundInDB", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Неизвестный тип параметра весов.
        /// </summary>
        internal static string UnknownParamType {
            get {
                return ResourceManager.GetString("UnknownParamType", resourceCulture);
            }
        }
    }
}
