/*
 * Tests the text parsers for money, quantity and percent input, the plugin service container, and
 * the Permission flags. The constructor switches the thread culture to invariant and Dispose
 * restores the saved one. xUnit creates a new instance for each test and disposes it afterwards,
 * so every test runs under the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Globals.Forms;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.Globals.UserPermission;
using Xunit;

namespace QuaneRen.Globals.Tests
{
	/// <summary>
	/// Правила подпространств QuaneRen.MP2003.Globals: разбор чисел полей ввода, контейнер
	/// сервисов плагинов, права пользователя.
	/// </summary>
	public class MPSubTests : IDisposable
	{
		private readonly CultureInfo savedCulture;

		public MPSubTests()
		{
			// Денежный формат инвариантной культуры — два знака копеек.
			savedCulture = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		}

		public void Dispose()
		{
			Thread.CurrentThread.CurrentCulture = savedCulture;
		}

		[Fact]
		public void MoneyText_ParsesRoublesWithEitherSeparator_AndRejectsFractionsOfCoins()
		{
			Money money;
			// Comma and dot are both accepted as the decimal separator, so "12,5" roubles becomes
			// 1250 kopecks.
			Assert.True(MoneyText.TryParse("12,5", out money));
			Assert.Equal(1250L, money.Amount);
			// A space used as a group separator is skipped, so "1 234.56" gives 123456 kopecks.
			Assert.True(MoneyText.TryParse("1 234.56", out money));
			Assert.Equal(123456L, money.Amount);

			// Three digits after the separator would mean fractions of a kopeck, so "1,234" is
			// refused rather than read as a thousands group.
			Assert.False(MoneyText.TryParse("1,234", out money));
			Assert.False(MoneyText.TryParse("", out money));
			Assert.False(MoneyText.TryParse("12a", out money));
		}

		[Fact]
		public void QuantityText_KeepsTypeOfPattern_PiecesAreWhole_WeightToGrams()
		{
			Quantity pieces = new Quantity(0, Quantity.QuantityTypes.Piece);
			Quantity weight = new Quantity(0, Quantity.QuantityTypes.Weight);
			Quantity q;

			// The pattern quantity passes its type on to the result, and for pieces only whole
			// numbers are valid.
			Assert.True(QuantityText.TryParse("3", pieces, out q));
			Assert.Equal(3, q.Amount);
			Assert.Equal(Quantity.QuantityTypes.Piece, q.Type);
			Assert.False(QuantityText.TryParse("1,5", pieces, out q));

			// Weight is stored in thousandths, so "1,5" becomes 1500. "0,0005" needs a fourth
			// decimal and is refused, and negative input is refused too.
			Assert.True(QuantityText.TryParse("1,5", weight, out q));
			Assert.Equal(1500, q.Amount);
			Assert.False(QuantityText.TryParse("0,0005", weight, out q));
			Assert.False(QuantityText.TryParse("-1", weight, out q));
		}

		[Fact]
		public void PercentText_IsInHundredthsOfPercent()
		{
			Percent percent;
			// Percent is held in hundredths, so 12,5 % is 1250. Under the invariant culture,
			// Format writes it back with a dot.
			Assert.True(PercentTextBox.TryParse("12,5", out percent));
			Assert.Equal(1250u, percent.Amount);
			Assert.Equal("12.5", PercentTextBox.Format(percent));
			Assert.False(PercentTextBox.TryParse("12,345", out percent));
		}

		[Fact]
		public void ServiceContainer_ReturnsRegisteredService_AndRefusesServiceOfWrongType()
		{
			ServiceContainer container = new ServiceContainer();
			List<int> list = new List<int>();

			Assert.False(container.Contains(typeof(IList<int>)));
			Assert.Null(container.GetService<IList<int>>());

			container.RegisterService(typeof(IList<int>), list);
			Assert.True(container.Contains(typeof(IList<int>)));
			Assert.Same(list, container.GetService<IList<int>>());

			// The list does not implement IDisposable, so registering it under that type throws
			// and leaves the container unchanged for that key.
			Assert.Throws<ArgumentException>(() => container.RegisterService(typeof(IDisposable), list));
		}

		[Fact]
		public void Permission_EachRightIsOwnBit_SynonymsShareIt()
		{
			Assert.Equal(Permission.Delete, Permission.Del);
			Assert.Equal(Permission.Delete, Permission.Remove);
			Assert.Equal(Permission.Create, Permission.New);
			Assert.Equal(Permission.Edit, Permission.Modify);
			Assert.Equal(Permission.CloseDocument, Permission.CloseDoc);

			int seen = 0;
			foreach (int value in Enum.GetValues(typeof(Permission)))
			{
				// value & (value - 1) clears the lowest set bit, so the result is zero only for a
				// power of two. For example, 8 & 7 = 0 but 6 & 5 = 4.
				Assert.True(value != 0 && (value & (value - 1)) == 0, "not a single bit: " + value);
				seen |= value;
			}
			// Различных прав (без синонимов) столько же, сколько занятых битов.
			int distinct = new HashSet<int>((int[])Enum.GetValues(typeof(Permission))).Count;
			int bits = 0;
			// Counts the set bits of the union by clearing the lowest one each round. Equal counts
			// mean no two different rights share a bit.
			for (int v = seen; v != 0; v &= v - 1)
				bits++;
			Assert.Equal(distinct, bits);
		}
	}
}
