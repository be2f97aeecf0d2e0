using System;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;

namespace QuaneRen.Parsers.Binary.FieldTypes.CommonTypes 
{
	/// <summary>
	/// Summary description for ContextID.
	/// </summary>
	public sealed class ContextID : Field32
	{
		/// <summary>
		/// Sealed 32-bit integer field, four bytes, default 0.
		/// </summary>
		public ContextID() {}
		public ContextID(Int32 val) : base(val) {}
	}
}
