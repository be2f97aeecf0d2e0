/*
 * Checks the arithmetic of the Money, Quantity and Percent unit types. Money is held in kopecks,
 * weight and default-type quantities in thousandths, pieces in whole units, and percents in
 * hundredths. Products, quotients, taxes and discounts are rounded to whole kopecks half away from
 * zero, and the string formats must parse back to the same value.
 */
using System;
using System.Globalization;
using System.Threading;
using QuaneRen.Globals.Units;
using Xunit;

namespace QuaneRen.Globals.Tests
{
	public class UnitsTests
	{
		[Fact]
		public void Cost_IsRoundedToKopecksHalfAwayFromZero()
		{
			// 1,01 руб. * 0,5 кг = 50,5 коп. -> 51 (не банковское 50), и симметрично для сторно.
			Assert.Equal(51, (new Money(101) * new Quantity(500, Quantity.QuantityTypes.Weight)).Amount);
			// The decimal constructor takes kilograms, so 0.5m becomes 500 thousandths as on the
			// line above, and the negative sum rounds to -51.
			Assert.Equal(-51, (new Money(-101) * new Quantity(0.5m, Quantity.QuantityTypes.Weight)).Amount);
			// 19,99 * 0,333 = 665,667 коп. -> 666
			Assert.Equal(666, (new Quantity(333, Quantity.QuantityTypes.Weight) * new Money(1999)).Amount);
		}

		[Fact]
		public void Price_IsSumDividedByQuantityRoundedToKopecks()
		{
			// 10,00 / 3 = 3,333 roubles, which rounds to 333 kopecks; 20,00 / 3 = 6,667, which
			// rounds to 667.
			Assert.Equal(333, (new Money(1000) / new Quantity(3, Quantity.QuantityTypes.Piece)).Amount);
			Assert.Equal(667, (new Money(2000) / new Quantity(3, Quantity.QuantityTypes.Piece)).Amount);
			Assert.Throws<DivideByZeroException>(() => new Money(1000) / new Quantity(0, Quantity.QuantityTypes.Piece));
		}

		[Fact]
		public void MoneyRatio_IsDefaultTypeQuantityInThousandths_ConvertibleToPieces()
		{
			// Dividing one sum by another gives a ratio in thousandths: 100 / 300 = 0,333, stored
			// as 333.
			Quantity part = new Money(100) / new Money(300);
			Assert.Equal(default(Quantity.QuantityTypes), part.Type);
			Assert.Equal(333, part.Amount);

			Quantity quant = new Money(15000) / new Money(10000);
			// 15000 / 10000 = 1,5, stored as 1500 thousandths. Converting to pieces with no
			// partial type rounds it to 2.
			quant.ConvertType(Quantity.QuantityTypes.Piece, Quantity.PartialTypes.None);
			Assert.Equal(2, quant.Amount);
		}

		[Fact]
		public void WeightAndPartialTypes_StoreThousandths_PiecesStoreWholeUnits()
		{
			// Декомпилированный код сравнивает с (QuantityTypes)0 и (QuantityTypes)2 как с типами в тысячных.
			Assert.Equal(1235, new Quantity(1.2345m, (Quantity.QuantityTypes)0).Amount);
			Assert.Equal(1500, new Quantity(1.5m, (Quantity.QuantityTypes)2).Amount);
			Assert.Equal(2, new Quantity(1.5m, Quantity.QuantityTypes.Piece).Amount);
			Assert.Equal(2500, new Quantity(2.5m).Amount);
		}

		[Fact]
		public void Round_DropsKopeckDigitsHalfAwayFromZero()
		{
			Money sum = new Money(1235);
			// The argument is the number of kopeck digits kept: 1 keeps tens of kopecks (1235
			// becomes 1240), 0 keeps whole roubles (1249 becomes 1200), and 2 changes nothing.
			sum.Round(1);
			Assert.Equal(1240, sum.Amount);
			sum = new Money(1249);
			sum.Round(0);
			Assert.Equal(1200, sum.Amount);
			sum = new Money(1249);
			sum.Round(2);
			Assert.Equal(1249, sum.Amount);
		}

		[Fact]
		public void RoundDecimal_RoundsToMultipleOfMinimalMoney()
		{
			// Rounds to the nearest multiple of the step, half away from zero. For example, 1,225
			// is 24,5 steps of 0,05, which rounds to 25 steps, or 1,25.
			Assert.Equal(1.25m, Money.RoundDecimal(1.225m, 0.05m));
			Assert.Equal(1.20m, Money.RoundDecimal(1.224m, 0.05m));
			Assert.Equal(3m, Money.RoundDecimal(2.5m, 1m));
		}

		[Fact]
		public void Tax_InGrossAndAddedToNet()
		{
			Percent vat = new Percent(2000);
			// GetInTax extracts the tax contained in a gross sum: 120,00 * 20 / 120 = 20,00.
			// Adding a Percent to Money instead adds the tax on top of a net sum.
			Assert.Equal(2000, new Money(12000).GetInTax(vat).Amount);
			Assert.Equal(12000, (new Money(10000) + vat).Amount);
			// 1,00 с НДС 20%: 16,67 коп. налога -> 17
			Assert.Equal(17, new Money(100).GetInTax(vat).Amount);
		}

		[Fact]
		public void PercentDiscount_IsRoundedToKopecks_AndPercentTextParsesBack()
		{
			Money sum = new Money(999);
			Percent ten = new Percent(1000);
			// 10% от 9,99 = 99,9 коп. -> 100; цена со скидкой 8,99
			Assert.Equal(899, (sum - ten).Amount);
			// Бонус по проценту: сумма - (сумма - процент)
			Assert.Equal(100, (sum - (sum - ten)).Amount);

			// "Скидка {0} %" читается обратно decimal.Parse и умножается на 100.
			Percent total = new Percent(1250) + ten;
			// Adding percents adds their hundredths (1250 + 1000 = 2250). ToString gives the value
			// in percent units, so multiplying the parsed number by 100 restores it.
			Assert.Equal(new Percent(2250), new Percent((uint)(decimal.Parse(total.ToString()) * 100)));
		}

		[Fact]
		public void StorageFormat_RoundTripsThroughDecimalParse()
		{
			CultureInfo saved = Thread.CurrentThread.CurrentCulture;
			try
			{
				Thread.CurrentThread.CurrentCulture = new CultureInfo("ru-RU");
				Money money = new Money(-123456);
				// Under the ru-RU culture, both the "S" format and plain ToString write roubles
				// with that culture's separator, so decimal.Parse and Convert.ToDecimal read them
				// back.
				Assert.Equal(money, new Money(decimal.Parse(money.ToString("S"))));
				// MoneyHelper: ToString() читается обратно Convert.ToDecimal в рублях.
				Assert.Equal(-1234.56m, Convert.ToDecimal(money.ToString()));
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = saved;
			}
		}
	}
}
