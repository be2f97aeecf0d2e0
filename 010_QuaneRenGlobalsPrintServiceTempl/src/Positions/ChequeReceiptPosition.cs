/*
 * One receipt line for an article: name, optional code, quantity, price, sum and discount, plus a
 * flag that marks it as a modifier. The constructors chain from short to long, with an empty group
 * name and zero code as the defaults, and the column overrides turn the fields into the strings
 * the base lays out.
 */
using System;
using QuaneRen.Globals.Units;

namespace QuaneRen.Globals.PrintService.Templates.Cheque.Positions {
    [Serializable]
    public class ChequeReceiptPosition: ChequeBaseReceiptPosition {
        public ChequeReceiptPosition(string articleName, Quantity articleCount) : this(articleName, articleCount, "") { }

        public ChequeReceiptPosition(string articleName, Quantity articleCount, int articleCode) : this(articleName, articleCount, articleCode, "") { }

        public ChequeReceiptPosition(string articleName, Quantity articleCount, int articleCode, Money articlePrice, Money articleSum, Money articleDiscount)
            : this(articleName, articleCount, articleCode, articlePrice, articleSum, articleDiscount, "") {}

        public ChequeReceiptPosition(string articleName, Quantity articleCount, string groupName) : base(groupName) {
            // Only name and count are set here; code, price, sum and discount keep their field
            // defaults unless a longer overload fills them.
            this.articleName = articleName;
            this.articleCount = articleCount;
        }

        public ChequeReceiptPosition(string articleName, Quantity articleCount, Int32 articleCode, string groupName)
            : this(articleName, articleCount, groupName) {
            this.articleCode = articleCode;
        }

        public ChequeReceiptPosition(string articleName, Quantity articleCount, int articleCode, Money articlePrice, Money articleSum, Money articleDiscount, string groupName)
            : this(articleName, articleCount, articleCode, groupName) {
            this.articlePrice = articlePrice;
            this.articleSum = articleSum;
            this.articleDiscount = articleDiscount;
        }

        private string articleName = string.Empty;

        private Quantity articleCount;

        private Money articleSum = new Money(0);

        private Money articlePrice = new Money(0);

        private Money articleDiscount = new Money(0);

        private Int32 articleCode;

        /// <summary>
        /// When true, both ArticleName and NameString add a " -" prefix so the line reads as
        /// attached to the article above it.
        /// </summary>
        private bool isModificator;

        public bool IsModificator {
            get {
                return isModificator;
            }
            set {
                if(isModificator == value) return;
                isModificator = value;
            }
        }

        public string ArticleName {
            get {
                string name = articleName;
                // The stored name is left unchanged; the prefix is added on every read, so
                // assigning the read value back would double it.
                if(IsModificator)
                    name = string.Format(" -{0}", name);
                return name;
            }
            set {
                if(articleName == value) return;
                articleName = value;
            }
        }

        public Int32 ArticleCode {
            get {
                return articleCode;
            }
            set {
                if(articleCode == value)  return;
                articleCode = value;
            }
        }
        
        public Quantity ArticleCount {
            get {
                return articleCount;
            }
            set {
                if(articleCount == value) return;
                articleCount = value;
            }
        }

        public Money ArticleSum {
            get {
                return articleSum;
            }
            set {
                if(articleSum == value) return;
                articleSum = value;
            }
        }

        public Money ArticleDiscount {
            get {
                return articleDiscount;
            }
            set {
                if(articleDiscount == value) return;
                articleDiscount = value;
            }
        }

        public Money ArticlePrice {
            get {
                return articlePrice;
            }
            set {
                if(articlePrice == value) return;
                articlePrice = value;
            }
        }

        protected override string NameString {
            get {
                string result = articleName;
                // A code of 0 means none. With code 15, name "Tea" and the modifier flag set, the
                // result is " -15 Tea", the dash going before the code.
                if(ArticleCode != 0)
                    result = string.Format("{0} {1}", ArticleCode, result);
                if(IsModificator)
                    result = string.Format(" -{0}", result);
                return result;
            }
        }

        protected override string PriceName {
            get {
                // The price column is empty when the price equals a default-constructed Money;
                // otherwise it gets a leading space as a separator.
                if(ArticlePrice == new Money())
                    return string.Empty;
                else
                    return " " + ArticlePrice.ToString();
            }
        }

        protected override string QuantityName {
            get {
                // An empty quantity column is what lets summary rows, built with a default
                // Quantity, show no count.
                if(ArticleCount == new Quantity())
                    return string.Empty;
                else
                    return ArticleCount.ToString();
            }
        }

        protected override string WorthName {
            get {
                // Unlike price and quantity, worth and discount are always printed, with a leading
                // space, even when zero.
                return string.Format(" {0}", ArticleSum.ToString());
            }
        }

        protected override string DiscountName {
            get {
                return string.Format(" {0}", ArticleDiscount.ToString());
            }
        }
    }
}
