/*
 * Holds a list of destination codes read from a condition expression tagged 'Z' and writes the
 * list back in the same shape. A DiscConditionNode keeps a blank instance as a prototype and calls
 * CreateInstance, whose string constructor runs Parse to fill DirectionCodesTo. DBData later turns
 * that list into Z(...) text again.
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
  /// Задает массив кодов(A320, IST, CDG) для поиска в поле направления следования. 
  /// </summary>
  public class DirectionToCondition : ExpressionObject
  {
    #region ExpressionObject Members

    public override string Name
    {
      get
      {
        return CultureStrings.DirectionToConditionName;
      }
    }

    public override string DBData
    {
      get
      {
        StringBuilder data = new StringBuilder();
        data.Append(this.ExpressionSymbol);
        data.Append('(');
        foreach (string day in DirectionCodesTo)
        {
          // A comma is added only once something follows the opening parenthesis, so codes AAA and
          // BBB give Z(AAA,BBB) and an empty list gives Z().
          if (data[data.Length - 1] != '(')
          {
            data.Append(',');
          }
          data.Append(day);
        }
        data.Append(')');

        return data.ToString();
      }
    }

    #endregion

    #region Свойства

    /// <summary>
    /// Перечень символьных кодов, которые указывают конечные направления. Входящие в 
    /// этот массив коды участвуют в действии.
    /// </summary>
    public List<string> DirectionCodesTo { get; } =new List<string>();
    #endregion

    #region Constructor Chain

    public DirectionToCondition(string condition)
    {
      Parse(condition);
    }

    public DirectionToCondition()
    {
    }

    #endregion

    #region ExpressionObject
    protected internal override ExpressionObject CreateInstance(string expression)
    {
      // Text that is null, empty or led by a character other than 'Z' throws MPDiscountException
      // before any parsing.
      if (string.IsNullOrEmpty(expression) || expression[0] != this.ExpressionSymbol)
      {
        throw new MPDiscountException(CultureStrings.CorruptDiscConditionExpression);
      }
      return new DirectionToCondition(expression);
    }

    protected internal override char ExpressionSymbol
    {
      get { return 'Z'; }
    }

    #endregion
    #region Methods
    /// [D3Z(BIE,LED,FRU,BEW,VVO,IKT,BKA,NSK,OVB,SVX,GDX,KJA)]
    private void Parse(string conditional)
    {
      string expressionBody = GetExperessionBody(conditional);
      if(string.IsNullOrEmpty(expressionBody))
      {
        // Это означает, что правило распространяется на все продажи в аэропортах (пустой раздел)
        return;
      }
      // Codes are stored exactly as split, without trimming or removing duplicates, so a body of
      // "AAA, BBB" yields "AAA" and " BBB".
      DirectionCodesTo.AddRange(expressionBody.Split(','));
    }

    #endregion
  }
}
