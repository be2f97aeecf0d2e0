/*
 * Settings for the email notice about problem scales: SMTP server, sender, receivers, subject,
 * message pattern, and the period and pause values. Every field starts with a non-null default, so
 * a new instance can be read without null checks.
 */
namespace QuaneRen.MP2003.ScaleManager.Globals
{
    public class ScaleMailMessageParams
    {
        /// <summary>
        /// Marker text that can appear inside the message pattern. The default pattern consists of
        /// this tag alone.
        /// </summary>
        public static readonly string ProblemScalesTag = "<%ProblemScalesTag%>";

        /// <summary>
        /// Starts as an empty array rather than null, so callers can enumerate it at once.
        /// </summary>
        private string[] receivers = new string[0];
        private string sender = "";
        private string subject = "";
        private string messagePattern = ProblemScalesTag;
        /// <summary>
        /// Defaults are 30 for the period and 0 for the pause. These are plain integers with no
        /// unit checks or range checks.
        /// </summary>
        private int sendPeriod = 30;
        private int sendPause = 0;
        private string smtpServer = "";

        public string SmtpServer
        {
            get { return this.smtpServer; }
            set { this.smtpServer = value; }
        }

        public int SendPeriod
        {
            get { return this.sendPeriod; }
            set { this.sendPeriod = value; }
        }

        public int SendPause
        {
            get { return this.sendPause; }
            set { this.sendPause = value; }
        }

        public string[] Receivers
        {
            get { return this.receivers; }
            set { this.receivers = value; }
        }

        public string Sender
        {
            get { return this.sender; }
            set { this.sender = value; }
        }

        public string Subject
        {
            get { return this.subject; }
            set { this.subject = value; }
        }

        public string MessagePattern
        {
            get { return this.messagePattern; }
            set { this.messagePattern = value; }
        }
    }
}
