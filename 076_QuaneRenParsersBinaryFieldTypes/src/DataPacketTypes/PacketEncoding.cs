/*
 * Holds an Int32 using Field32's four-byte layout; neither constructor adds anything beyond the
 * base.
 */
using System;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;

namespace QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes
{
	/// <summary>
	/// Summary description for PacketEncoding.
	/// </summary>
	public sealed class PacketEncoding : Field32
	{
		public PacketEncoding() {}
		public PacketEncoding(Int32 val) : base(val) {}
	}
}
