using System;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;

namespace QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes 
{
	/// <summary>
	/// Summary description for OperationType.
	/// </summary>
	public class OperationType : Field32
	{
		/// <summary>
		/// Operation code stored as a 32-bit integer, default 0.
		/// </summary>
		public OperationType() {}
		public OperationType(Int32 val) : base(val) {}
	}
}
