using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.Globals.DataGridStyles
{
	/// <summary>
	/// Текстовая колонка DataGrid, фон ячеек которой задаёт владелец формы (событие NeedBackground).
	/// При ShowSelect текущая строка грида рисуется цветами выделения во всю ширину,
	/// а не одной ячейкой.
	/// </summary>
	public class ColoredTextBoxColumn : DataGridTextBoxColumn
	{
		#region Nested types

		/// <summary>
		/// Обработчик запроса фона ячейки.
		/// </summary>
		public delegate void NeedBackgroundEventHandler(object sender, NeedBackgroundEventArgs e);

		/// <summary>
		/// Аргументы запроса фона: номер строки источника и кисть, которую может задать обработчик.
		/// Brush, оставленный null, означает фон грида по умолчанию.
		/// </summary>
		public class NeedBackgroundEventArgs : EventArgs
		{
			private readonly int rowNum;
			private Brush brush;

			public NeedBackgroundEventArgs(int rowNum)
			{
				this.rowNum = rowNum;
			}

			/// <summary>
			/// Номер строки в списке CurrencyManager (то есть в DataView грида, а не в таблице).
			/// </summary>
			public int RowNum
			{
				get { return rowNum; }
			}

			/// <summary>
			/// Кисть фона ячейки; null - фон по умолчанию.
			/// </summary>
			public Brush Brush
			{
				get { return brush; }
				set { brush = value; }
			}
		}

		#endregion

		#region Fields

		private bool showSelect;
		// Строка, для которой в последний раз перерисовывался грид при смене текущей строки.
		private int lastCurrentRow = -1;

		#endregion

		#region Constructor

		public ColoredTextBoxColumn()
			: base()
		{
		}

		#endregion

		#region Events

		/// <summary>
		/// Запрашивается при отрисовке каждой ячейки колонки.
		/// </summary>
		public event NeedBackgroundEventHandler NeedBackground;

		protected virtual void OnNeedBackground(NeedBackgroundEventArgs e)
		{
			if (NeedBackground != null)
			{
				NeedBackground(this, e);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Рисовать текущую строку грида цветами выделения.
		/// </summary>
		[DefaultValue(false)]
		[Category("Appearance")]
		public bool ShowSelect
		{
			get { return showSelect; }
			set
			{
				if (showSelect == value)
				{
					return;
				}
				showSelect = value;
				InvalidateGrid();
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Грид, в котором стоит колонка; null, пока колонка не добавлена в стиль таблицы грида.
		/// </summary>
		protected DataGrid OwnerGrid
		{
			get
			{
				return (this.DataGridTableStyle == null) ? null : this.DataGridTableStyle.DataGrid;
			}
		}

		protected void InvalidateGrid()
		{
			DataGrid grid = OwnerGrid;
			if (grid != null)
			{
				grid.Invalidate();
			}
		}

		/// <summary>
		/// Строка рисуется выделенной, если она выделена в гриде или является текущей.
		/// </summary>
		protected bool IsRowSelected(int rowNum)
		{
			DataGrid grid = OwnerGrid;
			if (grid == null)
			{
				return false;
			}
			return grid.CurrentRowIndex == rowNum || grid.IsSelected(rowNum);
		}

		/// <summary>
		/// Кисть фона невыделенной ячейки: заданная обработчиком NeedBackground,
		/// а если обработчик её не задал - кисть грида backBrush.
		/// </summary>
		protected virtual Brush GetCellBackground(int rowNum, Brush backBrush)
		{
			NeedBackgroundEventArgs e = new NeedBackgroundEventArgs(rowNum);
			OnNeedBackground(e);
			return (e.Brush != null) ? e.Brush : backBrush;
		}

		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum,
			Brush backBrush, Brush foreBrush, bool alignToRight)
		{
			if (showSelect && IsRowSelected(rowNum))
			{
				// Выделение важнее раскраски: иначе курсор на цветных строках не виден.
				Color selBack = this.DataGridTableStyle.SelectionBackColor;
				Color selFore = this.DataGridTableStyle.SelectionForeColor;
				using (Brush selBackBrush = new SolidBrush(selBack))
				using (Brush selForeBrush = new SolidBrush(selFore))
				{
					base.Paint(g, bounds, source, rowNum, selBackBrush, selForeBrush, alignToRight);
				}
				return;
			}

			// Кисть обработчика принадлежит обработчику: здесь она не освобождается.
			base.Paint(g, bounds, source, rowNum, GetCellBackground(rowNum, backBrush), foreBrush, alignToRight);
		}

		/// <summary>
		/// При переходе на другую строку грид перерисовывается целиком,
		/// чтобы выделение строки (ShowSelect) переместилось вслед за курсором.
		/// </summary>
		protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly,
			string displayText, bool cellIsVisible)
		{
			base.Edit(source, rowNum, bounds, readOnly, displayText, cellIsVisible);
			if (showSelect && lastCurrentRow != rowNum)
			{
				lastCurrentRow = rowNum;
				InvalidateGrid();
			}
		}

		#endregion
	}
}
