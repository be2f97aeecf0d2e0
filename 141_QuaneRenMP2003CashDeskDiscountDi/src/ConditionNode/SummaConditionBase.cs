/*
 * Base for conditions with an optional Money range. Parse, which is virtual so subclasses can
 * replace it, reads the first two comma-separated items of the body as decimals into beginSumma
 * and endSumma. DBData writes them back as symbol(begin,end) using Money's "S" format and leaves
 * an empty slot for a missing bound.
 */
using System;
using System.Linq;
using System.Text;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser;
using QuaneRen.MP2003.CashDesk.Globals;

namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode
{
  /// <summary>
  /// Условие по диапазону суммы
  /// </summary>
  public abstract class SummaConditionBase : ExpressionObject
  {
    #region Свойства

    private Money? beginSumma;
    /// <summary>
    /// Начальное значение 
    /// </summary>
    public Money? BeginSumma
    {
      get { return beginSumma; }
      set { beginSumma = value; }
    }

    private Money? endSumma;
    /// <summary>
    /// Конечное значение 
    /// </summary>
    public Money? EndSumma
    {
      get { return endSumma; }
      set { endSumma = value; }
    }

    public override string DBData
    {
      get
      {
        StringBuilder data = new StringBuilder();
        data.Append(this.ExpressionSymbol);
        data.Append('(');
        // Both slots and the comma between them are always written, so a missing begin gives
        // symbol(,end).
        data.Append(BeginSumma == null ? string.Empty : BeginSumma.Value.ToString("S"));
        data.Append(',');
        data.Append(EndSumma == null ? string.Empty : EndSumma.Value.ToString("S"));
        data.Append(')');

        return data.ToString();
      }
    }
    #endregion
   
    #region Methods
    /// P(1000,2000)
    /// [S(10,2500)]
    protected virtual void Parse(string condition)
    {
      decimal value;
      string expressionBody = GetExperessionBody(condition);
      // An empty body leaves both bounds null.
      if (string.IsNullOrEmpty(expressionBody))
      {
        return;
      }
      string[] einfo = expressionBody.Split(',');
      // от
      if(einfo.Length != 0)
      {
        if (!string.IsNullOrEmpty(einfo[0]))
        {
          // проверяем параметры на число
          if (!decimal.TryParse(einfo[0], out value))
          {
            throw new MPDiscountException(CultureStrings.MoneyValueCorrupt);
          }
          // A body of "10,2500" gives bounds 10 and 2500, while ",2500" sets only the end; items
          // after the second are ignored.
          this.beginSumma = new Money(value);
        }
      }
      // до
      if(einfo.Length > 1)
      {
        if (!string.IsNullOrEmpty(einfo[1]))
        {
          // проверяем параметры на число
          if (!decimal.TryParse(einfo[1], out value))
          {
            throw new MPDiscountException(CultureStrings.MoneyValueCorrupt);
          }
          this.endSumma = new Money(value);
        }
      }
    }
    #endregion

  

    #region Constructor Chain

    protected SummaConditionBase()
    {
    }

    #endregion
  }
}
