/*
 * Condition D(n1,n2,...) that holds a list of whole numbers in CashDesks. Parse, run by the
 * parsing constructor, fills the list from the text between the brackets, and DBData writes it
 * back, so "D(1,2)" comes out unchanged. CreateInstance accepts only text starting with 'D'.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode
{
    // D(c1,c2,cn) - список номеров касс
    public class CashDeskCondition : ExpressionObject
    {
		protected List<int> cashDesks = new List<int>();

		internal CashDeskCondition(string condition)
		{
			Parse(condition);
		}

        public CashDeskCondition()
        {
        }

		public List<int> CashDesks
		{
			get { return cashDesks; }
		}

		public override string DBData
		{
			get
			{
				System.Text.StringBuilder outStr = new System.Text.StringBuilder();
				outStr.Append(this.ExpressionSymbol);
				outStr.Append('(');
				foreach (int group in CashDesks)
				{
					// The last character is '(' only before the first number, so commas fall
					// between numbers; an empty list gives "D()".
					if (outStr[outStr.Length - 1] != '(')
						outStr.Append(',');
					outStr.Append(group);
				}
				outStr.Append(')');
				return outStr.ToString();
			}
		}

		public override string Name
		{
			get { return CultureStrings.CashDeskConditionName; }
		}

		protected internal override ExpressionObject CreateInstance(string expression)
		{
			if (string.IsNullOrEmpty(expression) || expression[0] != ExpressionSymbol)
				throw new MPDiscountException(CultureStrings.CorruptDiscConditionExpression);
			return new CashDeskCondition(expression);
		}

		protected internal override char ExpressionSymbol
		{
			get { return 'D'; }
		}

		protected virtual void Parse(string condition)
		{
			int groupNum;
			string clientGroups = this.GetExperessionBody(condition);

			// An empty body such as "D()" leaves the list empty without an error.
			if (string.IsNullOrEmpty(clientGroups))
				return;
            foreach(string gr in clientGroups.Split(','))
            {
                // Parts that are not whole numbers are skipped without an error: "1,x,3" gives 1
                // and 3, and DBData then writes "D(1,3)".
                if (int.TryParse(gr, out groupNum))
                    cashDesks.Add(groupNum);
            }
		}
    }
}
