/*
 * Holds two empty results; ValidationMarkingCodeRefundResult derives from
 * SelectItemRefundReceiptResult, so it can be assigned wherever the base type is expected.
 */
using ScoPlugin.Common.BaseTypes.Enums;

namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   public class SelectItemRefundReceiptResult : BaseResult
   {
      
   }

   /// <summary>
   /// Результат если товар маркированный
   /// </summary>
   public class ValidationMarkingCodeRefundResult : SelectItemRefundReceiptResult
   {

   }
}
