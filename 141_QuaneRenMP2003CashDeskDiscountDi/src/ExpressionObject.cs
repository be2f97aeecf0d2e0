/*
 * Base for every condition term: each one supplies a display Name, its text form DBData, a
 * one-letter symbol and a factory, and IsCorrect matches a letter against that symbol.
 */
namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser
{
	public abstract class ExpressionObject
	{
        public abstract string Name { get; }
        public abstract string DBData { get; }

        protected internal abstract char ExpressionSymbol { get; }
        protected internal abstract ExpressionObject CreateInstance(string expression);

        internal virtual bool IsCorrect(char exprSymbol)
        {
            return ExpressionSymbol == exprSymbol;
        }

        protected string GetExperessionBody(string expression)
        {
            if (expression == null || expression.Length < 3)
                throw new MPDiscountException(CultureStrings.CorruptDiscConditionExpression);

            if (!char.IsLetter(expression[0]) || expression[1] != '(' || expression[expression.Length - 1] != ')')
                throw new MPDiscountException(CultureStrings.CorruptDiscConditionExpression);

            // Returns the text between "X(" and the final ")": "D(1,2)" gives "1,2", and "D()"
            // gives an empty string.
            return expression.Substring(2, expression.Length - 3);
        }

    }
}
