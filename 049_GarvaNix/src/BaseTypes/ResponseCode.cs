/*
 * Carries reply data for one transaction: internal flags and codes, plus the public ACode, RCode,
 * Pan and Check strings that the terminal class copies into payment parameters and prints.
 */
namespace GarvaNix.BaseTypes
{
    public class ResponseCode
    {
        internal bool Approved { get; set; }

        public bool ToNextOperation { get; set; }

        internal bool ToAutoCancel { get; set; }

        internal bool NotDefined { get; set; }

        internal string VisualHostResponse { get; set; }

        internal bool MatchTags { get; set; }

        internal string B9Code { get; set; }

        internal bool NotIncrement { get; set; }

        public string ACode { get; set; }

        public string RCode { get; set; }

        public string Pan { get; set; }

        public string Check { get; set; }
    }
}
