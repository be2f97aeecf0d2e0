using System;

namespace QuaneRen.MP2003.ProcessingCashDesk.Entities.Domain
{
	/// <summary>
	/// Ячейка кассы (таблица CASHSLOT): сохранённый незавершённый документ под номером ячейки.
	/// </summary>
	[Serializable]
	public class CashSlot
	{
		private int slotNumber;
		private byte[] slotData;

		public CashSlot(int slotNumber, byte[] slotData)
		{
			this.slotNumber = slotNumber;
			this.slotData = slotData;
		}

		public int SlotNumber
		{
			get { return slotNumber; }
		}

		public byte[] SlotData
		{
			get { return slotData; }
		}
	}
}
