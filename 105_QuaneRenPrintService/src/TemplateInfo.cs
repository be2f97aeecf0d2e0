/*
 * A serializable queue entry that carries a print template together with its id, its delete and
 * failed flags, and a local creation timestamp. The queue manager writes it whole to its own file,
 * and the worker reads it back from there.
 */
namespace QuaneRen.PrintService {
    using System;

    [Serializable]
    public sealed class TemplateInfo {
        private QuaneRen.Globals.PrintService.PrintServiceTemplate template;
        private Guid templateId;
        /// <summary>
        /// When this is true, the worker drops the entry without printing it.
        /// </summary>
        private bool toDelete;
        private bool printFailed;
        private DateTime creationTime;

        public TemplateInfo(QuaneRen.Globals.PrintService.PrintServiceTemplate template, Guid docId, bool toDelete, bool printFailed) {
            this.template = template;
            this.templateId = docId;
            this.toDelete = toDelete;
            this.printFailed = printFailed;
            // Stamped once at construction with local time and, lacking a setter, kept as is
            // through serialization, so expiry counts from the original Print call even across
            // service restarts.
            creationTime = DateTime.Now;
        }

        #region properties
        public DateTime CreationTime {
            get {
                return this.creationTime;
            }
        }

        public QuaneRen.Globals.PrintService.PrintServiceTemplate Template {
            get {
                return this.template;
            }
            set {
                this.template = value;
            }
        }

        public Guid TemplateId {
            get {
                return this.templateId;
            }
            set {
                this.templateId = value;
            }
        }

        public bool PrintFailed {
            get {
                return this.printFailed;
            }
            set {
                this.printFailed = value;
            }
        }

        public bool ToDelete {
            get {
                return this.toDelete;
            }
            set {
                this.toDelete = value;
            }
        }
        #endregion
    }
}
