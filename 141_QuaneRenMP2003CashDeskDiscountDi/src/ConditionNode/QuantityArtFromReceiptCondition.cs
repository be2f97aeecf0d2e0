/*
 * Holds an optional integer quantity range plus a list of article and group codes, read from a
 * condition expression tagged 'X' and written back as X(begin,end,code,...). CreateInstance checks
 * the symbol and builds an instance whose constructor runs Parse. Parse fills beginCount, endCount
 * and _arts, and DBData serializes those same three in that order, putting G before group codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuaneRen.MP2003.CashDesk;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode
{
  /// <summary>
  /// Суммарное количество товаров из указанных артикулов/групп.
  /// [X1-2,3,G5,4]
  /// </summary>
  public class QuantityArtFromReceiptCondition : ExpressionObject
  {
    #region ExpressionObject Members

    public override string Name
    {
      get
      {
        return CultureStrings.QuantityArtFromReceiptConditionName;
      }
    }
    #endregion


    /// <summary>
    /// Массив артикулов
    /// </summary>
    private readonly List<ArticleOrGroupInfo> _arts = new List<ArticleOrGroupInfo>();

    public List<ArticleOrGroupInfo> Arts
    { get { return _arts; } }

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
        // Missing bounds leave empty slots, but both slots are always written, so the codes always
        // start at the third position where Parse looks for them: begin 2, no end, article 10 and
        // group 7 give X(2,,10,G7).
        data.Append(BeginCount == null ? string.Empty : BeginCount.Value.ToString("0"));
        data.Append(',');
        data.Append(EndCount == null ? string.Empty : EndCount.Value.ToString("0"));
        // пробегаемся по всем арт/группам
        foreach (var artOrGroup in Arts)
        {
          data.Append(',');
          if (artOrGroup.IsGroup)
          {
            data.Append('G');
          }
          data.Append(artOrGroup.Code.ToString("0"));
        }
        data.Append(')');

        return data.ToString();
      }
    }
    #region Constructor Chain

    internal QuantityArtFromReceiptCondition(string condition)
    {
      Parse(condition);
    }

    public QuantityArtFromReceiptCondition()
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
      return new QuantityArtFromReceiptCondition(expression);
    }

    protected internal override char ExpressionSymbol
    {
      get { return 'X'; }
    }

    #endregion
    #region Methods
    /// Купить сигарет больше или равно 2 блоков.
    /// [X2,,5001,G304467,980002]
    private void Parse(string condition)
    {
      int value;
      string expressionBody = GetExperessionBody(condition);
      // A body of only spaces also counts as empty and leaves the range unset and the list empty.
      if (string.IsNullOrEmpty(expressionBody.Trim()))
      {
        return;
      }
      string[] parts = expressionBody.Split(',');
      // надо проверить остальные значения если они есть
      if (parts.Length > 0)
      {
        // это числа определяюще количество товаров из указанных артикулов/групп
        if (!string.IsNullOrEmpty(parts[0]))
        {
          // Slots 0 and 1 are the bounds; a blank slot leaves its bound null, and non-numeric text
          // throws QuantityValueCorrupt.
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
      if (parts.Length > 2)
      {
        // Every item from index 2 on is one code. Each is trimmed, and a leading G marks a group,
        // so " G7 " adds group 7 and "10" adds article 10.
        for (int i = 2; i < parts.Length; i++)
        {
          if (parts[i].Trim()[0] == 'G')
          {
            // это код группы
            if (!int.TryParse(parts[i].Trim().Substring(1).Trim(), out value))
            {
              // The message is formatted with the zero-based index of the item within the body, so
              // a bad third item reports 2.
              throw new MPDiscountException(string.Format(CultureStrings.ExpressionStringCorrupt, i));
            }
            // Codes are added in body order and duplicates are kept; the second argument is empty
            // text for both groups and articles.
            this._arts.Add(new ArticleOrGroupInfo(value, "", true));
          }
          else
          {// это код артикула
            if (!int.TryParse(parts[i].Trim(), out value))
            {
              throw new MPDiscountException(string.Format(CultureStrings.ExpressionStringCorrupt, i));
            }
            this._arts.Add(new ArticleOrGroupInfo(value, "", false));
          }
        }
      }
    }
    #endregion
  }
}
