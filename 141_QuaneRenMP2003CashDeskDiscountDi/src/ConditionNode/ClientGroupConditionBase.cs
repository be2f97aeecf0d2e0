/*
 * Shared base for conditions written as a letter followed by a bracketed list of whole numbers.
 * Parse fills Groups from the text between the brackets, and DBData writes the list back with the
 * subclass's letter; each derived class supplies the letter, the name and the factory.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode
{
    public abstract class ClientGroupConditionBase : ExpressionObject
    {
        protected List<int> groups = new List<int>();
        public List<int> Groups
        {
            get { return groups; }
        }

        public override string DBData
        {
            get
            {
                System.Text.StringBuilder outStr = new System.Text.StringBuilder();
                outStr.Append(this.ExpressionSymbol);
                outStr.Append('(');
                foreach (int group in Groups)
                {
                    // '(' is last only before the first number, so commas fall between numbers; no
                    // numbers gives the letter followed by "()".
                    if (outStr[outStr.Length - 1] != '(')
                        outStr.Append(',');
                    outStr.Append(group);
                }
                outStr.Append(')');
                return outStr.ToString();
            }
        }

        protected virtual void Parse(string condition)
        {
            int groupNum;
            string clientGroups = this.GetExperessionBody(condition);

            if (string.IsNullOrEmpty(clientGroups))
                return;
            foreach (string gr in clientGroups.Split(','))
            {
                // Parts that are not whole numbers are skipped without an error: "3,a,5" gives 3
                // and 5.
                if (int.TryParse(gr, out groupNum))
                    groups.Add(groupNum);
            }
        }
    }
}
