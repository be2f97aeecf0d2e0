/*
 * A Field32 holding an Int32, with constructors that only forward to the base.
 */
using System;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;

namespace QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes
{
	public class DataType : Field32
	{
		public DataType() {}
		public DataType(Int32 val) : base(val) {}
	}
}
