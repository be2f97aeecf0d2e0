/*
 * Condition A(form,item,value), which pairs two whole-number ids with a value kept by
 * StringDataConditionBase. Parse, run by the parsing constructor, requires exactly three
 * comma-separated parts, reads the ids from the first two and hands the third to the inherited
 * ParseDataValue. DBData writes the ids and DataValue back in the same order, and CreateInstance
 * accepts only text starting with 'A'.
 */
using System;
using System.Text;

namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode
{
	//A(„клиентская анкета”, „характеристика клиентской анкеты”, „значение”)
	public class ClientFormPropertyCondition : StringDataConditionBase
	{
		private int formId;
		private int formItemId;

		internal ClientFormPropertyCondition(string condition)
		{
			Parse(condition);
		}

		public ClientFormPropertyCondition()
		{
		}

		public override string Name
		{
			get { return CultureStrings.ClientFormPropertyName; }
		}

		public int FormId
		{
			get { return formId; }
			set { formId = value; }
		}

		public int FormItemId
		{
			get { return formItemId; }
			set { formItemId = value; }
		}

		public override string DBData
		{
			get
			{
				System.Text.StringBuilder output = new System.Text.StringBuilder();
				output.Append(this.ExpressionSymbol);
				output.Append('(');
				output.Append(FormId.ToString());
				output.Append(',');
				output.Append(FormItemId.ToString());
				output.Append(',');
				output.Append(DataValue);
				output.Append(')');

				return output.ToString();
			}
		}

		protected internal override ExpressionObject CreateInstance(string expression)
		{
			if (string.IsNullOrEmpty(expression) || expression[0] != ExpressionSymbol)
				throw new MPDiscountException(CultureStrings.CorruptDiscConditionExpression);
			return new ClientFormPropertyCondition(expression);
		}

		protected internal override char ExpressionSymbol
		{
			get { return 'A'; }
		}

		private void Parse(string condition)
		{
			string body = this.GetExperessionBody(condition);

			// An empty body such as "A()" is rejected.
			if (string.IsNullOrEmpty(body))
				throw new MPDiscountException(CultureStrings.CorruptDiscConditionExpression);

			// The value is the third part of a plain comma split, so a value containing a comma
			// produces more than three parts and is rejected.
			string[] prms = body.Split(',');
			if (prms.Length != 3)
				throw new MPDiscountException(CultureStrings.CorruptDiscConditionExpression);

			// The ids are parsed as int, so negative numbers pass.
			if (!int.TryParse(prms[0], out formId))
				throw new MPDiscountException(CultureStrings.CorruptDiscConditionExpression);

			if (!int.TryParse(prms[1], out formItemId))
				throw new MPDiscountException(CultureStrings.CorruptDiscConditionExpression);

			ParseDataValue(prms[2]);
		}
	}
}
