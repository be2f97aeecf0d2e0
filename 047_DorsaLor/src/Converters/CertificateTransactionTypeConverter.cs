/*
 * Maps CertificateTransactionType values to lower-case JSON strings and back for Newtonsoft.Json.
 * The static constructor fills the enum-to-string table once. It then inverts that table into a
 * case-insensitive string-to-enum table, so writing uses one table and reading uses the other.
 */
using System;
using System.Collections.Generic;
using DorsaLor.Enums;
using Newtonsoft.Json;

namespace DorsaLor.Converters
{
    internal class CertificateTransactionTypeConverter : JsonConverter
    {
        private static readonly Dictionary<CertificateTransactionType, string> Strings =
            new Dictionary<CertificateTransactionType, string>();
        
        private static readonly Dictionary<string, CertificateTransactionType> Enums =
            new Dictionary<string, CertificateTransactionType>(StringComparer.OrdinalIgnoreCase);

        static CertificateTransactionTypeConverter()
        {
            Strings[CertificateTransactionType.Validation] = "validation";
            Strings[CertificateTransactionType.Activation] = "activation";
            Strings[CertificateTransactionType.Hold] = "hold";
            Strings[CertificateTransactionType.Capture] = "capture";
            Strings[CertificateTransactionType.Release] = "release";
            Strings[CertificateTransactionType.Refund] = "refund";

            // Enums is derived from Strings, so a new member needs only one Strings line to become
            // both writable and readable.
            foreach (var stringValue in Strings)
            {
                Enums[stringValue.Value] = stringValue.Key;
            }
        }

        public override bool CanConvert(Type objectType)
        {
            // This is an exact type match: the nullable CertificateTransactionType? is a different
            // Type and is not claimed.
            return objectType == typeof(CertificateTransactionType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var certTransactionType = (CertificateTransactionType)value;
            // A member that has no Strings entry throws KeyNotFoundException here.
            var certTransactionTypeString = Strings[certTransactionType];

            writer.WriteValue(certTransactionTypeString);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            string stringValue = reader.Value.ToString();
            // The lookup ignores case, so "HOLD" and "hold" both give Hold; an unlisted string
            // throws KeyNotFoundException.
            return Enums[stringValue];
        }
    }
}
