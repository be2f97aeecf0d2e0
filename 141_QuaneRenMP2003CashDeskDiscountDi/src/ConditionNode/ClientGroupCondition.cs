/*
 * Condition G(n1,n2,...) over a list of whole numbers. Parsing and DBData come from
 * ClientGroupConditionBase, whose Parse the parsing constructor runs; this class adds the name,
 * the letter 'G' and a factory that rejects text with any other first letter.
 */
namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode
{
    public class ClientGroupCondition : ClientGroupConditionBase
    {
        internal ClientGroupCondition(string condition)
        {
            Parse(condition);
        }

        public ClientGroupCondition()
        {
        }

        public override string Name
        {
            get { return CultureStrings.ClientGroupConditionName; }
        }

        protected internal override ExpressionObject CreateInstance(string expression)
        {
            if (string.IsNullOrEmpty(expression) || expression[0] != ExpressionSymbol)
                throw new MPDiscountException(CultureStrings.CorruptDiscConditionExpression);

            return new ClientGroupCondition(expression);
        }

        protected internal override char ExpressionSymbol
        {
            get { return 'G'; }
        }
    }
}
