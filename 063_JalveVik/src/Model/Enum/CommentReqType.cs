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
    }
}
