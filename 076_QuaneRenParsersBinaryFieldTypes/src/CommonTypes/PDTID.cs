/*
 * A FieldString with a 20-character limit. GetByteSize passes the same constant to FieldString to
 * get the slot size.
 */
using System;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;

namespace QuaneRen.Parsers.Binary.FieldTypes.CommonTypes
{
	public sealed class PDTID : FieldString
	{
		private const int maxSize = 20;
		public PDTID() : base(maxSize) {}
		public PDTID(String val) : base (maxSize, val) {}

		public static int GetByteSize()
		{
			return FieldString.GetByteSize(maxSize);
		}
	}
}
