namespace QuaneRen.MP2003.Mask {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.Mask.CultureStrings", typeof(CultureStrings).Assembly);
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
        ///   Ищет локализованную строку, похожую на Справочник с таким именем уже есть в маске.
        /// </summary>
        internal static string BackDirAlreadyExist {
            get {
                return ResourceManager.GetString("BackDirAlreadyExist", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на По умолчанию
        /// </summary>
        internal static string Default {
            get {
                return ResourceManager.GetString("Default", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Значение по умолчанию должно быть целым числом.
        /// </summary>
        internal static string DefaultMustBeNumber {
            get {
                return ResourceManager.GetString("DefaultMustBeNumber", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Удаление
        /// </summary>
        internal static string DeleteCaption {
            get {
                return ResourceManager.GetString("DeleteCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить справочник вместе с его полями?
        /// </summary>
        internal static string DeleteDir {
            get {
                return ResourceManager.GetString("DeleteDir", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить поле?
        /// </summary>
        internal static string DeleteField {
            get {
                return ResourceManager.GetString("DeleteField", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Описание
        /// </summary>
        internal static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Справочник
        /// </summary>
        internal static string Dir {
            get {
                return ResourceManager.GetString("Dir", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка
        /// </summary>
        internal static string ErrorCaption {
            get {
                return ResourceManager.GetString("ErrorCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Поле должно быть связано с полем другой стороны или брать значение по умолчанию.
        /// </summary>
        internal static string FieldMustHaveDefault {
            get {
                return ResourceManager.GetString("FieldMustHaveDefault", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Поле
        /// </summary>
        internal static string FieldName {
            get {
                return ResourceManager.GetString("FieldName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип
        /// </summary>
        internal static string FieldType {
            get {
                return ResourceManager.GetString("FieldType", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Типы связываемых полей должны совпадать.
        /// </summary>
        internal static string FieldsMustHaveEqType {
            get {
                return ResourceManager.GetString("FieldsMustHaveEqType", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Поле бэк-офиса
        /// </summary>
        internal static string FrontFieldId {
            get {
                return ResourceManager.GetString("FrontFieldId", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Загрузка маски...
        /// </summary>
        internal static string LoadMask {
            get {
                return ResourceManager.GetString("LoadMask", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Поле MP
        /// </summary>
        internal static string MarketDir {
            get {
                return ResourceManager.GetString("MarketDir", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактор маски обмена
        /// </summary>
        internal static string MaskEditorName {
            get {
                return ResourceManager.GetString("MaskEditorName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Файл маски не найден. Выберите файл маски.
        /// </summary>
        internal static string MaskFileNotFound {
            get {
                return ResourceManager.GetString("MaskFileNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Скрипт обновления не содержит маски.
        /// </summary>
        internal static string NoSourceMask {
            get {
                return ResourceManager.GetString("NoSourceMask", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Сохранение
        /// </summary>
        internal static string SaveCaption {
            get {
                return ResourceManager.GetString("SaveCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Маска изменена. Сохранить изменения?
        /// </summary>
        internal static string SaveQuest {
            get {
                return ResourceManager.GetString("SaveQuest", resourceCulture);
            }
        }
    }
}
