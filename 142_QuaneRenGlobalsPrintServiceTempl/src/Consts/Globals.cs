/*
 * Defines internal constants for the template editor: two small pixel measures, and string keys
 * for component properties such as size, location, character size, font, text and child links.
 */
using System;

namespace QuaneRen.Globals.PrintService.Templates.Consts
{
    static class Globals
    {
        #region constants
        internal const Int32 MarkSize = 5;
        /// <summary>
        /// Width in pixels of the edge zone used by TemplateItemPanel. A point counts as being on
        /// an edge when its distance to that edge is at most this value, so with 5 a press at x =
        /// 96 on a 100-pixel-wide panel is on the right edge.
        /// </summary>
        internal const Int32 ResizeBuffer = 5;
        #endregion

        #region indents for load and save
        //component items indents
        internal const string Name = "Name";
        internal const string BKColor = "BKColor";
        internal const string HorizontalFill = "HorizontalFill";

        /// <summary>
        /// Size and location each get separate X and Y keys, so every coordinate is stored as its
        /// own entry.
        /// </summary>
        internal const string SizeX = "SizeX";
        internal const string SizeY = "SizeY";
        internal const string LocationX = "LoactionX";
        internal const string LocationY = "LocationY";
        //component charsize indends
        internal const string CharSizeX = "CharSizeX";
        internal const string CharSizeY = "CharSizeY";
        //component childs
        internal const string Child = "Child";
        internal const string Parent = "Parent";

        // list with childs
        internal const string ChildIndexIndent = "ChildIndex";

        //custom data for serialization
        internal const string CustomDataIndent = "CustomData_";

        internal const string ImageIndent = "Image";
        internal const string TextIndent = "Text";
        internal const string FontIndent = "Font";

        internal const string TaxtAlignIndent = "TextAlign";
        internal const string FontFamilyIndent = "FontFamily";
        internal const string EmiSizeIndent = "EmiSize";
        internal const string FontStyleIndent = "FontStyle";

        /// <summary>
        /// These keys, together with the family, size and style keys above, give each font property
        /// its own entry.
        /// </summary>
        internal const string GraphicsUnitIndent = "GraphicsUnit";
        internal const string GdiCharSetIndent = "GdiCharSet";
        internal const string GdiVerticalFontIndent = "GdiVerticalFont";

        internal const string RotateAngle="RotateAngle";

        #endregion
    }
}
