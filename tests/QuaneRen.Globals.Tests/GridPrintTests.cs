using System;
using System.Data;
using Xunit;

using QuaneRen.Globals.DataGridStyles;
using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Globals.Tests
{
	public class GridPrintTests
	{
		/// <summary>
		/// Строка шириной N вмещает floor(N / RatioW) символов: незаданное соотношение
		/// должно быть 1:1, а не 0 (иначе ширина строки бесконечна).
		/// Вложенный инициализатор меняет только указанный шрифт.
		/// </summary>
		[Fact]
		public void FontRatio_DefaultsToOneToOne_AndInitializerSetsOnlyNamedSize()
		{
			FontRatio fr = new FontRatio { LargeFontRatio = { RatioH = 2 } };

			Assert.Equal(1d, fr.MediumFontRatio.RatioW);
			Assert.Equal(1d, fr.MediumFontRatio.RatioH);
			Assert.Equal(1d, fr.LargeFontRatio.RatioW);
			Assert.Equal(2d, fr.LargeFontRatio.RatioH);
			Assert.Equal(10, (int)Math.Floor(20 / new FontRatio { MediumFontRatio = { RatioW = 2 } }.MediumFontRatio.RatioW));
		}

		/// <summary>
		/// Позиции чека называют строковый элемент Text, принтеры разбирают его как String:
		/// это должно быть одно значение. Типы принтеров приводятся к типам менеджера печати
		/// (0-Fiscal, 1-Text, 2-Secondary), размеры шрифта хранятся в шаблонах числом.
		/// </summary>
		[Fact]
		public void Enums_KeepTheValuesCallersRelyOn()
		{
			Assert.Equal(PageItemType.String, PageItemType.Text);
			Assert.Equal(0, (int)PrinterType.Fiscal);
			Assert.Equal(1, (int)PrinterType.Text);
			Assert.Equal(2, (int)PrinterType.Secondary);
			Assert.Equal(new int[] { 0, 1, 2 }, new int[] { (int)FontSizeType.Normal, (int)FontSizeType.Medium, (int)FontSizeType.Large });
		}

		[Fact]
		public void NameView_MapsKeyToName_AcrossNumericTypes()
		{
			NamesHolder[] names = new NamesHolder[] { new NamesHolder(1, "Целое"), new NamesHolder((short)3, "Строка") };

			Assert.Equal("Строка", NameViewColumn.GetName(names, 3));
			Assert.Equal("Целое", NameViewColumn.GetName(names, 1L));
			// Неизвестный код - пустое имя; пустое значение остаётся пустым (грид покажет NullText).
			Assert.Equal(string.Empty, NameViewColumn.GetName(names, 7));
			Assert.Same(DBNull.Value, NameViewColumn.GetName(names, DBNull.Value));
		}

		[Fact]
		public void RelationView_FollowsRelationInBothDirections()
		{
			DataSet ds = new DataSet();
			DataTable back = ds.Tables.Add("BackFields");
			back.Columns.Add("BackFieldId", typeof(int));
			back.Columns.Add("FieldName", typeof(string));
			DataTable front = ds.Tables.Add("FrontFields");
			front.Columns.Add("FrontFieldId", typeof(int));
			front.Columns.Add("BackFieldId", typeof(int));
			front.Columns.Add("FieldName", typeof(string));
			ds.Relations.Add("BackFieldsFrontFields", back.Columns["BackFieldId"], front.Columns["BackFieldId"]);

			DataRow b = back.Rows.Add(10, "BACK_NAME");
			DataRow linked = front.Rows.Add(1, 10, "FRONT_NAME");
			DataRow unlinked = front.Rows.Add(2, DBNull.Value, "LONELY");
			DataRow backAlone = back.Rows.Add(11, "NO_CHILD");

			// Дочерняя строка показывает поле родительской, родительская - первой дочерней.
			Assert.Equal("BACK_NAME", RelationViewColumn.GetRelatedValue(linked, "BackFieldsFrontFields", "FieldName"));
			Assert.Equal("FRONT_NAME", RelationViewColumn.GetRelatedValue(b, "BackFieldsFrontFields", "FieldName"));
			Assert.Same(DBNull.Value, RelationViewColumn.GetRelatedValue(unlinked, "BackFieldsFrontFields", "FieldName"));
			Assert.Same(DBNull.Value, RelationViewColumn.GetRelatedValue(backAlone, "BackFieldsFrontFields", "FieldName"));
			Assert.Throws<ArgumentException>(() => RelationViewColumn.GetRelatedValue(linked, "NoSuchRelation", "FieldName"));
		}
	}
}
