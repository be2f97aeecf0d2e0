/*
 * A FieldString capped at 40 characters. Its static GetByteSize asks FieldString for the slot size
 * of that same 40-character limit.
 */
using System;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;

namespace QuaneRen.Parsers.Binary.FieldTypes.CommonTypes 
{
	/// <summary>
	/// Summary description for StationID.
	/// </summary>
	public sealed class StationID : FieldString
	{
		private const int maxSize = 40;
		public StationID() : base(maxSize) {}
		public StationID(String val) : base (maxSize, val) {}

		public static int GetByteSize()
		{
			return FieldString.GetByteSize(maxSize);
		}
	}
}
