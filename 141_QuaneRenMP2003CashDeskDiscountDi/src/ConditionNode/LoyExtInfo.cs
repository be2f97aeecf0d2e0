using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode
{
  /// <summary>
  /// Дополнительные данные для лояльной карты
  /// </summary>
  public class LoyExtInfo
  {
    /// <summary>
    /// Исходное значение 
    /// </summary>
    private string _value;

    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="value"></param>
    public LoyExtInfo(string value)
    {
      // A null value throws in the setter at Trim, so a LoyExtInfo never holds null.
      Value = value;
    }

    /// <summary>
    /// Исходное значение дополнительного поля. Если дополнительное поле состоит из
    /// нескольких значений - разделителем служит ":"
    /// </summary>
    public string Value
    {
      get { return _value; }
      set
      {
        // ChildValues is rebuilt on every set, so it always matches the current Value.
        _value = value;
        ChildValues = new List<string>();
        // "A:B::C " gives ["A","B","C"]: the string is trimmed and empty pieces are dropped. A
        // value with no ':' gives a single item, the whole trimmed value.
        ChildValues.AddRange(_value.Trim().Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries));
      }
    }

    /// <summary>
    /// Если основное значение состоит из остновного и дочерних значений ,разделенных знаком
    /// ":" - этот список заполнен дочерними значениями
    /// </summary>
    public List<string> ChildValues
    {
      get; private set;
    }
  }
}
