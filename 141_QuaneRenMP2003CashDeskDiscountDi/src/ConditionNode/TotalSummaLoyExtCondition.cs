/*
 * Sum range condition tagged 'U' that also carries a list of loyalty card values and an include or
 * exclude flag. Parse reads the first two items as Money bounds, as SummaConditionBase does; an
 * optional "!" in third place clears IsInclude, and each remaining item becomes a LoyExtInfo.
 * DBData writes the bounds, the optional !, and then the raw values, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuaneRen.MP2003.CashDesk;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode
{
  public class TotalSummaLoyExtCondition : SummaConditionBase
  {
    #region ExpressionObject Members

    public override string Name
    {
      get
      {
        return CultureStrings.TotalSummaLoyExtConditionName;
      }
    }
    #endregion


    #region Свойства
    /// <summary>
    /// Массив проверяемых значений.
    /// </summary>
    public List<LoyExtInfo> LoyExtValues { get; } = new List<LoyExtInfo>();

    /// <summary>
    /// В чеке должно быть хотя бы одно значение из LoyExtValues(true),или ни одного(false)
    /// </summary>
    public bool IsInclude { get; set; } = true;

    public override string DBData
    {
      get
      {
        StringBuilder data = new StringBuilder();
        data.Append(this.ExpressionSymbol);
        data.Append('(');
        data.Append(BeginSumma == null ? string.Empty : BeginSumma.Value.ToString("S"));
        data.Append(',');
        data.Append(EndSumma == null ? string.Empty : EndSumma.Value.ToString("S"));
        // The marker is written only when excluding, which keeps it in the third slot where Parse
        // looks for it.
        if (!IsInclude)
        {
          data.Append(',');
          data.Append('!');
        }
        foreach (LoyExtInfo val in LoyExtValues)
        {
          data.Append(',');
          // Value is the raw text each LoyExtInfo was built from, so child values split on ':' are
          // written back joined as they came.
          data.Append(val.Value);
        }
        data.Append(')');

        return data.ToString();
      }
    }
    #endregion

    #region Constructor Chain

    internal TotalSummaLoyExtCondition(string condition)
    {
      Parse(condition);
    }

    public TotalSummaLoyExtCondition()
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
      return new TotalSummaLoyExtCondition(expression);
    }

    protected internal override char ExpressionSymbol
    {
      get { return 'U'; }
    }

    #endregion
    #region Methods
    protected override void Parse(string condition)
    {
      decimal value;
      string expressionBody = GetExperessionBody(condition);
      // IsInclude is reset first, so a body without the marker, or an empty body, ends as include.
      this.IsInclude = true;
      if (string.IsNullOrEmpty(expressionBody))
      {
        return;
      }
      string[] einfo = expressionBody.Split(',');
      // от
      if (einfo.Length != 0)
      {
        if (!string.IsNullOrEmpty(einfo[0]))
        {
          // проверяем параметры на число
          if (!decimal.TryParse(einfo[0], out value))
          {
            throw new MPDiscountException(CultureStrings.MoneyValueCorrupt);
          }
          this.BeginSumma = new Money(value);
        }
      }
      // до
      if (einfo.Length > 1)
      {
        if (!string.IsNullOrEmpty(einfo[1]))
        {
          // проверяем параметры на число
          if (!decimal.TryParse(einfo[1], out value))
          {
            throw new MPDiscountException(CultureStrings.MoneyValueCorrupt);
          }
          this.EndSumma = new Money(value);
        }
      }
      int startP = 2;
      if (einfo.Length > 2)
      {
        // The third item counts as the marker only when it trims to "!"; values then start at
        // index 3 instead of 2. Otherwise the third item is read as the first value.
        if (!string.IsNullOrEmpty(einfo[2]) && einfo[2].Trim() == "!")
        {
          this.IsInclude = false;
          startP = 3;
        }
      }
      // проверка на возможное наличие дополнительных
      if (einfo.Length > startP)
      {
        for (int i = startP; i < einfo.Length; i++)
        {
          // Each remaining item is kept untrimmed in Value, while LoyExtInfo trims it before
          // splitting ChildValues on ':'. So "100,,!,A:B,C" gives begin 100, no end, IsInclude
          // false and values A:B and C, the first with children A and B.
          this.LoyExtValues.Add(new LoyExtInfo(einfo[i])); ;
        }
      }
    }
    #endregion
  }
}
