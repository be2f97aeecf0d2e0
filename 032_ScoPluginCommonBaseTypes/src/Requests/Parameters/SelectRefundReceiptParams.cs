/*
 * Identifies a receipt by a string Id, the same type as FindRefundReceipt.Id.
 */
using System;

namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   public class SelectRefundReceiptParams : BaseAssistantParams
   {
      /// <summary>
      /// Id чека
      /// </summary>
      public String Id { get; set; }
   }
}
