/*
 * Checks how PrinterPayment keeps sums and currency amounts, and how PrinterTaxGrp defines
 * equality.
 */
using QuaneRen.Devices.Printers;
using QuaneRen.Globals.Units;
using Xunit;

namespace Devices.Tests
{
	public class PrinterTypesTests
	{
		[Fact]
		public void PaymentSumsAreKeptByTypeAndCurrencyAndChangeIsLeftOut()
		{
			PrinterPayment payment = new PrinterPayment();
			// Amounts are in Money units. The currency overload also records an amount in currency
			// 3 for the same payment type.
			payment.SetSum(new Money(10000), PaymentType.Cash, 100m, 3);
			payment.SetSum(new Money(5000), PaymentType.Card, 50m, 3);
			payment.SetSum(new Money(700), PaymentType.Ext2);
			payment.SetCurrencyChangeSum(20m, 3);

			Assert.Equal(new Money(5000), payment.GetSum(PaymentType.Card));
			// TotalSum adds every payment type: 10000 + 5000 + 700 = 15700. The change recorded by
			// SetCurrencyChangeSum is not subtracted.
			Assert.Equal(new Money(15700), payment.TotalSum);
			Assert.Equal(100m, payment.GetCurrencySum(PaymentType.Cash, 3));
			// Cash 100 plus card 50 in currency 3 gives 150, and the change of 20 is kept apart
			// from this sum.
			Assert.Equal(150m, payment.GetTotalCurrencySum(3));
			Assert.Equal(20m, payment.GetCurrencyChangeSum(3));
			// Currency 3 was used twice as a payment and once as change, yet it is listed only
			// once.
			Assert.Equal(new int[] { 3 }, payment.UseCurrencies);
			// An Ext2 payment is enough to make ContainsExtPayment true.
			Assert.True(payment.ContainsExtPayment);
		}

		[Fact]
		public void TaxGroupsEqualRegardlessOfTaxOrderAndEmptyEqualsNull()
		{
			Percent rate = new Percent(2000);
			PrinterTaxGrp a = new PrinterTaxGrp(PrinterTaxGrp.TaxType.InTaxType, rate, new Percent[] { new Percent(100), new Percent(200) });
			PrinterTaxGrp b = new PrinterTaxGrp(PrinterTaxGrp.TaxType.InTaxType, rate, new Percent[] { new Percent(200), new Percent(100) });
			PrinterTaxGrp noTaxes = new PrinterTaxGrp(PrinterTaxGrp.TaxType.InTaxType, rate, null);
			PrinterTaxGrp emptyTaxes = new PrinterTaxGrp(PrinterTaxGrp.TaxType.InTaxType, rate, new Percent[0]);
			PrinterTaxGrp over = new PrinterTaxGrp(PrinterTaxGrp.TaxType.OverTaxType, rate, null);

			// The tax lists compare as sets, so order does not matter. A null list equals an empty
			// one, but a non-empty list differs from none, and the tax type alone is enough to
			// make two groups differ.
			Assert.True(a == b);
			Assert.True(noTaxes.Equals(emptyTaxes));
			Assert.False(a.Equals(noTaxes));
			Assert.True(noTaxes != over);
		}
	}
}
