/*
 * Lets a property grid edit a FontSizeType as text, offering the enum's member names as a closed
 * drop-down list.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using QuaneRen.Globals.TemplatePrintInfo;

namespace QuaneRen.Globals.PrintService.Templates
{
	public class FontSizeConverter : StringConverter
	{

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof (String);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof (String);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is String)
			{
				// Parsing ignores case, so "large" matches Large. Unknown names throw.
				return (FontSizeType) Enum.Parse(typeof (FontSizeType), value.ToString(), true);
			}
			// Non-string input gives null rather than an exception.
			return null;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type
			destinationType)
		{
			if (destinationType == typeof (String))
			{
				return value.ToString();
			}
			return null;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// An exclusive list lets the user pick only the listed names, not type free text.
			return true;
		}


		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(Enum.GetNames(typeof (FontSizeType)));
		}
	}
}
