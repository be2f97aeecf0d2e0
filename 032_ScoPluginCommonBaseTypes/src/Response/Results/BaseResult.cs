/*
 * Root of every result; ResultType reports success, missing parameters, wait, question, error or
 * list.
 */
using ScoPlugin.Common.BaseTypes.Enums;


namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   public class BaseResult
   {
      /// <summary>
      /// Type result
      /// </summary>
      public ResultType ResultType { get; set; }
   }
}
