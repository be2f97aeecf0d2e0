/*
 * Converts enum values to and from strings for property editing. Each member is shown by its
 * Description attribute text when it has one, and by its name otherwise.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Globalization;

namespace QuaneRen.Globals.PrintService.Templates
{
    public class EnumDescriptionConverter : EnumConverter
    {
        private Type enumType;

        public EnumDescriptionConverter(Type type) : base(type)
        {
            enumType = type;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return destType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            // Finds the member's field by name and reads its DescriptionAttribute, if any.
            DescriptionAttribute da = (DescriptionAttribute)(Attribute.GetCustomAttribute(enumType.GetField(Enum.GetName(enumType, value)),
                typeof(DescriptionAttribute)));
            if (da != null)
                return da.Description;
            return value.ToString();
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
        {
            return srcType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Tries the text against every field's description first. Only if none matches is it
            // parsed as a member name, which throws for unknown text.
            FieldInfo[] fis = enumType.GetFields();
            foreach (FieldInfo fi in fis)
            {
                DescriptionAttribute da = (DescriptionAttribute)(Attribute.GetCustomAttribute(fi,
                    typeof(DescriptionAttribute)));
                if (da != null)
                    if ((string)value == da.Description)
                        return Enum.Parse(enumType, fi.Name);
            }
            return Enum.Parse(enumType, (string)value);
        }
    }
}
