/*
 * A text box column that lets handlers replace a cell's value and decorate its painting for each
 * data row. Both overrides cast the currency manager's list to DataView, so the column works only
 * over a DataView. Each passes the DataRow behind rowNum to the handler.
 */
using System.Collections.Generic;
using QuaneRen.Globals.DataGridStyles;
using System.Windows.Forms;
using System.Data;
using System.Drawing;

namespace QuaneRen.MP2003.SAManager.GUI
{
    public class SaManagerColoredTextBoxColumn: ColoredTextBoxColumn
    {
        public event GetValueEventHandler GetValue;

        protected override object GetColumnValueAtRow(CurrencyManager source, int rowNum)
        {
            DataView dv = (DataView)source.List;
            DataRowView drv = dv[rowNum];
            if (GetValue != null)
            {
                GetValueEventArgs e = new GetValueEventArgs(drv.Row, null);
                GetValue(this, e);
                // A handler leaves Value null to keep the column's own value for the row.
                if (e.Value != null)
                {
                    return e.Value;
                }
                return base.GetColumnValueAtRow(source, rowNum);
            }
            return base.GetColumnValueAtRow(source, rowNum);
        }

        public event PaintRowEventHandler PaintRow;

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
        {
            // The finally block makes base.Paint run even if a handler throws, so the cell is
            // still painted before the exception propagates.
            try
            {
                if (PaintRow != null)
                {
                    DataView dv = (DataView)source.List;
                    DataRowView drv = dv[rowNum];
                    DataRow row = drv.Row;
                    PaintRowEventArgs e = new PaintRowEventArgs(row, null, null);
                    PaintRow(this, e);
                    if (e.Icon != null)
                    {
                        // The icon keeps its own width but is stretched to the cell height. For
                        // example, with bounds at X 10 and width 100 and a 16-pixel icon, the icon
                        // is drawn from X 10 to 26, and the text gets X 26 and width 84.
                        Rectangle rect = new Rectangle(bounds.X, bounds.Y, e.Icon.Size.Width, bounds.Height);
                        g.FillRectangle(backBrush, rect);
                        g.DrawImage(e.Icon, rect);
                        bounds.X += rect.Width;
                        bounds.Width -= rect.Width;
                    }
                    if (e.Brush != null)
                    {
                        backBrush = e.Brush;
                    }
                }
            }
            finally
            {
                base.Paint(g, bounds, source, rowNum, backBrush, foreBrush, alignToRight);
            }
        }
    }
}
