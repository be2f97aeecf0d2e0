namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	public partial class CashDeskDomainService
	{
		/// <summary>
		/// Торговый зал кассы (драйверы и модули): слоты с текущим чеком, чек возврата и чек аннулирования.
		/// </summary>
		public MarketSlots Market
		{
			get { return market ?? (market = new MarketSlots(this)); }
		}

		public partial class ReceiptSlots
		{
			private Receipt nulabelReceipt;
			private Receipt refundReceipt;

			/// <summary>Открытый чек аннулирования (null - нет).</summary>
			public Receipt NulabelReceipt
			{
				get { return nulabelReceipt; }
			}

			/// <summary>Открытый чек возврата (null - нет).</summary>
			public Receipt RefundReceipt
			{
				get { return refundReceipt; }
			}

			private void SetMarketReceipt(Receipt receipt)
			{
				if (receipt.Type == Receipt.ReceiptType.Nulabel)
				{
					nulabelReceipt = receipt;
				}
				else if (receipt.Type == Receipt.ReceiptType.Refund)
				{
					refundReceipt = receipt;
				}
			}

			private void RemoveMarketReceipt(Receipt receipt)
			{
				if (nulabelReceipt == receipt)
				{
					nulabelReceipt = null;
				}
				if (refundReceipt == receipt)
				{
					refundReceipt = null;
				}
			}
		}
	}
}
