namespace QuaneRen.MP2003.DocManager
{
    /// <summary>
    /// Картинки кнопок форм (ресурс QuaneRen.MP2003.DocManager.ImageResources).
    /// </summary>
    internal class ImageResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal ImageResources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("QuaneRen.MP2003.DocManager.ImageResources", typeof(ImageResources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static System.Drawing.Bitmap ArrowUp {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("ArrowUp", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap ArrowDown {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("ArrowDown", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap OpenTaskList {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("OpenTaskList", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap CloseTaskList {
            get {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("CloseTaskList", resourceCulture);
            }
        }
    }
}
