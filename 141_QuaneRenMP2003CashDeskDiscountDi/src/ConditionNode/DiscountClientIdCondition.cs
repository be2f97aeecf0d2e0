/*
 * Condition tagged 'J' holding a list of integer ids. The list, its Parse (which skips items that
 * are not integers) and its J(...) text all come from DiscountIdConditionBase. This class supplies
 * the name, the symbol and the factory that DiscConditionNode calls on its blank prototype.
 */
using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk;
using QuaneRen.MP2003.CashDesk.Globals;

namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode
{
  public class DiscountClientIdCondition : DiscountIdConditionBase
  {
    #region ExpressionObject Members

    public override string Name
    {
      get
      {
        return CultureStrings.DiscountClientIdConditionName;
      }
    }

    protected internal override ExpressionObject CreateInstance(string expression)
    {
      // Text that is empty or does not start with 'J' throws here, before the string constructor
      // runs the inherited Parse.
      if (string.IsNullOrEmpty(expression) || expression[0] != this.ExpressionSymbol)
      {
        throw new MPDiscountException(CultureStrings.CorruptDiscConditionExpression);
      }
      return new DiscountClientIdCondition(expression);
    }

    protected internal override char ExpressionSymbol
    {
      get { return 'J'; }
    }

    #endregion

    #region Constructor Chain

    internal DiscountClientIdCondition(string condition)
    {
      Parse(condition);
    }

    public DiscountClientIdCondition()
    {
    }

    #endregion
  }
}
