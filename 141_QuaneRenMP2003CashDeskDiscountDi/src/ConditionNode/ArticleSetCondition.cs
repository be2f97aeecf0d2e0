/*
 * Reads and writes an article-set condition of the form N(count,{W,coef:code,...}{P,...}), where
 * each braced subset has a type letter and coefficient:code pairs, with a G before the code of a
 * group. The parsing constructor runs Parse, which checks the leading count, cuts the subsets out
 * with GetRanges and fills SubSets with ArticleSubSet entries. DBData walks the same list to
 * produce text that Parse accepts again, and CreateInstance accepts only text starting with 'N'.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode
{
    public class ArticleSetCondition : ExpressionObject
    {
        /// <summary>
        /// Count written right after "N(" in DBData; the parameterless constructor sets 1000, and
        /// the parsing constructor reads it from the text.
        /// </summary>
        private uint artCount;
        private List<ArticleSubSet> subSets = new List<ArticleSubSet>();

        internal ArticleSetCondition(string condition)
        {
            Parse(condition);
        }

        public ArticleSetCondition()
        {
            artCount = 1000;
        }

        public override string Name
        {
            get { return CultureStrings.ArticleSetConditionName; }
        }

        public uint ArtCount
        {
            get { return artCount; }
            set { artCount = value; }
        }

        public List<ArticleSubSet> SubSets
        {
            get { return subSets; }
        }

        public override string DBData
        {
            get
            {
                // With no subsets the result is an empty string, not "N()".
                if (SubSets.Count == 0)
                    return string.Empty;

                System.Text.StringBuilder outStr = new System.Text.StringBuilder();

                outStr.Append(ExpressionSymbol);
                outStr.Append('(');
                outStr.Append(ArtCount);
                outStr.Append(',');

                foreach (ArticleSubSet subSet in SubSets)
                {
                    outStr.Append('{');
                    // Full is written as W and any other type as P; subsets follow each other with
                    // no separator, as in "{W,...}{P,...}".
                    outStr.Append((subSet.Type == ArticleSetType.Full ? 'W' : 'P'));
                    outStr.Append(',');

                    foreach (ArticleSubSetInfo artInfo in subSet.Articles)
                    {
                        // Before the first article the text already ends with the comma after the
                        // type letter, so no second comma is added. Example: count 1000 and one
                        // Full subset holding (2, article 15) and (1, group 7) give
                        // "N(1000,{W,2:15,1:G7})"; a subset with no articles is written "{W,}".
                        if (outStr[outStr.Length - 1] != ',')
                            outStr.Append(',');

                        outStr.Append(artInfo.ArtCoefficient);
                        outStr.Append(':');
                        if (artInfo.CodeType == ArticleSubSetType.Group)
                            outStr.Append('G');
                        outStr.Append(artInfo.Code);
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

            return new ArticleSetCondition(expression);
        }

        protected internal override char ExpressionSymbol
        {
            get { return 'N'; }
        }

        private void Parse(string condition)
        {
            string body = GetExperessionBody(condition);

            // The braces hold commas too, so this split only checks that a comma follows the count
            // and reads the count from the first part: "1000,{W,2:15}" splits into "1000", "{W"
            // and "2:15}".
            string[] artDataArray = body.Split(',');
            if (artDataArray.Length < 2)
                throw new MPDiscountException(CultureStrings.ArticleSetCorrupt);

            if (!uint.TryParse(artDataArray[0], out artCount))
                throw new MPDiscountException(CultureStrings.ArticleSetCorrupt);

            string[] subSetArray = GetRanges(body, '{', '}');
            if (subSetArray.Length == 0)
                throw new MPDiscountException(CultureStrings.ArticleSetCorrupt);

            for (int i = 0; i < subSetArray.Length; i++)
            {
                string subSetStr = subSetArray[i];
                // Subsets are named from the localized label and the zero-based index.
                ArticleSubSet inf = new ArticleSubSet(string.Format(@"{0} {1}", CultureStrings.ArticleSubSetName, i));
                // Empty entries are dropped, so "W," leaves only the type token and gives a subset
                // with no articles, matching what DBData writes for one.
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
                    int art;
                    uint coef;
                    // Each article token must hold exactly one colon, with the coefficient before
                    // it and the code after it.
                    string[] interval = subsets[j].Split(':');
                    if (interval.Length != 2)
                        throw new MPDiscountException(CultureStrings.ArticleSetCorrupt);

                    if (!uint.TryParse(interval[0], out coef))
                        throw new MPDiscountException(CultureStrings.ArticleSetCorrupt);

                    ArticleSubSetType subType = ArticleSubSetType.Article;
                    string artNumStr = interval[1];
                    // A leading G marks a group; it is removed before the number is parsed, so
                    // "1:G7" gives group 7 with coefficient 1.
                    if (artNumStr[0] == 'G')
                    {
                        subType = ArticleSubSetType.Group;
                        artNumStr = artNumStr.Substring(1, artNumStr.Length - 1);
                    }
                    if (!int.TryParse(artNumStr, out art))
                        throw new MPDiscountException(CultureStrings.ArticleSetCorrupt);
                    inf.Articles.Add(new ArticleSubSetInfo(art, coef, subType));
                }
                SubSets.Add(inf);
            }
        }

        /// <summary>
        /// Collects the text between each beginRange and the next endRange, without nesting: a
        /// second beginRange inside an open range is kept as text, text outside ranges is ignored
        /// and a range never closed is dropped. Example: "5,{W,1:2}{P,3:4}" gives "W,1:2" and
        /// "P,3:4".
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
