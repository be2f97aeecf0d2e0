/*
 * SimpleReceiptItem holds the data for one receipt line: what the article is (barcode, article
 * code, pack ID, full and short names, unit), its money totals, its quantities, state flags, a
 * tariffication status and an optional picture. Of the two constructors, the short one sets only
 * the identity fields. The full one also sets prices, totals, counts, flags, IDs and status. Most
 * setters are internal, so only this assembly can change an item after it is built. Quantity and
 * IsFirstSaved can be set from anywhere. The bonus sums, age restriction, offline-certificate flag
 * and image are set by no constructor, only through their internal setters.
 */
using System.Drawing;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.Wrappers
{
    public class SimpleReceiptItem
    {
        private string barCode;
        private int articleCode;
        private int packID;
        private string articleName;
        private string shortArticleName;
        private Money price;
        private string unitName;
        private Money totalDiscountSum;
        private Money totalCost;
        private Quantity count;
        private bool isCanceled;
        private bool isModificator;
        private bool isTariffication;
        private bool isParentModificator;
        private bool itemWasServedUp;
        private int itemID;
        private bool isSaved;
        private bool isFirstSaved;
        /// <summary>
        /// Null until a value is supplied: the short constructor leaves it null, and the full
        /// constructor stores whatever nullable value it is given.
        /// </summary>
        private int? parentItemID;
        private Money totalBonusSum;
        private Money bonusSum;
        private Money receiptBonusSum;
        private Quantity countView;
        private ReceiptItemTarifficationStatus tarifficationStatus;
        private Quantity restForCanceledItemCount;
        private int ageRestriction;
        /// <summary>
        /// Three states: null until the internal setter assigns true or false, since neither
        /// constructor touches it.
        /// </summary>
        private bool? isOfflineCertificate;
        /// <summary>
        /// The Image object and the raw byte array are kept in separate fields, and nothing in this
        /// class converts one into the other or keeps them in step.
        /// </summary>
        private Image image;
        private byte[] imageArray;

        /// <summary>
        /// Nothing in this class derives this status from the IsTariffication flag, so the two can
        /// disagree. An item built with the short constructor reports Running, the first member,
        /// because the field keeps its default of 0.
        /// </summary>
        public enum ReceiptItemTarifficationStatus { Running, NotRunning, Stopped, Pause, NotTariffication, NotStarted, Started, Paused, Completed, Paid, PartialTarifficated }
    
        /// <summary>
        /// Leaves price, totals, counts and bonus sums at their type defaults, all flags false,
        /// ItemID 0, ParentItemID null and TarifficationStatus Running, so callers that need real
        /// values must fill them in through the setters.
        /// </summary>
        public SimpleReceiptItem(string barCode, int articleCode, int packID, string articleName, string shortArticleName, string unitName)
        {
            this.barCode = barCode;
            this.articleCode = articleCode;
            this.packID = packID;
            this.articleName = articleName;
            this.shortArticleName = shortArticleName;
            this.unitName = unitName;
        }

        /// <summary>
        /// Covers every field except the three bonus sums, AgeRestriction, IsOfflineCertificate,
        /// Image and ImageArray, which keep their defaults until set through their internal
        /// setters.
        /// </summary>
        public SimpleReceiptItem(string barCode, int articleCode, int packID, string articleName, string shortArticleName, Money price, string unitName, Money totalDiscountSum, Money totalCost, Quantity count, bool isCanceled, bool isModificator, bool isTariffication,
                                 bool isParentModificator, bool itemWasServedUp, int itemID, bool isSaved, bool isFirstSaved, int? parentItemID, Quantity countView, ReceiptItemTarifficationStatus tarifficationStatus, Quantity restForCanceledItemCount)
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
            this.isCanceled = isCanceled;
            this.isModificator = isModificator;
            this.isTariffication = isTariffication;
            this.isParentModificator = isParentModificator;
            this.itemWasServedUp = itemWasServedUp;
            this.itemID = itemID;
            this.isSaved = isSaved;
            this.isFirstSaved = isFirstSaved;
            this.parentItemID = parentItemID;
            this.countView = countView;
            this.tarifficationStatus = tarifficationStatus;
            this.restForCanceledItemCount = restForCanceledItemCount;
        }

        /// <summary>
        /// BarCode, ArticleCode, PackID, ArticleName, ShortArticleName and UnitName have no setter,
        /// so they are fixed once a constructor runs.
        /// </summary>
        public string BarCode
        {
            get { return barCode; }
        }

        public int ArticleCode
        {
            get { return articleCode; }
        }

        public int PackID
        {
            get { return packID; }
        }

        public string ArticleName
        {
            get { return articleName; }
        }

        public string ShortArticleName
        {
            get { return shortArticleName; }
        }

        public Money Price
        {
            get { return price; }
            internal set { price = value; }
        }

        public string UnitName
        {
            get { return unitName; }
        }

        public Money TotalDiscountSum
        {
            get { return totalDiscountSum; }
            internal set { totalDiscountSum = value; }
        }

        public Money TotalCost
        {
            get { return totalCost; }
            internal set { totalCost = value; }
        }

        /// <summary>
        /// Backed by the count field and separate from CountView. Its setter is public, unlike most
        /// others, so code outside this assembly can change the quantity directly.
        /// </summary>
        public Quantity Quantity
        {
            get { return count; }
            set { count = value; }
        }

        public bool IsCanceled
        {
            get { return isCanceled; }
            internal set { isCanceled = value; }
        }

        public bool IsModificator
        {
            get { return isModificator; }
            internal set { isModificator = value; }
        }

        public bool IsTariffication
        {
            get { return isTariffication; }
            internal set { isTariffication = value; }
        }

        public bool IsParentModificator
        {
            get { return isParentModificator; }
            internal set { isParentModificator = value; }
        }

        public bool ItemWasServedUp
        {
            get { return itemWasServedUp; }
            internal set { itemWasServedUp = value; }
        }

        public int ItemID
        {
            get { return itemID; }
            internal set { itemID = value; }
        }

        public bool IsSaved
        {
            get { return isSaved; }
            internal set { isSaved = value; }
        }

        /// <summary>
        /// Publicly settable while IsSaved is not, so outside code can change this flag on its own
        /// and no check links the two.
        /// </summary>
        public bool IsFirstSaved
        {
            get { return isFirstSaved; }
            set { isFirstSaved = value; }
        }

        public int? ParentItemID
        {
            get { return parentItemID; }
            internal set { parentItemID = value; }
        }

        public Money TotalBonusSum
        {
            get { return totalBonusSum; }
            internal set { totalBonusSum = value; }
        }

        public Money BonusSum
        {
            get { return bonusSum; }
            internal set { bonusSum = value; }
        }

        public Money ReceiptBonusSum
        {
            get { return receiptBonusSum; }
            internal set { receiptBonusSum = value; }
        }

        /// <summary>
        /// Stored on its own and not computed from Quantity; no code here relates the two values.
        /// </summary>
        public Quantity CountView
        {
            get { return countView; }
            internal set { countView = value; }
        }

        public ReceiptItemTarifficationStatus TarifficationStatus
        {
            get { return tarifficationStatus; }
            internal set { tarifficationStatus = value; }
        }

        public Quantity RestForCanceledItemCount
        {
            get { return restForCanceledItemCount; }
            internal set { restForCanceledItemCount = value; }
        }

        public int AgeRestriction
        {
            get { return ageRestriction; }
            internal set { ageRestriction = value; }
        }

        public bool? IsOfflineCertificate
        {
            get { return isOfflineCertificate; }
            internal set { isOfflineCertificate = value; }
        }


        public Image Image
        {
            get { return image; }
            internal set { image = value; }
        }

        /// <summary>
        /// The getter returns the stored array itself and the setter keeps the passed reference, so
        /// element changes made by either side show through this item.
        /// </summary>
        public byte[] ImageArray
        {
            get { return imageArray; }
            internal set { imageArray = value; }
        }
    }
}
