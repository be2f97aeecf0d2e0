using System;
using System.ComponentModel;

namespace QuaneRen.Globals.PrintService.Templates
{
    /// <summary>
    /// Description holds the text shown for each angle.
    /// </summary>
    public enum RotateAngle
    {
        [Description("0°")]
        Angle_0=0,
        [Description("90°")]
        Angle_90,
        [Description("180°")]
        Angle_180,
        [Description("270°")]
        Angle_270
    }

    /// <summary>
    /// Explicit values: Right is 0. Reordering does not change the numbers.
    /// </summary>
    public enum ItemTextAlign
    {
        Right = 0,
        Left = 1,
        Middle = 2
    }

    public enum TemplateType
    {
        Cheque,
        Ticket,
        // A non-fiscal receipt printed at the till (the SA manager's binary data templates).
        NonFiscalPos,
        // The SA manager's cash profile templates: a commerce receipt, a post-paid ticket; Base marks a
        // template of bands (.tml), FastReport a FastReport report (.fr3).
        Commerce = Cheque,
        PostPay = Ticket,
        Base,
        FastReport
    }

    public enum ComponentType 
    {
        Item,
        Band,
        Layout
    }

    /// <summary>
    /// stores values indicating which resize mark is included in TemplateItem
    /// </summary>
    [Flags]
    public enum TemplateResizeMark
    {
        /// <summary>
        /// None is its own bit, not 0. A value of 0 therefore includes no mark at all, not even
        /// None.
        /// </summary>
        None=1,
        Bottom=2,        
        Right=4,
        Top=8,        
        Left=16
    }

    /// <summary>
    /// Not flags. One direction at a time, and None is the default.
    /// </summary>
    internal enum TemplateResizeDirection
    {
        None,
        Bottom,
        BottomRight,
        Right,
        TopRight,
        Top,
        TopLeft,
        Left,
        BottomLeft
    }
}
