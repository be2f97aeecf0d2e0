/*
 * Condition B(value), which carries a single value in the DataValue of StringDataConditionBase.
 * The parsing constructor passes the text between the brackets to the inherited ParseDataValue,
 * and DBData puts DataValue back between "B(" and ")". CreateInstance accepts only text starting
 * with 'B'.
 */
using System.Text;

namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode
{
	//B(c) – значение специального кода
	public class BarcExtDataCondition : StringDataConditionBase
	{
		internal BarcExtDataCondition(string condition)
		{
			Parse(condition);
		}

		public BarcExtDataCondition()
		{
		}

		public override string Name
		{
			get { return CultureStrings.BarcExtDataName; }
		}

		public override string DBData
		{
			get
			{
				System.Text.StringBuilder output = new System.Text.StringBuilder();
				output.Append(this.ExpressionSymbol);
				output.Append('(');
				output.Append(DataValue);
				output.Append(')');

				return output.ToString();
			}
		}

		protected internal override ExpressionObject CreateInstance(string expression)
		{
			if (string.IsNullOrEmpty(expression) || expression[0] != ExpressionSymbol)
				throw new MPDiscountException(CultureStrings.CorruptDiscConditionExpression);

			return new BarcExtDataCondition(expression);
		}

		protected internal override char ExpressionSymbol
		{
			get { return 'B'; }
		}

		private void Parse(string condition)
		{
			string body = this.GetExperessionBody(condition);

			// An empty body such as "B()" is rejected, whereas the list conditions accept one.
			if (string.IsNullOrEmpty(body))
				throw new MPDiscountException(CultureStrings.CorruptDiscConditionExpression);

			ParseDataValue(body);
		}
	}
}
