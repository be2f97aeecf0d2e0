using System.Runtime.CompilerServices;

// Разбор чисел полей ввода (NumberText, MoneyText, QuantityText) проверяется тестами напрямую:
// сами элементы управления без графической среды не создаются.
[assembly: InternalsVisibleTo("QuaneRen.Globals.Tests")]
