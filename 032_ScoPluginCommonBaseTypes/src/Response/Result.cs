/*
 * Holds only a ResultType; Response<TResult> constrains its results to BaseResult, not this class.
 */
using ScoPlugin.Common.BaseTypes.Enums;
using System;

namespace ScoPlugin.Common.BaseTypes.Response
{
   public class Result
   {
      /// <summary>
      /// Type result
      /// </summary>
      public ResultType ResultType { get; set; }
   }
}
