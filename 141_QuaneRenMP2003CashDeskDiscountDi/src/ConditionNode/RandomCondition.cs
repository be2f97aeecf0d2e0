/*
 * Holds one optional integer read from a condition expression tagged 'R' and writes it back as
 * R(n). CreateInstance checks the symbol and builds an instance whose constructor runs Parse.
 * DBData serializes receiptNumber again.
 */
using System;
using System.Linq;
using System.Text;
using QuaneRen.MP2003.CashDesk;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode
{
  /// <summary>
  /// Реализует случайное срабатывание скидки
  /// </summary>
  public class RandomCondition : ExpressionObject
  {
    #region ExpressionObject Members

    public override string Name
    {
      get
      {
        return CultureStrings.RandomConditionName;
      }
    }
    #endregion

    #region Свойства
    private int? receiptNumber;
    /// <summary>
    /// Каждый receiptNumber-й чек попадает на скидку
    /// </summary>
    public int? ReceiptNumber
    {
      get { return receiptNumber; }
      set { receiptNumber = value; }
    }

    public override string DBData
    {
      get
      {
        StringBuilder data = new StringBuilder();
        data.Append(this.ExpressionSymbol);
        data.Append('(');
        // A null value writes empty parentheses, so a blank prototype gives R() and value 3 gives
        // R(3).
        data.Append(ReceiptNumber == null ? string.Empty : ReceiptNumber.Value.ToString());
        data.Append(')');

        return data.ToString();
      }
    }
    #endregion
    #region Methods
    /// R3
    private void Parse(string condition)
    {
      int value;
      string expressionBody = GetExperessionBody(condition);
      // An empty body leaves receiptNumber null.
      if (string.IsNullOrEmpty(expressionBody))
      {
        return;
      }
       // The whole body must be one Int32: "3" gives 3, while "3,4" or "x" throws
       // RandomValueCorrupt. Zero and negative numbers pass this check.
       if (!Int32.TryParse(expressionBody, out value))
      {
        throw new MPDiscountException(CultureStrings.RandomValueCorrupt);
      }      
      receiptNumber = value;     
    }
    #endregion

    #region Constructor Chain

    internal RandomCondition(string condition)
    {
      // Parsing in the constructor means bad text throws out of CreateInstance.
      Parse(condition);
    }

    public RandomCondition()
    {
    }

    #endregion

    #region ExpressionObject
    protected internal override ExpressionObject CreateInstance(string expression)
    {
      if (string.IsNullOrEmpty(expression) || expression[0] != this.ExpressionSymbol)
      {
        throw new MPDiscountException(CultureStrings.CorruptDiscConditionExpression);
      }
      return new RandomCondition(expression);
    }

    protected internal override char ExpressionSymbol
    {
      get { return 'R'; }
    }
    #endregion
  }
}
