/*
 * Sum range condition tagged 'S'. SummaConditionBase supplies the Money bounds, Parse and DBData;
 * this class adds the name, the symbol and the factory that builds a parsed instance from text.
 */
using QuaneRen.MP2003.CashDesk;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode
{
  public class SummaCondition : SummaConditionBase
  {
    #region ExpressionObject Members

    public override string Name
    {
      get
      {
        return CultureStrings.SummaConditionName;
      }

    }
    #endregion


  
    #region Constructor Chain

    internal SummaCondition(string condition)
    {
      Parse(condition);
    }

    public SummaCondition()
    {
    }

    #endregion

    #region ExpressionObject
    protected internal override ExpressionObject CreateInstance(string expression)
    {
      // Text that is empty or not led by 'S' throws before the string constructor runs the
      // inherited Parse.
      if (string.IsNullOrEmpty(expression) || expression[0] != this.ExpressionSymbol)
      {
        throw new MPDiscountException(CultureStrings.CorruptDiscConditionExpression);
      }
      return new SummaCondition(expression);
    }

    protected internal override char ExpressionSymbol
    {
      get { return 'S'; }
    }

    #endregion
   
  }
}
