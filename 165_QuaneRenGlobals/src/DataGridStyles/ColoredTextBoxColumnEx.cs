using System;
using System.Drawing;

namespace QuaneRen.Globals.DataGridStyles
{
	/// <summary>
	/// Колонка, доступность редактирования которой меняется на лету (ReadOnly переключается
	/// во время работы формы). Ячейки в режиме "только чтение" рисуются цветом неактивного
	/// элемента (SystemColors.Control), и смена ReadOnly сразу перерисовывает грид.
	/// </summary>
	public class ColoredTextBoxColumnEx : ColoredTextBoxColumn
	{
		public ColoredTextBoxColumnEx()
			: base()
		{
		}

		public override bool ReadOnly
		{
			get
			{
				return base.ReadOnly;
			}
			set
			{
				if (base.ReadOnly == value)
				{
					return;
				}
				base.ReadOnly = value;
				InvalidateGrid();
			}
		}

		/// <summary>
		/// Раскраска обработчиком NeedBackground важнее серого фона "только чтение".
		/// </summary>
		protected override Brush GetCellBackground(int rowNum, Brush backBrush)
		{
			Brush custom = base.GetCellBackground(rowNum, null);
			if (custom != null)
			{
				return custom;
			}
			return this.ReadOnly ? SystemBrushes.Control : backBrush;
		}
	}
}
