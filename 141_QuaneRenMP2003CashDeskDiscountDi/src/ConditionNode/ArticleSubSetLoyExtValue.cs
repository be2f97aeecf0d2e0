/*
 * One braced subset of an E condition: a Full or Partial type, a display name and
 * ArticleSubSetLoyExtValueInfo entries. It mirrors ArticleSubSet, including the name format and
 * the supported type list.
 */
using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode
{
    public class ArticleSubSetLoyExtValue
    {
        public List<ArticleSubSetLoyExtValueInfo> Articles { get; } = new List<ArticleSubSetLoyExtValueInfo>();

        public ArticleSubSetLoyExtValue(string name)
        {
            Name = name;
        }

        public ArticleSubSetLoyExtValue(int namePosition)
        {
            // The localized label followed by the given position.
            Name = string.Format(@"{0} {1}", CultureStrings.ArticleSubSetName, namePosition);
        }

        public ArticleSetType Type { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// A fresh array on each read, with Full first and Partial second.
        /// </summary>
        public static ArticleSetTypeInfo[] SupportedTypes
        {
            get
            {
                List<ArticleSetTypeInfo> supportedTypes = new List<ArticleSetTypeInfo>
                {
                    new ArticleSetTypeInfo(ArticleSetType.Full, CultureStrings.ArticleSetTypeFull),
                    new ArticleSetTypeInfo(ArticleSetType.Partial, CultureStrings.ArticleSetTypePartial)
                };

                return supportedTypes.ToArray();
            }
        }
    }
}
