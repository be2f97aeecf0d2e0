/*
 * Identifies an earlier payment by PaymentKey and adds an optional key-value AddParam and a cancel
 * flag.
 */
using ScoPlugin.Common.BaseTypes.Requests.BaseTypes;
using System;


namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
    public class GetPaymentParams : BaseParams
    {
		/// <summary>
		/// RequestKey в PaymentParams
		/// </summary>
		public Guid PaymentKey { get; set; }

		public AddParam AddParameter { get; set; }

		public bool IsCancel { get; set; }
	}
}
