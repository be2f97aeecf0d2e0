using ScoPlugin.Common.BaseTypes.Enums;
using System;

namespace ScoPlugin.Common.BaseTypes
{
   /// <summary>
   /// Common base of Request and Response; Method and RequestKey let a reply be paired with its
   /// call.
   /// </summary>
   public abstract class BaseMessage
   {
      /// <summary>
      /// Method in arguments and methods results
      /// </summary>
      public MethodType Method { get; set; }
      /// <summary>
      /// Key as comparison between arguments and method results
      /// </summary>
      public Guid RequestKey { get; set; }
   }
}
