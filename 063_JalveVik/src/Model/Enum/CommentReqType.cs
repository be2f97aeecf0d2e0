using System;

namespace JalveVik.Model.Enum
{
    /// <summary>
    /// Chooses whether a comment is text or a barcode.
    /// </summary>
    public enum CommentReqType
    {
        Text = 0,
        Barcode = 1,
        // The driver's (065) names for a text comment
        text = Text,
        Comment = Text,
        Common = Text,
        NoFormattedText = Text,
        SimpleText = Text,
        BeforeHeader = Text
    }
}
