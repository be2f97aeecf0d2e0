using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneRen.Globals.Forms
{
	/// <summary>
	/// Выпадающий список с выбираемой рамкой, как у TextBox: объёмная (Fixed3D, как у
	/// обычного ComboBox), одинарная линия (FixedSingle) или без рамки (None).
	/// Рамка дорисовывается поверх стандартной после каждой перерисовки.
	/// </summary>
	public class FramedComboBox : ComboBox
	{
		private const int WM_PAINT = 0x000F;

		// Ширина стандартной объёмной рамки, которую перекрываем.
		private const int StandardBorderWidth = 2;

		private BorderStyle borderStyle = BorderStyle.Fixed3D;

		public FramedComboBox()
		{
		}

		/// <summary>
		/// Вид рамки.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(BorderStyle.Fixed3D)]
		public BorderStyle BorderStyle
		{
			get { return borderStyle; }
			set
			{
				if (!Enum.IsDefined(typeof(BorderStyle), value))
					throw new InvalidEnumArgumentException("value", (int)value, typeof(BorderStyle));

				if (borderStyle != value)
				{
					borderStyle = value;
					Invalidate();
				}
			}
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);

			if (m.Msg == WM_PAINT && borderStyle != BorderStyle.Fixed3D && IsHandleCreated)
			{
				using (Graphics g = Graphics.FromHwnd(Handle))
				{
					DrawFrame(g);
				}
			}
		}

		private void DrawFrame(Graphics g)
		{
			Rectangle bounds = new Rectangle(0, 0, Width, Height);
			Color fill = Enabled ? BackColor : SystemColors.Control;

			// Закрываем стандартную объёмную рамку цветом фона...
			using (Pen pen = new Pen(fill))
			{
				for (int i = 0; i < StandardBorderWidth; i++)
				{
					g.DrawRectangle(pen, bounds.X + i, bounds.Y + i, bounds.Width - 1 - 2 * i, bounds.Height - 1 - 2 * i);
				}
			}

			// ...и рисуем одинарную линию, если она нужна.
			if (borderStyle == BorderStyle.FixedSingle)
			{
				ControlPaint.DrawBorder(g, bounds, Enabled ? SystemColors.WindowFrame : SystemColors.ControlDark,
					ButtonBorderStyle.Solid);
			}
		}
	}
}
