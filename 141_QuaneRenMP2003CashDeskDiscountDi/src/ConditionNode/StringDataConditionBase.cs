/*
 * Base for conditions that carry a text value and may decode a tag and parameters from it. The
 * DataValue setter strips brackets, commas, semicolons and quotes. ParseDataValue stores the text
 * as given and, when it is wrapped in braces, splits it into an enum tag read through DataTag and
 * a parameter list read through DataParameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk;
using QuaneRen.MP2003.CashDesk.Discount.DiscParser;
using QuaneRen.MP2003.CashDesk.Globals;

namespace QuaneRen.MP2003.CashDesk.Discount.DiscParser.ConditionNode
{
  public abstract class StringDataConditionBase : ExpressionObject
  {
    #region Свойства

    private string dataValue;
    /// <summary>
    /// Текст значения, получаемого из данных чека
    /// </summary>
    public string DataValue
    {
      get { return dataValue; }
      set
      {
        dataValue = value;
        if(dataValue != null)
        {
          // null is stored as null; otherwise "a(b),c" becomes "abc".
          dataValue = dataValue.Replace("(", string.Empty);
          dataValue = dataValue.Replace(")", string.Empty);
          dataValue = dataValue.Replace(",", string.Empty);
          dataValue = dataValue.Replace(";", string.Empty);
          dataValue = dataValue.Replace( @"'","");
          dataValue = dataValue.Replace(@"""", "");
        }
      }
    }

    private StringDataConditionTag? dataTag;
    /// <summary>
    /// typeid данных, котоырй учтановлен в правиле, если он известен нам
    /// </summary>
    public StringDataConditionTag? DataTag
    {
      get { return dataTag; }
    }

    private List<string> dataParameters = new List<string>();
    /// <summary>
    /// Дополнительные вычисленные параметры
    /// </summary>
    public string[] DataParameters
    {
      get { return dataParameters.ToArray(); }
    }

    /// <summary>
    /// Разбор параметра на подпарамаетры
    /// </summary>
    /// <param name="data">Строка данных</param>
    protected void ParseDataValue(string data)
    { 
      // The field is set directly, so the characters that the DataValue setter removes are kept
      // here.
      dataValue = data;
      // Text not wrapped in braces only sets the value and leaves DataTag and the parameters as
      // they were.
      if(string.IsNullOrEmpty(data) || data[0] != '{' || data[data.Length - 1] != '}')
      {
        return;
      }
      // проверяем наличие тэгов
      // {tag(param1,...,paramN)}
      // Типа BC{EAN8}User
      //{EAN8}User // GetUserId("1234567")
      // Типа Discount{TOV004}      
      string tag = string.Empty, param = string.Empty;
      List<string> prms = new List<string>();
      bool inTag = false;
      string str = data.Substring(1, data.Length - 2);
      // Characters outside inner braces form the tag and each inner {...} group becomes one
      // parameter, so "{Ab{x}{y}}" gives tag Ab and parameters x and y.
      for (int i = 0; i < str.Length; i++ )
      {
        char ch = str[i];
        if(ch == '{')
        {
          inTag = true;
          param = string.Empty;
          continue;
        }
        else if(ch == '}')
        {
          inTag = false;
          prms.Add(param);
          continue;
        }
        else if(inTag)
        {
          param += ch;
        }
        else
        {
          tag += ch;
        }
      }
      // получаем данные
      try
      {
        // Matching against the StringDataConditionTag names ignores case.
        dataTag = (StringDataConditionTag)Enum.Parse(typeof(StringDataConditionTag), tag, true);
      }
      catch(Exception ex)
      {
        // An unknown tag is logged and the method returns before the parameters are replaced, so
        // DataTag and DataParameters stay as they were.
        Log.Write(ex,null);
        return;
      }
      // дополнительные параметры
      dataParameters = prms;
    }
    #endregion
  
    #region Constructor Chain

    protected StringDataConditionBase()
    {
    }

    #endregion
  }
}
