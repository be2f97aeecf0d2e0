using QuaneRen.Globals;
using QuaneRen.Globals.Forms;
using Xunit;

namespace QuaneRen.Globals.Tests
{
	/// <summary>
	/// Правила проверки значений, введённых в ParametersPanel.
	/// </summary>
	public class FormsTests
	{
		[Fact]
		public void IntegerOutsideRangeIsRejectedAndValueKept()
		{
			Parameter parameter = new Parameter(1, 10, 1, 20, "Число");

			Assert.NotNull(ParametersPanel.ApplyText(parameter, "21"));
			Assert.NotNull(ParametersPanel.ApplyText(parameter, "abc"));
			Assert.Equal(10, parameter.IntValue);

			Assert.Null(ParametersPanel.ApplyText(parameter, " 20 "));
			Assert.Equal(20, parameter.IntValue);
		}

		[Fact]
		public void StringLengthMustFitBounds()
		{
			Parameter parameter = new Parameter(1, "abc", 2, 5, "Строка");

			Assert.NotNull(ParametersPanel.ApplyText(parameter, "a"));
			Assert.NotNull(ParametersPanel.ApplyText(parameter, "abcdef"));
			Assert.Equal("abc", parameter.StringValue);

			Assert.Null(ParametersPanel.ApplyText(parameter, "abcde"));
			Assert.Equal("abcde", parameter.StringValue);
		}

		[Fact]
		public void IntegerWithoutRangeAcceptsAnyNumber()
		{
			// Целое из списка без списка значений (и тип устройства) вводится как число без
			// ограничений: минимум и максимум у таких параметров нулевые.
			Parameter parameter = new Parameter(1, 5, (int[])null, "Тип");

			Assert.Null(ParametersPanel.ApplyText(parameter, "-7"));
			Assert.Equal(-7, parameter.IntValue);
		}
	}
}
