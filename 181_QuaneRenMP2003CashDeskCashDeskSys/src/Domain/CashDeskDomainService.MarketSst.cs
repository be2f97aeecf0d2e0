namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	public partial class CashDeskDomainService
	{
		private MarketSlots market;

		/// <summary>
		/// Торговый зал кассы, как его видят драйверы и обёртки чека: в текущем слоте всегда есть открытый
		/// чек продажи (закрыт или отменён - открывается новый), рядом - чеки возврата и аннулирования.
		/// </summary>
		public class MarketSlots
		{
			private readonly CashDeskDomainService service;
			private readonly object sync = new object();

			internal MarketSlots(CashDeskDomainService service)
			{
				this.service = service;
			}

			private int currentSlotNumber;

			/// <summary>
			/// Слот, в котором открываются чеки продажи зала; текущим чеком кассы становится чек этого слота.
			/// </summary>
			public int CurrentSlotNumber
			{
				get { return currentSlotNumber; }
				set
				{
					currentSlotNumber = value;
					service.slots.CurrentSlotNumber = value;
				}
			}

			/// <summary>Открытый чек продажи текущего слота; нет - новый, открытый в нём.</summary>
			public Receipt CurrentReceipt
			{
				get
				{
					lock (sync)
					{
						Receipt receipt = service.slots.CurrentReceipt;
						if (IsOpenSale(receipt))
						{
							return receipt;
						}
						receipt = service.slots[CurrentSlotNumber];
						if (IsOpenSale(receipt))
						{
							return receipt;
						}
						return new Receipt(service.Environment, Receipt.ReceiptType.Sale, CurrentSlotNumber);
					}
				}
			}

			private static bool IsOpenSale(Receipt receipt)
			{
				return receipt != null && receipt.IsOpen && receipt.Type == Receipt.ReceiptType.Sale;
			}

			/// <summary>Открытый чек аннулирования (null - нет).</summary>
			public Receipt NulabelReceipt
			{
				get { return service.slots.NulabelReceipt; }
			}

			/// <summary>Открытый чек возврата (null - нет).</summary>
			public Receipt RefundReceipt
			{
				get { return service.slots.RefundReceipt; }
			}
		}
	}
}
