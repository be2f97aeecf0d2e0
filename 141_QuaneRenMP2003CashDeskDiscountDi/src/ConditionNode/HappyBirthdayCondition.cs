/*
 * Client group condition tagged 'H' that also carries a day period. Parse reads the first item of
 * the body as the unsigned period and every later numeric item as a group id, adding it to the
 * groups list inherited from ClientGroupConditionBase. DBData writes the period followed by the
 * groups.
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
  public class HappyBirthdayCondition : ClientGroupConditionBase
  {
    #region Свойства
    private uint dayPeriod;
    /// <summary>
    /// На сколько дней считая со дня рождения распространяется скидка здраствуйте.
    /// </summary>
    public uint DayPeriod
    {
      get { return dayPeriod; }
      set { dayPeriod = value; }
    }

    public override string DBData
    {
      get
      {
        StringBuilder data = new StringBuilder();
        data.Append(this.ExpressionSymbol);
        data.Append('(');
        // The period is written even when zero, so an instance with no parsed body serializes as
        // H(0), and period 14 with groups 400 and 401 gives H(14,400,401).
        data.Append(this.dayPeriod);
        // перебираем группы
        foreach (int cli in Groups)
        {
          data.Append(',');
          data.Append(cli);
        }
        data.Append(')');
        return data.ToString();
      }
    }
    #endregion
    #region ExpressionObject Members

    public override string Name
    {
      get
      {
        return CultureStrings.HappyBirthdayConditionName;
      }
    }
    #endregion

    #region Constructor Chain

    internal HappyBirthdayCondition(string condition)
    {
      Parse(condition);
    }

    public HappyBirthdayCondition()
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
      return new HappyBirthdayCondition(expression);
    }

    protected internal override char ExpressionSymbol
    {
      get { return 'H'; }
    }
    #endregion
    #region Methods
    /// [H(14,400,401,402)]
    protected override void  Parse(string condition)
    {
      int value;
      string expressionBody = GetExperessionBody(condition);
      // dayPeriod stays 0 and no groups are added.
      if (string.IsNullOrEmpty(expressionBody))
      {
        // Это означает, что правило распространяется на все продажи (пустой раздел)
        return;
      }
      string[] expression = expressionBody.Split(',');
      if(expression.Length == 0)
      {
        throw new MPDiscountException(CultureStrings.HappyBirthdayDayPeriodNotFound);
      }
      // The first item must parse as uint: "14" passes, while "-1" or "x" throws
      // HappyBirthdayDayPeriodNotFound.
      if(!uint.TryParse(expression[0],out this.dayPeriod))
      {
        throw new MPDiscountException(CultureStrings.HappyBirthdayDayPeriodNotFound);
      }
      for(int i = 1;i < expression.Length; i++)
      {
        // Group ids that fail to parse are skipped without error, so "14,400,x,401" gives period
        // 14 and groups 400 and 401.
        if(Int32.TryParse(expression[i], out value))
        {
          groups.Add(value);
        }
      }
    }
    #endregion
  }
}
