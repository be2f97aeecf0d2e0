/*
 * Lists certificate transaction kinds, read and written as JSON through a custom converter.
 */
using Newtonsoft.Json;
using DorsaLor.Converters;

namespace DorsaLor.Enums;

[JsonConverter(typeof(CertificateTransactionTypeConverter))]
internal enum CertificateTransactionType
{
    /// <summary>
    /// Any is the default type argument of GetReceiptTransactions.
    /// </summary>
    Any = -1,
    Validation = 0,
    Activation = 1,
    Hold = 2,
    Capture = 3,
    Release = 4,
    Refund = 5
}
