/*
 * Returns a list of receipts; each FindRefundReceipt gives a string Id, a fiscal number, a cash
 * desk id, a total sum and a close time.
 */
using ScoPlugin.Common.BaseTypes.Enums;
using System;
using System.Collections.Generic;

namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   public class FindRefundReceiptResult : BaseResult
   {
      public List<FindRefundReceipt> Receipts { get; set; }
   }

   public class FindRefundReceipt
   {
      public string Id { get; set; }

      public string FRecNum { get; set; }

      public int CashDeskId { get; set; }

      public decimal Sum { get; set; }

      public DateTime CloseTime { get; set; }

   }
}
