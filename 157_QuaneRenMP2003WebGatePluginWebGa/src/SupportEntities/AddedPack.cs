/*
 * Read-only pair of an id and a Quantity, set once in the constructor. The mappers in
 * PluginParametersHelper produce these from parsed XML rows.
 */
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SupportEntities
{
    public class AddedPack
    {
        private readonly int packId;
        private readonly Quantity quantity;
        

        public AddedPack(int packId,Quantity quantity)
        {
            this.packId = packId;
            this.quantity = quantity;
        }

        public int PackId
        {
            get { return packId; }
        }

        public Quantity Quantity
        {
            get { return quantity; }
        }
    }
}
