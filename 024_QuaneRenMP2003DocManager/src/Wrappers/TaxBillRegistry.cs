/*
 * Adapts a tax bill to the registry view, taking the totals and company name from the tax bill and
 * reporting an empty primary warehouse name.
 */
using QuaneRen.MP2003.Documents.Domain;

using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.DocManager.Wrappers
{
	/// <summary>
	/// Registry wrapper for <code>TaxBill</code> documents
	/// </summary>
	internal class TaxBillRegistry : DocumentRegistry
	{	
		public TaxBillRegistry(TaxBill document):base(document)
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

		public override string CompanyName
		{
			get
			{
				return GetDocument().CompanyName;
			}
		}

		public override string PrimaryWarehouseName
		{
			get
			{
				// No warehouse is read here, so the name is always empty.
				return "";
			}
		}

		/// <summary>
		/// Casts the base Document back to a tax bill for the overrides above.
		/// </summary>
		private TaxBill GetDocument()
		{
			return (TaxBill) this.Document;
		}
	}
}
