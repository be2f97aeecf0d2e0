/*
 * Holds a list of text codes for a condition written as F(code,code,...), created either empty or
 * from such text. Parse fills AirportCodesTo from the text between the brackets, and DBData writes
 * the list back in the same form, so parsing "F(A,B)" and then reading DBData gives "F(A,B)"
 * again.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode
{
    // F(c1,c2,...cn)
    public class AirportCodeToCondition : ExpressionObject
    {
        public List<string> AirportCodesTo { get; } = new List<string>();

        public AirportCodeToCondition(string condition)
        {
            Parse(condition);
        }

        public AirportCodeToCondition()
        {
        }

        public override string Name
        {
            get { return CultureStrings.AirportCodeToConditionName; }
        }

        public override string DBData
        {
            get
            {
                System.Text.StringBuilder outStr = new System.Text.StringBuilder();
                outStr.Append(this.ExpressionSymbol);
                outStr.Append('(');
                foreach (string code in AirportCodesTo)
                {
                    // The last character is '(' only before the first code, so commas fall between
                    // codes and never before the first; an empty list gives "F()".
                    if (outStr[outStr.Length - 1] != '(')
                        outStr.Append(',');
                    outStr.Append(code);
                }
                outStr.Append(')');
                return outStr.ToString();
            }
        }

        protected internal override ExpressionObject CreateInstance(string expression)
        {
            if (string.IsNullOrEmpty(expression) || expression[0] != ExpressionSymbol)
                throw new MPDiscountException(CultureStrings.CorruptDiscConditionExpression);
            return new AirportCodeToCondition(expression);
        }

        protected internal override char ExpressionSymbol
        {
            get { return 'F'; }
        }

        private void Parse(string conditional)
        {
            string clientGroups = this.GetExperessionBody(conditional);

            if (string.IsNullOrEmpty(clientGroups))
                return;
            // Codes are neither trimmed nor checked, and empty entries are kept: "a,,b" yields
            // three codes, the middle one empty.
            AirportCodesTo.AddRange(clientGroups.Split(','));
        }
    }
}
