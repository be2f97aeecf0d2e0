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
  /// Проверка условия по Id действий. В рецепт скидки из провереяемого списка действий 
  /// должно входить хотя бы одно действие.
  /// </summary>
  public abstract class DiscountIdConditionBase : ExpressionObject
  {
    #region Свойства

    /// <summary>
    /// Список действий, одно из которых то, при наличии которого должно выполняться 
    /// текущее условие
    /// </summary>
    public List<int> DiscountsId
    {
      get { return this.discountsId; }
    }
    /// <summary>
    /// Строка списка действий
    /// </summary>
    public override string DBData
    {
      // Writes the ids in list order, e.g. [304589,847586] gives "J(304589,847586)" for the client
      // subclass. An empty list gives "J()".
      get
      {
        StringBuilder data = new StringBuilder();
        data.Append(this.ExpressionSymbol);
        data.Append('(');
        foreach (int artId in DiscountsId)
        {
          if (data[data.Length - 1] != '(')
          {
            data.Append(',');
          }
          data.Append(artId);
        }
        data.Append(')');
        return data.ToString();
      }
    }

    #endregion

    #region Methods

    /// [T1J(304589,847586)]    
    protected virtual void Parse(string condition)
    {
      int value;
      // An empty body leaves the list empty.
      string expressionBody = GetExperessionBody(condition);
      if (string.IsNullOrEmpty(expressionBody))
      {
        return;
      }
      string[] artIds = expressionBody.Split(',');
      foreach (string artId in artIds)
      {
        // Entries that are not whole numbers are skipped without an error, so "1,x,3" yields
        // [1,3]. Duplicates are kept.
        if (Int32.TryParse(artId, out value))
        {
          discountsId.Add(value);
        }
      }
    }

    #endregion

    #region Internal members

    protected List<int> discountsId = new List<int>();

    #endregion
  }
}
