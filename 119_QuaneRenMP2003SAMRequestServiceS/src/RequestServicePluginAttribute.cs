/*
 * Marks the assembly as the plugin for the request-service system type and gives the host its
 * display name, description, small image and icon from the plugin's resource classes. The system
 * type passed to the base constructor matches the one reported by Plugin.SystemType.
 */
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin
{
    /// <summary>
    /// Атрибут плагина
    /// </summary>
    sealed class RequestServicePluginAttribute : QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.PluginAssemblyAttribute
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public RequestServicePluginAttribute()
            : base(QuaneRen.MP2003.Globals.SystemType.SAMRequestService)
        {
        }

        #region Overriders

        /// <summary>
        /// Имя плагина
        /// </summary>
        public override string Name
        {
            // Name and Description come from CultureStrings, so their text follows that resource
            // class.
            get { return QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.CultureStrings.PluginName; }
        }
        /// <summary>
        /// Описание
        /// </summary>
        public override string Description
        {
            get { return QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.CultureStrings.PluginDescription; }
        }
        /// <summary>
        /// Изображение 16x16
        /// </summary>
        public override System.Drawing.Image Image16x16Bmp
        {
            // The 16x16 image and the icon are separate resources from the Images class.
            get { return QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.Images.RequestServisePlugin16x16; }
        }
        /// <summary>
        /// Icon
        /// </summary>
        public override System.Drawing.Icon Icon
        {
            get { return QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.Images.RequestServiceIcon; }
        }

        #endregion
    }
}
