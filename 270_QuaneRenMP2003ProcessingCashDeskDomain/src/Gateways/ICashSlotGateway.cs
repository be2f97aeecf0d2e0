using QuaneRen.MP2003.ProcessingCashDesk.Entities.Domain;

namespace QuaneRen.MP2003.ProcessingCashDesk.Gateways
{
	/// <summary>
	/// Ячейки кассы (CASHSLOT).
	/// </summary>
	public interface ICashSlotGateway
	{
		/// <summary>
		/// Ячейка slotNumber; null, если она пуста.
		/// </summary>
		CashSlot Load(int slotNumber);

		void Save(CashSlot cashSlot);

		void Delete(int slotNumber);
	}
}
