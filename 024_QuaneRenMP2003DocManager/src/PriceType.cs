/*
 * Distinguishes a unit price from a line sum, each with or without VAT.
 */
namespace QuaneRen.MP2003.DocManager
{
	internal enum PriceType
	{
		Price = 1,
		PriceVAT = 2,
		Sum = 3,
		SumVAT = 4
	}
}
