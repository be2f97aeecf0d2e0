/*
 * Condition tagged 'L' holding a list of integer ids. The list, its Parse (which skips items that
 * are not integers) and its L(...) text all come from DiscountIdConditionBase. This class supplies
 * the name, the symbol and the factory that DiscConditionNode calls on its blank prototype.
 */
using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk;
using QuaneRen.MP2003.CashDesk.Globals;

namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode
{
  public class DiscountArtIdCondition : DiscountIdConditionBase
  {
    #region ExpressionObject Members

    public override string Name
    {
      get
      {
        return CultureStrings.DiscountArtIdConditionName;
      }
    }

    protected internal override ExpressionObject CreateInstance(string expression)
    {
      // Text that is empty or does not start with 'L' throws here, before the string constructor
      // runs the inherited Parse.
      if (string.IsNullOrEmpty(expression) || expression[0] != this.ExpressionSymbol)
      {
        throw new MPDiscountException(CultureStrings.CorruptDiscConditionExpression);
      }
      return new DiscountArtIdCondition(expression);
    }

    protected internal override char ExpressionSymbol
    {
      get { return 'L'; }
    }

    #endregion

    #region Constructor Chain

    internal DiscountArtIdCondition(string condition)
    {
      Parse(condition);
    }

    public DiscountArtIdCondition()
    {
    }

    #endregion
  }
}
