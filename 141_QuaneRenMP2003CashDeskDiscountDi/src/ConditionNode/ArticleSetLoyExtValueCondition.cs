/*
 * Reads and writes a condition of the form E(count,{W,coef:value:value,...}{P,...}), laid out like
 * the N article set, except that each entry carries a coefficient and a colon-separated list of
 * text values instead of a numeric code. Parse checks the count, cuts the subsets out between
 * braces with GetRanges and fills SubSets with ArticleSubSetLoyExtValue entries; DBData writes
 * them back from each entry's ExtValues. CreateInstance accepts only text starting with 'E'.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode
{
    public class ArticleSetLoyExtValueCondition : ExpressionObject
    {
        /// <summary>
        /// Count written first inside the brackets; the parameterless constructor sets 1000, and
        /// the parsing constructor reads it from the text.
        /// </summary>
        private uint _artCount;

        public List<ArticleSubSetLoyExtValue> SubSets { get; } = new List<ArticleSubSetLoyExtValue>();

        internal ArticleSetLoyExtValueCondition(string condition)
        {
            Parse(condition);
        }

        public ArticleSetLoyExtValueCondition()
        {
            ArtCount = 1000;
        }

        public override string Name
        {
            get { return CultureStrings.ArticleSetLoyExtValueConditionName; }
        }

        public uint ArtCount
        {
            get { return _artCount; }
            set { _artCount = value; }
        }

        public override string DBData
        {
            get
            {
                // No subsets gives an empty string rather than "E()".
                if (SubSets.Count == 0)
                    return string.Empty;

                System.Text.StringBuilder outStr = new System.Text.StringBuilder();
                outStr.Append(ExpressionSymbol);
                outStr.Append('(');
                outStr.Append(ArtCount);
                outStr.Append(',');

                foreach (ArticleSubSetLoyExtValue subSet in SubSets)
                {
                    outStr.Append('{');
                    outStr.Append((subSet.Type == ArticleSetType.Full ? 'W' : 'P'));
                    outStr.Append(',');

                    foreach (ArticleSubSetLoyExtValueInfo artInfo in subSet.Articles)
                    {
                        // Before the first entry the comma after the type letter is already last,
                        // so commas only separate entries.
                        if (outStr[outStr.Length - 1] != ',')
                            outStr.Append(',');

                        outStr.Append(artInfo.ArtCoefficient);
                        outStr.Append(':');
                        // ExtValues is rebuilt from the stored text on each read, trimmed and with
                        // empty parts dropped, and every value after the first gets a colon in
                        // front. Coefficient 3 with values "a" and "b" writes "3:a:b", and stored
                        // text "a::b" is written as "3:a:b" as well.
                        foreach (string extValue in artInfo.ExtValues)
                        {
                            if (outStr[outStr.Length - 1] != ':')
                                outStr.Append(':');
                            outStr.Append(extValue);
                        }
                    }
                    outStr.Append('}');
                }
                outStr.Append(')');

                return outStr.ToString();
            }
        }

        protected internal override ExpressionObject CreateInstance(string expression)
        {
            if (string.IsNullOrEmpty(expression) || expression[0] != ExpressionSymbol)
                throw new MPDiscountException(CultureStrings.CorruptDiscConditionExpression);
            return new ArticleSetLoyExtValueCondition(expression);
        }

        protected internal override char ExpressionSymbol
        {
            get { return 'E'; }
        }

        private void Parse(string condition)
        {
            string body = GetExperessionBody(condition);

            // The braced text holds commas too, so this split only checks that a comma follows the
            // count and reads the count from the first part.
            string[] artDataArray = body.Split(',');
            if (artDataArray.Length < 2)
                throw new MPDiscountException(CultureStrings.ArticleSetCorrupt);

            if (!uint.TryParse(artDataArray[0], out _artCount))
                throw new MPDiscountException(CultureStrings.ArticleSetCorrupt);

            string[] subSetArray = GetRanges(body, '{', '}');
            if (subSetArray.Length == 0)
                throw new MPDiscountException(CultureStrings.ArticleSetCorrupt);

            for (int i = 0; i < subSetArray.Length; i++)
            {
                string subSetStr = subSetArray[i];
                ArticleSubSetLoyExtValue inf = new ArticleSubSetLoyExtValue(string.Format(@"{0} {1}", CultureStrings.ArticleSubSetName, i));
                // Empty entries are dropped, so "W," leaves only the type token and gives a subset
                // with no entries.
                string[] subsets = subSetStr.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (subSetStr.Length < 2 || subsets[0].Length != 1)
                    throw new MPDiscountException(CultureStrings.ArticleSetCorrupt);

                if (subsets[0][0] == 'P')
                    inf.Type = ArticleSetType.Partial;
                else if (subsets[0][0] == 'W')
                    inf.Type = ArticleSetType.Full;
                else
                    throw new MPDiscountException(CultureStrings.ArticleSetCorrupt);

                for (int j = 1; j < subsets.Length; j++)
                {
                    uint coef;
                    string[] interval = subsets[j].Split(':');
                    // At least two parts are required; more are allowed, because the values
                    // themselves are separated by colons.
                    if (interval.Length < 2)
                        throw new MPDiscountException(CultureStrings.ArticleSetCorrupt);
                    if (!uint.TryParse(interval[0], out coef))
                        throw new MPDiscountException(CultureStrings.ArticleSetCorrupt);

                    // Everything after the first colon is kept as raw value text: "3:a:b" stores
                    // coefficient 3 and "a:b". A comma or brace inside a value would be cut apart
                    // by the splitting above.
                    inf.Articles.Add(new ArticleSubSetLoyExtValueInfo(subsets[j].Substring(interval[0].Length + 1), coef));
                }
                SubSets.Add(inf);
            }
        }

        /// <summary>
        /// The same brace scan as in the N article set: it takes the text between each '{' and the
        /// next '}', with no nesting, and drops a range that is never closed.
        /// </summary>
        private string[] GetRanges(string data, char beginRange, char endRange)
        {
            List<string> retVal = new List<string>();
            StringBuilder temp = new StringBuilder();
            bool startAdd = false;

            foreach (char sym in data)
            {
                if (startAdd)
                {
                    if (sym == endRange)
                    {
                        startAdd = false;
                        retVal.Add(temp.ToString());
                    }
                    else
                        temp.Append(sym);
                }
                else if (sym == beginRange)
                {
                    startAdd = true;
                    temp = new StringBuilder();
                }
            }
            return retVal.ToArray();
        }
    }
}
