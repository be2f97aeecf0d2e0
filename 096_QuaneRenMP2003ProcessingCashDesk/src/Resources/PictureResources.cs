/*
 * Serves every cash-desk screen picture as a blank square bitmap of the size its property passes,
 * built on first request and then cached by name in one shared dictionary, so repeated reads of a
 * property return the same Image object. All the static properties go through Blank. The protected
 * constructor lets the internal CashDeskGUI subclass inherit them, so code in that namespace
 * reaches the same properties and cache without a using for QuaneRen.GlobalResources.
 */
using System.Collections.Generic;
using System.Drawing;

namespace QuaneRen.GlobalResources
{
    /// <summary>
    /// Картинки экранов кассы. Картинок в поставке нет: каждая - пустая заглушка своего размера.
    /// </summary>
    public class PictureResources
    {
        /// <summary>
        /// Shared cache keyed by property name. Entries are never removed or disposed, so each
        /// Image lives for the whole process, and a caller that disposed one would break every
        /// other user of it.
        /// </summary>
        private static readonly Dictionary<string, Image> images = new Dictionary<string, Image>();

        protected PictureResources()
        {
        }

        /// <summary>
        /// Returns the cached image for name, or creates a size-by-size Bitmap and stores it. The
        /// name alone is the key, so a second call with the same name but a different size gets the
        /// first image back.
        /// </summary>
        private static Image Blank(string name, int size)
        {
            // The lock makes the lookup and the insert one step, so concurrent first reads of a
            // property create only one bitmap.
            lock (images)
            {
                Image image;
                if (!images.TryGetValue(name, out image))
                {
                    image = new Bitmap(size, size);
                    images[name] = image;
                }
                return image;
            }
        }

        /// <summary>
        /// Each property passes its own name as the key. For example, AboutPicture always yields
        /// the same 64 by 64 image, and AboutPictureSmall a separate 32 by 32 one.
        /// </summary>
        public static Image AboutPicture { get { return Blank("AboutPicture", 64); } }
        public static Image AboutPictureSmall { get { return Blank("AboutPictureSmall", 32); } }
        public static Image HelpPictureSmall { get { return Blank("HelpPictureSmall", 32); } }
        public static Image ExitFormIcon { get { return Blank("ExitFormIcon", 32); } }
        public static Image LevelImage { get { return Blank("LevelImage", 33); } }
        public static Image BackButtonImage { get { return Blank("BackButtonImage", 32); } }
        public static Image keybrd { get { return Blank("keybrd", 32); } }
        public static Image AccountsControllerPicture { get { return Blank("AccountsControllerPicture", 64); } }
        public static Image AccountsControllerSmallPicture { get { return Blank("AccountsControllerSmallPicture", 32); } }
        public static Image AdministrationPicture { get { return Blank("AdministrationPicture", 64); } }
        public static Image AdministrationPictureSmall { get { return Blank("AdministrationPictureSmall", 32); } }
        public static Image BankTerminalPicture { get { return Blank("BankTerminalPicture", 64); } }
        public static Image CashierControllerPicture { get { return Blank("CashierControllerPicture", 64); } }
        public static Image CashierControllerPictureSmall { get { return Blank("CashierControllerPictureSmall", 32); } }
        public static Image FindRefundReceiptControllerPicture { get { return Blank("FindRefundReceiptControllerPicture", 64); } }
        public static Image FindRefundReceiptControllerPictureSmall { get { return Blank("FindRefundReceiptControllerPictureSmall", 32); } }
        public static Image FolderRefresh { get { return Blank("FolderRefresh", 32); } }
        public static Image NextPicture { get { return Blank("NextPicture", 64); } }
        public static Image NextPictureSmall { get { return Blank("NextPictureSmall", 32); } }
        public static Image PrinterPicture { get { return Blank("PrinterPicture", 64); } }
        public static Image PrinterPictureSmall { get { return Blank("PrinterPictureSmall", 32); } }
        public static Image RefundBodyControllerPicture { get { return Blank("RefundBodyControllerPicture", 64); } }
        public static Image RefundReasonControllerPicture { get { return Blank("RefundReasonControllerPicture", 64); } }
        public static Image ReportPicture { get { return Blank("ReportPicture", 64); } }
        public static Image ReportPictureSmall { get { return Blank("ReportPictureSmall", 32); } }
        public static Image ReportSavedSalesPicture { get { return Blank("ReportSavedSalesPicture", 64); } }
    }
}

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI
{
    /// <summary>
    /// Картинки экранов кассы для файлов без using QuaneRen.GlobalResources.
    /// </summary>
    internal class PictureResources : QuaneRen.GlobalResources.PictureResources
    {
    }
}
