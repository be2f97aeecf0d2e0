/*
 * Top-level result values; callers treat only Successfully, zero, as success.
 */
using System.Xml.Serialization;

namespace ToshibaSelfScaning.Messages.Response
{
    public enum StatusCode
    {
        Successfully = 0,

        Failed = 1,

        InvalidRequest = 2,
    }
}
