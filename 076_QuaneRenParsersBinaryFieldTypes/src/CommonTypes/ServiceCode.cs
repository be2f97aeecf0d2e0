/*
 * Exposes the FieldU8 byte as a ServiceCodeEnum through casts both ways. Because Value is hidden
 * with new, base-typed access returns the plain byte.
 */
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;

namespace QuaneRen.Parsers.Binary.FieldTypes.CommonTypes
{
	/// <summary>
	/// Summary description for ServiceCode.
	/// </summary>
	public class ServiceCode : FieldU8
	{
		public ServiceCode() {}
		public ServiceCode(ServiceCodeEnum val) 
		{
			this.Value = val;
		}

		public new ServiceCodeEnum Value 
		{
			get { return (ServiceCodeEnum)(base.Value); }
			set { base.Value = (byte)value; }
		}
	}
}
