/*
 * Condition with the letter 'C' built on SummaConditionBase: the parsing constructor passes the
 * text to the inherited Parse, and this class adds only the name, the letter and a factory that
 * rejects text starting with any other character.
 */
namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode
{
    public class ClientSummaCondition : SummaConditionBase
    {
        internal ClientSummaCondition(string condition)
        {
            Parse(condition);
        }

        public ClientSummaCondition()
        {
        }

        public override string Name
        {
            get { return CultureStrings.ClientSummaConditionName; }
        }

        protected internal override ExpressionObject CreateInstance(string expression)
        {
            if (string.IsNullOrEmpty(expression) || expression[0] != ExpressionSymbol)
                throw new MPDiscountException(CultureStrings.CorruptDiscConditionExpression);

            return new ClientSummaCondition(expression);
        }

        protected internal override char ExpressionSymbol
        {
            get { return 'C'; }
        }
    }
}
