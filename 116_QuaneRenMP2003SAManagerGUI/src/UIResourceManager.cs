using System.Text;
using System.Resources;
using System.Globalization;
using System.Reflection;

namespace QuaneRen.MP2003.SAManager.GUI
{
    /// <summary>
    /// Static holder for localized strings. SetCultureInfo must run before GetString, because until
    /// then the manager is null.
    /// </summary>
    public partial class UIResourceManager
    {
        static CultureInfo _cultureInfo;
        static ResourceManager _resourceManager;

        public static void SetCultureInfo(CultureInfo cultureInfo)
        {
            _cultureInfo = cultureInfo;
            ResourceManager resourceManager = new ResourceManager("QuaneRen.MP2003.SAManager.GUI.UIResurces", Assembly.GetExecutingAssembly());
            // Screens spell some names in another case ("showDeletedRecords", "ShowDeletedRecords"): one entry serves both.
            // The manager is published only once it ignores case, so a screen on another thread never reads it half set.
            resourceManager.IgnoreCase = true;
            _resourceManager = resourceManager;
        }

        public static string GetString(int key)
        {
            // Integer keys become resource names, for example 4250 looks up "4250" in the chosen
            // culture.
            return _resourceManager.GetString(key.ToString(), _cultureInfo);
        }

        /// <summary>
        /// Named keys ("MessageConnectToDataBaseServer") are looked up without regard to case.
        /// </summary>
        public static string GetString(string key)
        {
            return _resourceManager.GetString(key, _cultureInfo);
        }
    }
}
