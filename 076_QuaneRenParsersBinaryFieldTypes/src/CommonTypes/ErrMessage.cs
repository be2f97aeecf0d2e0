/*
 * A FieldString limited to 128 characters. Its static GetByteSize asks FieldString for the slot of
 * that same limit, so size and limit share one constant.
 */
using System;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;

namespace QuaneRen.Parsers.Binary.FieldTypes.CommonTypes 
{
	/// <summary>
	/// Summary description for ErrMessage.
	/// </summary>
	public class ErrMessage : FieldString
	{
		private const int maxSize = 128;
		public ErrMessage() : base(maxSize) {}
		public ErrMessage(String val) : base (maxSize, val) {}

		public static int GetByteSize()
		{
			return FieldString.GetByteSize(maxSize);
		}
	}
}
