/*
 * Adds question text; ReceiptStateValidateParams has a nullable QuestionResult for the reply.
 */
namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   public class ReceiptStateValidateResult : BaseResult
   {
      public string QuestionMessage { get; set; }
   }
}
