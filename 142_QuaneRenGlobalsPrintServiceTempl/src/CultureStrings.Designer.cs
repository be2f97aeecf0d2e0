namespace QuaneRen.Globals.PrintService.Templates {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс был автоматически создан при помощи StronglyTypedResourceBuilder
    // класс с помощью такого средства, как ResGen или Visual Studio.
    // Для добавления или удаления члена измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CultureStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CultureStrings() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.Globals.PrintService.Templates.CultureStrings", typeof(CultureStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AddingChildsNotAllowed {
            get {
                return ResourceManager.GetString("AddingChildsNotAllowed", resourceCulture);
            }
        }
        
        internal static string AlwaysIntersectNotAllowed {
            get {
                return ResourceManager.GetString("AlwaysIntersectNotAllowed", resourceCulture);
            }
        }
        
        internal static string BandsNotAllowed {
            get {
                return ResourceManager.GetString("BandsNotAllowed", resourceCulture);
            }
        }
        
        internal static string BandsTypeNotAllowed {
            get {
                return ResourceManager.GetString("BandsTypeNotAllowed", resourceCulture);
            }
        }
        
        internal static string BringToFront {
            get {
                return ResourceManager.GetString("BringToFront", resourceCulture);
            }
        }
        
        internal static string CheckBodyAlredyExists {
            get {
                return ResourceManager.GetString("CheckBodyAlredyExists", resourceCulture);
            }
        }
        
        internal static string CheckBodyNotCreated {
            get {
                return ResourceManager.GetString("CheckBodyNotCreated", resourceCulture);
            }
        }
        
        internal static string ChildDoesntExists {
            get {
                return ResourceManager.GetString("ChildDoesntExists", resourceCulture);
            }
        }
        
        internal static string ChildsNotAllowed {
            get {
                return ResourceManager.GetString("ChildsNotAllowed", resourceCulture);
            }
        }
        
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        internal static string OnlyBandsInCheckBody {
            get {
                return ResourceManager.GetString("OnlyBandsInCheckBody", resourceCulture);
            }
        }
        
        internal static string RemoveItem {
            get {
                return ResourceManager.GetString("RemoveItem", resourceCulture);
            }
        }
        
        internal static string SendToBack {
            get {
                return ResourceManager.GetString("SendToBack", resourceCulture);
            }
        }
        
        internal static string TemlateBandNotFound {
            get {
                return ResourceManager.GetString("TemlateBandNotFound", resourceCulture);
            }
        }
        
        internal static string TemplateAlredyAdded {
            get {
                return ResourceManager.GetString("TemplateAlredyAdded", resourceCulture);
            }
        }
        
        internal static string TemplateGroupBandName {
            get {
                return ResourceManager.GetString("TemplateGroupBandName", resourceCulture);
            }
        }
        
        internal static string TemplateGroupItemName {
            get {
                return ResourceManager.GetString("TemplateGroupItemName", resourceCulture);
            }
        }
        
        internal static string TemplateNotFound {
            get {
                return ResourceManager.GetString("TemplateNotFound", resourceCulture);
            }
        }
        
        internal static string WrongImageData {
            get {
                return ResourceManager.GetString("WrongImageData", resourceCulture);
            }
        }
        
        internal static string WrongParent {
            get {
                return ResourceManager.GetString("WrongParent", resourceCulture);
            }
        }
        
        internal static string WrongSectionName {
            get {
                return ResourceManager.GetString("WrongSectionName", resourceCulture);
            }
        }
    }
}
