/*
 * Adapts a relocation document to the registry view, taking both totals from the relocation itself
 * and using its source warehouse as the primary warehouse.
 */
using QuaneRen.MP2003.Documents.Domain;

using QuaneRen.Globals.Units;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.DocManager.Wrappers
{
	internal sealed class RelocationRegistry : DocumentRegistry
	{
		public RelocationRegistry(Relocation document):base(document)
		{
		}

		public override Money SumTotal
		{
			get
			{
				return GetDocument().SumTotal;
			}
		}

		public override Money SumTotalVAT
		{
			get
			{
				return GetDocument().SumTotalVAT;
			}
		}

		public override string PrimaryWarehouseName
		{
			get
			{
				return GetDocument().SourceWarehouse.WarehouseName;
			}
		}

		/// <summary>
		/// Casts the base Document back to a relocation for the overrides above.
		/// </summary>
		private Relocation GetDocument()
		{
			return (Relocation) this.Document;
		}
	}
}
