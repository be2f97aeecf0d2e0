/*
 * Gets the item's image at a text line position, optionally at given DPI.
 */
using System.Drawing;

namespace QuaneRen.Globals.PrintService.Templates
{
    public interface ISupportGraphicMode
    {
        Bitmap GetImageInTextPosition(int textHeightPosition);
        Bitmap GetImageInTextPosition(int textHeightPosition, float dpiX, float dpiY);
    }
}
