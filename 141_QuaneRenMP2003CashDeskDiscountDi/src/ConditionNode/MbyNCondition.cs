/*
 * Holds two integers, M and N, read from a condition expression tagged 'M' and writes them back as
 * M(M,N). Unlike the range and list conditions, Parse demands a body and fails on anything but
 * exactly two integers. DBData always writes both numbers, so a blank prototype gives M(0,0).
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
  /// <summary>
  /// Mby1-M(N) и Mbyn-M(N) реализуют скидку n в цепочке
  /// </summary>
  public class MbyNCondition : ExpressionObject
  {
    #region ExpressionObject Members

    public override string Name
    {
      get
      {
        return CultureStrings.MbyNConditionName;
      }
    }

    #endregion


    #region Свойства

    private int m;
    /// <summary>
    /// Количество товаров,которые надо купить раньше, чтобы начала действовать данная скидка
    /// </summary>
    public int M
    {
      get { return m; }
      set { m = value; }
    }

    private int n;
    /// <summary>
    /// Длина цепочки, в которой действует данная скидка
    /// </summary>
    public int N
    {
      get { return n; }
      set { n = value; }
    }

    public override string DBData
    {
      get
      {
        StringBuilder data = new StringBuilder();
        data.Append(this.ExpressionSymbol);
        data.Append('(');
        data.Append(M.ToString());
        data.Append(',');
        data.Append(N.ToString());
        data.Append(')');
        return data.ToString();
      }
    }
    #endregion

    #region Methods
    ///[M5(6,5)]
    private void Parse(string condition)
    {
      int m, n;
      string expressionBody = GetExperessionBody(condition);
      // An empty body throws here, whereas the range and list conditions accept it and stay unset.
      if (string.IsNullOrEmpty(expressionBody))
      {
        throw new MPDiscountException(CultureStrings.CorruptDiscConditionExpression);
      }
      string[] expression = expressionBody.Split(',');
      // Exactly two items are needed: "6,5" passes, while "6" or "6,5,1" throws
      // CorruptDiscConditionExpression.
      if (expression.Length != 2)
      {
        throw new MPDiscountException(CultureStrings.CorruptDiscConditionExpression);
      }
      // Any Int32 value, zero or negative included, is accepted; only non-numeric text throws.
      if (!Int32.TryParse(expression[0], out m))
      {
        throw new MPDiscountException(CultureStrings.CorruptDiscConditionExpression);
      }
      if (!Int32.TryParse(expression[1], out n))
      {
        throw new MPDiscountException(CultureStrings.CorruptDiscConditionExpression);
      }
      // Both properties are assigned only after both items parse, so a failure leaves M and N at
      // 0; "6,5" ends with M 6 and N 5.
      this.M = m;
      this.N = n;
    }
    #endregion


    #region Constructor Chain

    internal MbyNCondition(string condition)
    {
      // Parse runs in the constructor, so bad text throws out of CreateInstance.
      Parse(condition);
    }

    public MbyNCondition()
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
      return new MbyNCondition(expression);
    }

    protected internal override char ExpressionSymbol
    {
      get { return 'M'; }
    }

    #endregion
  }
}
