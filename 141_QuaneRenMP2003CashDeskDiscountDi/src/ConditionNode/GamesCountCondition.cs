/*
 * Holds an optional integer range read from a condition expression tagged 'K' and writes it back
 * as K(begin,end). The string constructor used by CreateInstance runs Parse, which fills
 * beginCount and endCount. DBData serializes the same two fields and prints nothing in the slot of
 * a missing bound.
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
  public class GamesCountCondition : ExpressionObject
  {
    #region ExpressionObject Members

    public override string Name
    {
      get
      {
        return CultureStrings.GamesCountConditionName;
      }
    }

    #endregion


    #region Свойства
    private int? beginCount;
    /// <summary>
    /// Начальное значение 
    /// </summary>
    public int? BeginCount
    {
      get { return beginCount; }
      set { beginCount = value; }
    }

    private int? endCount;
    /// <summary>
    /// Конечное значение 
    /// </summary>
    public int? EndCount
    {
      get { return endCount; }
      set { endCount = value; }
    }

    public override string DBData
    {
      get
      {
        StringBuilder data = new StringBuilder();
        data.Append(this.ExpressionSymbol);
        data.Append('(');
        // A missing bound becomes an empty slot, so BeginCount 2 with no EndCount gives K(2,) and
        // both missing give K(,).
        data.Append(BeginCount == null ? string.Empty : BeginCount.Value.ToString());
        data.Append(',');
        data.Append(EndCount == null ? string.Empty : EndCount.Value.ToString());
        data.Append(')');

        return data.ToString();
      }
    }
    #endregion
    #region Constructor Chain

    internal GamesCountCondition(string condition)
    {
      // Parsing happens in the constructor, so malformed text throws MPDiscountException and no
      // object is returned.
      Parse(condition);
    }

    public GamesCountCondition()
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
      return new GamesCountCondition(expression);
    }

    protected internal override char ExpressionSymbol 
    {
      get { return 'K'; }
    }
    #endregion
    #region Methods
    /// [K(2,3)]
    private void Parse(string condition)
    {
      int value;
      string expressionBody = GetExperessionBody(condition);
      // An empty body leaves both bounds null.
      if (string.IsNullOrEmpty(expressionBody))
      {
        return;
      }
      string[] parts = expressionBody.Split(',');
      // Either slot may be blank: a body of "2,3" sets 2 and 3, ",5" sets only the end to 5, and
      // any parts after the second are ignored.
      if(parts.Length > 0)
      {
        if (!string.IsNullOrEmpty(parts[0]))
        {
          // A non-empty slot that is not a valid int aborts parsing with QuantityValueCorrupt; a
          // blank slot is skipped instead of being read as zero.
          if (!int.TryParse(parts[0], out value))
          {
            throw new MPDiscountException(CultureStrings.QuantityValueCorrupt);
          }
          this.beginCount = value;
        }        
      }
      if (parts.Length > 1)
      {
        if (!string.IsNullOrEmpty(parts[1]))
        {
          if (!int.TryParse(parts[1], out value))
          {
            throw new MPDiscountException(CultureStrings.QuantityValueCorrupt);
          }
          this.endCount = value;
        }        
      }
    }
    #endregion


 }
}
