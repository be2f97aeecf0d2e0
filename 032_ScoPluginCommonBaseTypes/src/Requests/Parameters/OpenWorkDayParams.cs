/*
 * Adds a DateTime value, Time, alongside the inherited assistant barcode.
 */
using System;

namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   public class OpenWorkDayParams : BaseAssistantParams
   {
      public DateTime Time { get; set; }
   }
}
