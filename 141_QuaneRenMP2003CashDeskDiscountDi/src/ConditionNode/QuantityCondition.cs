/*
 * Holds an optional unsigned quantity range read from a condition expression tagged 'Q' and
 * written back as Q(begin,end). The string constructor that CreateInstance calls runs Parse, which
 * fills beginQuantity and endQuantity from the first two comma-separated items. DBData prints the
 * same fields and leaves a slot empty when its bound is null.
 */
using System;
using System.Linq;
using System.Text;
using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser;
using QuaneRen.MP2003.CashDesk.Globals;

namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode
{
  public class QuantityCondition : ExpressionObject
  {
    #region ExpressionObject Members

    public override string Name
    {
      get
      {
        return CultureStrings.QuantityConditionName;
      }
    }
    #endregion


    #region Свойства
    private uint? beginQuantity;
    /// <summary>
    /// Начальное значение 
    /// </summary>
    public uint? BeginQuantity
    {
      get { return beginQuantity; }
      set { beginQuantity = value; }
    }

    private uint? endQuantity;
    /// <summary>
    /// Конечное значение 
    /// </summary>
    public uint? EndQuantity
    {
      get { return endQuantity; }
      set { endQuantity = value; }
    }

    public override string DBData
    {
      get
      {
        StringBuilder data = new StringBuilder();
        data.Append(this.ExpressionSymbol);
        data.Append('(');
        // Both slots are always written with the comma between them, so begin 2 alone gives Q(2,)
        // and a blank prototype gives Q(,).
        data.Append(BeginQuantity == null ? string.Empty : BeginQuantity.Value.ToString());
        data.Append(',');
        data.Append(EndQuantity == null ? string.Empty : EndQuantity.Value.ToString());
        data.Append(')');

        return data.ToString();
      }
    }
    #endregion

    #region Constructor Chain

    internal QuantityCondition(string condition)
    {
      Parse(condition);
    }

    public QuantityCondition()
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
      return new QuantityCondition(expression);
    }

    protected internal override char ExpressionSymbol
    {
      get { return 'Q'; }
    }
    #endregion
    #region Methods
    /// Q2 Q2,3
    private void Parse(string condition)
    {
      uint value;
      string expressionBody = GetExperessionBody(condition);
      // An empty body leaves both bounds null.
      if (string.IsNullOrEmpty(expressionBody))
      {
        return;
      }
      string[] quant = expressionBody.Split(',');
      // от
      if (quant.Length != 0)
      {
        // A blank slot is skipped, not treated as zero.
        if (!string.IsNullOrEmpty(quant[0]))
        {
          // проверяем параметры на число
          if (!uint.TryParse(quant[0], out value))
          {
            throw new MPDiscountException(CultureStrings.QuantityValueCorrupt);
          }
          this.beginQuantity = value;
        }
      }
      // до
      if (quant.Length > 1)
      {
        if (!string.IsNullOrEmpty(quant[1]))
        {
          // проверяем параметры на число
          if (!uint.TryParse(quant[1], out value))
          {
            throw new MPDiscountException(CultureStrings.QuantityValueCorrupt);
          }
          this.endQuantity = value;
        }
      }
    }
    #endregion

  }
}
