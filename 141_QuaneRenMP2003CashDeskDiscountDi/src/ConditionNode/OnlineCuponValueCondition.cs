/*
 * Holds a list of text values read from a condition expression tagged 'O' and writes them back as
 * O(value,...). CreateInstance checks the leading symbol and builds an instance whose constructor
 * runs Parse, which splits the body on commas. DBData joins the list again in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser;
using QuaneRen.MP2003.CashDesk.Globals;

namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode
{
  /// <summary>
  /// Работа со значениями онлайн-купонов
  /// </summary>
  public class OnlineCuponValueCondition : ExpressionObject
  {
    #region ExpressionObject Members

    public override string Name
    {
      get
      {
        return CultureStrings.OnlineCuponValueConditionName;
      }
    }

    private readonly List<string> _onlineCuponValues = new List<string>();
    /// <summary>
    /// Массив проверяемых значений.
    /// </summary>
    public List<string> OnlineCuponValues
    {
      get
      {
        return _onlineCuponValues;
      }
    }

    public override string DBData
    {
      get
      {
        StringBuilder data = new StringBuilder();
        data.Append(this.ExpressionSymbol);
        data.Append('(');
        foreach (string val in OnlineCuponValues)
        {
          // Commas go only between items: the check on the last character skips one before the
          // first value, so values a and b give O(a,b) and an empty list gives O().
          if (data[data.Length - 1] != '(')
          {
            data.Append(',');
          }
          data.Append(val);
        }
        data.Append(')');

        return data.ToString();
      }
    }
    #endregion
    #region Constructor Chain

    internal OnlineCuponValueCondition(string condition)
    {
      Parse(condition);
    }

    public OnlineCuponValueCondition()
    {
    }

    #endregion
    #region ExpressionObject

    protected internal override ExpressionObject CreateInstance(string expression)
    {
      // Text that is empty or not led by 'O' throws before Parse runs.
      if (string.IsNullOrEmpty(expression) || expression[0] != this.ExpressionSymbol)
      {
        throw new MPDiscountException(CultureStrings.CorruptDiscConditionExpression);
      }
      return new OnlineCuponValueCondition(expression);
    }

    protected internal override char ExpressionSymbol
    {
      get { return 'O'; }
    }

    #endregion
    #region Methods
    private void Parse(string conditional)
    {
      string expressionBody = GetExperessionBody(conditional);
      if (string.IsNullOrEmpty(expressionBody))
      {
        // Это означает, что правило распространяется на все продажи (пустой раздел)
        return;
      }
      // Items are kept as split, including surrounding spaces and duplicates; callers can change
      // the list contents through OnlineCuponValues even though the field itself is readonly.
      _onlineCuponValues.AddRange(expressionBody.Split(','));
    }

    #endregion
  }
}
