/*
 * Caller-side settings for one comment. CommentType and Content always have a value, while every
 * formatting option is nullable, so an unset option can be told apart from an explicit zero or
 * false.
 */
using JalveVik.Model.Enum;

namespace JalveVik.Model.Request
{
    /// <summary>
    /// Комментарий, печатаемый в фискальном документе
    /// </summary>
    public class CommentReqInfo
    {
        public CommentReqType CommentType { get; set; }
        public string Content { get; set; }
        public AlignCommentType? Align { get; set; }
        public BarcodeCommentType? BarcodeType { get; set; }
        public byte? Size { get; set; }
        public byte? Width { get; set; }
        public byte? Height { get; set; }
        public bool? Dh { get; set; }
        public bool? Dw { get; set; }
        public bool? Transient { get; set; }
    }
}
