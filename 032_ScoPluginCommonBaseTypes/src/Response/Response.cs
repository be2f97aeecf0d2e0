using ScoPlugin.Common.BaseTypes.Enums;
using ScoPlugin.Common.BaseTypes.Response.Results;
using System;

namespace ScoPlugin.Common.BaseTypes.Response
{
   /// <summary>
   /// Generic reply envelope; TResult must derive from BaseResult, so Result cannot be used here.
   /// </summary>
   public class Response<TResult> : BaseMessage where TResult : BaseResult
   {
      public Response() { }

      /// <summary>
      /// Copy Method and RequestKey from the incoming request so the caller can match this reply.
      /// </summary>
      public Response(MethodType method, Guid requestKey)
      {
         Method = method;
         RequestKey = requestKey;
      }

      /// <summary>
      /// Omitted if result is object
      /// </summary>
      public Error Error { get; set; }

      /// <summary>
      /// Omitted if there is an error or method returns simple result 
      /// </summary>
      public TResult Result { get; set; }
   }

}
