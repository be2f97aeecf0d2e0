using ScoPlugin.Common.BaseTypes.Enums;

namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   /// <summary>
   /// QuestionResult stays null until ReceiptStateValidateResult.QuestionMessage is answered.
   /// </summary>
   public class ReceiptStateValidateParams : BaseAssistantParams
   {
      /// <summary>
      /// Type Reciept
      /// </summary>
      public ReceiptType ReceiptType { get; set; }

      /// <summary>
      /// Ответ на вопрос
      /// </summary>
      public bool? QuestionResult { get; set; }
   }
}
