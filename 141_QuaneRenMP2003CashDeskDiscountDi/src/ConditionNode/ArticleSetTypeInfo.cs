/*
 * Read-only pairing of an ArticleSetType with its display name; the constructor is internal, so
 * only this assembly creates instances, as the SupportedTypes lists do.
 */
using System;

namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode
{
    public class ArticleSetTypeInfo
    {
        private ArticleSetType type;
        private string name;

        internal ArticleSetTypeInfo(ArticleSetType type, string name)
        {
            this.type = type;
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        public ArticleSetType Type
        {
            get { return type; }
        }
    }
}
