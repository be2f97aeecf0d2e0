/*
 * WriteJson recurses through dictionaries and other enumerables, so enum values inside arrays or
 * nested dictionaries get the same naming, and it hands anything else to the serializer. ReadJson
 * sends only enum and nullable-enum targets to the base class and lets the serializer read every
 * other type. GetServiceName is the one lookup shared by the value path and the key path.
 */
using System;
using System.Collections;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MidaRex.Dto
{
    /// <summary>
    /// Пишет значение перечисления именем, под которым оно объявлено первым (так его называет сервис), и так же
    /// ключи словарей и вложенных словарей: у значений есть вторые имена драйвера (Artikul = code), а StringEnumConverter
    /// выбирает из них любое. Читает как StringEnumConverter.
    /// </summary>
    public class ServiceEnumConverter : StringEnumConverter
    {
        /// <summary>
        /// Returns true for every type, so the converter can be attached to dictionary properties
        /// such as ItemDto.Code as well as to enums.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return true;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else if (value is System.Enum)
            {
                writer.WriteValue(GetServiceName(value));
            }
            else if (value is IDictionary)
            {
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    // Enum keys get their first declared name; any other key is formatted with the
                    // invariant culture, so a numeric key is written the same way on every locale.
                    writer.WritePropertyName(entry.Key is System.Enum ? GetServiceName(entry.Key) : Convert.ToString(entry.Key, System.Globalization.CultureInfo.InvariantCulture));
                    // Values recurse through WriteJson, so enums nested inside dictionary values
                    // are named the same way as the keys.
                    WriteJson(writer, entry.Value, serializer);
                }
                writer.WriteEndObject();
            }
            else if (value is IEnumerable && !(value is string))
            {
                // Strings are enumerable as well, which is why the branch above excludes them;
                // without that check a string would be written as an array of characters.
                writer.WriteStartArray();
                foreach (object item in (IEnumerable)value)
                {
                    WriteJson(writer, item, serializer);
                }
                writer.WriteEndArray();
            }
            else
            {
                // Numbers, bools and plain objects are left to the serializer.
                serializer.Serialize(writer, value);
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Unwraps Nullable<T>, so a nullable enum such as CurrencyType? also takes the enum
            // path.
            Type type = Nullable.GetUnderlyingType(objectType) ?? objectType;
            if (type.IsEnum)
            {
                return base.ReadJson(reader, objectType, existingValue, serializer);
            }
            return serializer.Deserialize(reader, objectType);
        }

        /// <summary>
        /// Первое объявленное имя значения.
        /// </summary>
        public static string GetServiceName(object value)
        {
            // Enum members are public static fields, and the loop relies on GetFields listing them
            // in declaration order. For example, with code declared first and Artikul = code after
            // it, both fields hold the same value, so the loop meets code first and returns
            // "code".
            foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (field.GetValue(null).Equals(value))
                {
                    return field.Name;
                }
            }
            // Reached when no member matches, for example a cast value such as (CodeType)99, which
            // then prints through ToString as "99".
            return value.ToString();
        }
    }
}
