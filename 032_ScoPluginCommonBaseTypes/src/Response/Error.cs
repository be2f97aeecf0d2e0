/*
 * Error payload holding an ErrorType code, a user flag and a message; Response.Error carries it.
 */
using ScoPlugin.Common.BaseTypes.Enums;

namespace ScoPlugin.Common.BaseTypes.Response
{
   public class Error
   {
      public ErrorType Key { get; set; }

      public bool IsUser { get; set; }

      public string Message { get; set; }
   }
}
