/*
 * Left, right and centre alignment codes, 0 to 2.
 */
using System;

namespace JalveVik.Model.Enum
{
    public enum AlignCommentType
    {
        Left = 0,
        Right = 1,
        Center = 2
    }
}
