/*
 * One braced subset of an N article-set condition: its Full or Partial type, a display name and
 * the ArticleSubSetInfo entries that DBData writes as coefficient:code pairs.
 */
using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode
{
    public class ArticleSubSet
    {
        private ArticleSetType type;
        private string name;
        private List<ArticleSubSetInfo> articles = new List<ArticleSubSetInfo>();

        public ArticleSubSet(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Builds the name the same way the parser does, the localized label followed by the
        /// position; the parser passes a zero-based index.
        /// </summary>
        public ArticleSubSet(int namePosition)
        {
            this.name = string.Format(@"{0} {1}", CultureStrings.ArticleSubSetName, namePosition);
        }

        public ArticleSetType Type
        {
            get { return type; }
            set { type = value; }
        }

        public List<ArticleSubSetInfo> Articles
        {
            get { return articles; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Creates a new array on each read, with Full first and Partial second, the two types that
        /// DBData writes as W and P.
        /// </summary>
        public static ArticleSetTypeInfo[] SupportedTypes
        {
            get
            {
                List<ArticleSetTypeInfo> supportedTypes = new List<ArticleSetTypeInfo>();
                supportedTypes.Add(new ArticleSetTypeInfo(ArticleSetType.Full, CultureStrings.ArticleSetTypeFull));
                supportedTypes.Add(new ArticleSetTypeInfo(ArticleSetType.Partial, CultureStrings.ArticleSetTypePartial));

                return supportedTypes.ToArray();
            }
        }
    }
}
