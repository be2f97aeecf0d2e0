/*
 * Wraps a SimpleReceipt for kiosk use and turns its items into all-string KioskReceiptItem
 * records. Each KioskReceipt constructor first reloads the receipt-calculation settings from a
 * freshly opened local database into a static field shared by every instance. It then builds the
 * receipt bound to the configured cash profile, and refuses to construct when none is set. Receipt
 * operations delegate to the wrapped receipt, and Open cancels any receipt still open before
 * starting a new one.
 */
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Wrappers;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.MobileDataServer.Service.Receipt
{
    public sealed class KioskReceipt
    {
        /// <summary>
        /// Created once in the constructor and never replaced, so every call works on the same
        /// receipt object.
        /// </summary>
        private SimpleReceipt receipt;

        
        /// <summary>
        /// Serializes LoadSettings across threads, so two constructors don't open databases and
        /// overwrite the shared settings at the same time.
        /// </summary>
        static private object guard = new object();
        /// <summary>
        /// Shared by all instances and replaced on each construction; it holds the settings from
        /// the last successful load.
        /// </summary>
        static private SettingsReceiptCalculation settings;

        
        /// <summary>
        /// Settings are reread on every construction, so a cash profile changed in the database
        /// applies to the next kiosk receipt. When no cash profile ID is stored, GetSettings yields
        /// null and MPException is thrown before any receipt exists.
        /// </summary>
        public KioskReceipt(int sareaID, int systemID, IMPDataBase localDB)
        {
            LoadSettings();
            int? cashProfID = settings.GetSettings().CashProfileID;
            if (cashProfID.HasValue ==false ) throw new MPException(CultureStrings.CashProfileNotSelected);

            this.receipt = new SimpleReceipt(0, sareaID, systemID, 0, "", 0, localDB, SystemType.KioskMDS,cashProfID.Value);
        }

        /// <summary>
        /// Passes null as the local database straight through to SimpleReceipt.
        /// </summary>
        public KioskReceipt(int sareaID, int systemID) :
            this(sareaID, systemID, null)
        { }

        /// <summary>
        /// The database is closed in finally even when Load throws; the assignment is then skipped,
        /// so the previous static settings stay in place.
        /// </summary>
        static void LoadSettings()
        {
            lock (guard)
            {
                IMPDataBase localDataBase = new MPBaseMediator();
                try
                {
                    localDataBase.Open(null, false, false);
                    SettingsMain setDir = new SettingsMain(localDataBase);
                    setDir.Load();                    
                    KioskReceipt.settings = setDir.ReceiptCalculation;
                }
                finally
                {
                    localDataBase.Close();
                }
            }
        }

        
        /// <summary>
        /// Returns false without opening when an open receipt can't be cancelled; otherwise it
        /// returns whatever the wrapped receipt's Open returns.
        /// </summary>
        public bool Open()
        {
            if (!CancelReceipt()) return false;
            return receipt.Open();
        }

        
        public bool CancelReceipt()
        {
            // When nothing is open, the || short-circuits and gives true without calling cancel;
            // only an open receipt is actually cancelled.
            return !receipt.IsOpen || receipt.CancelReceipt();
        }

        
        public bool AddReceiptItem(string code)
        {
            return receipt.AddReceiptItem(code);
        }

        
        public bool CancelReceiptItem(string code)
        {
            return receipt.CancelReceiptItem(code);
        }

        
        public Money ReceiptSum
        {
            get
            {
                return receipt.ReceiptSum;
            }
        }

        
        /// <summary>
        /// Builds a new array on each call, with the same length and order as the wrapped receipt's
        /// items; numeric values such as price, cost and quantity become strings through their
        /// ToString.
        /// </summary>
        public KioskReceiptItem[] GetReceiptItems()
        {
            SimpleReceiptItem[] receiptItems = receipt.GetReceiptItems();
            KioskReceiptItem[] res = new KioskReceiptItem[receiptItems.Length];
            for (int i = 0; i < receiptItems.Length; i++)
            {
                SimpleReceiptItem rec = receiptItems[i];
                res[i] = new KioskReceiptItem(
                    rec.BarCode,
                    rec.ArticleCode.ToString(),
                    rec.PackID.ToString(),
                    rec.ArticleName,
                    rec.ShortArticleName,
                    rec.Price.ToString(),
                    rec.UnitName,
                    rec.TotalDiscountSum.ToString(),
                    rec.TotalCost.ToString(),
                    rec.Quantity.ToString()
                    );
            }
            return res;
        }

        public string LastMessage
        {
            get
            {
                return receipt.LastMessage;
            }
        }
    }

    /// <summary>
    /// Read-only snapshot of one receipt line, with every field a string and set only through the
    /// constructor.
    /// </summary>
    public sealed class KioskReceiptItem
    {
        private string barCode;
        public string BarCode { get { return barCode; } }

        private string articleCode;
        public string ArticleCode { get { return articleCode; } }

        private string packID;
        public string PackID { get { return packID; } }

        private string articleName;
        public string ArticleName { get { return articleName; } }

        private string shortArticleName;
        public string ShortArticleName { get { return shortArticleName; } }

        private string price;
        public string Price { get { return price; } }

        private string unitName;
        public string UnitName { get { return unitName; } }

        private string totalDiscountSum;
        public string TotalDiscountSum { get { return totalDiscountSum; } }

        private string totalCost;
        public string TotalCost { get { return totalCost; } }

        /// <summary>
        /// Backs the Quantity property despite its name.
        /// </summary>
        private string count;
        public string Quantity { get { return count; } }

        
        public KioskReceiptItem(
            string barCode,
            string articleCode,
            string packID,
            string articleName,
            string shortArticleName,
            string price,
            string unitName,
            string totalDiscountSum,
            string totalCost,
            string count)
        {
            this.barCode = barCode;
            this.articleCode = articleCode;
            this.packID = packID;
            this.articleName = articleName;
            this.shortArticleName = shortArticleName;
            this.price = price;
            this.unitName = unitName;
            this.totalDiscountSum = totalDiscountSum;
            this.totalCost = totalCost;
            this.count = count;
        }
    }
}
