/*
 * Extends XML responses with an optional list of operation signatures, written as Signature items
 * inside a Signatures element, and a per-instance counter that hands out element IDs.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    public abstract class XmlResponseSecured : XMLResponse, IXmlSecured
    {
        #region Constructor

        protected XmlResponseSecured(string version)
            : base(version)
        {
            nextElementID = 0;
        }

        #endregion

        /// <summary>
        /// Контейнер для дополнительной информации, необходимой для идентификации и верификации устройства, отправляющего запрос.
        /// </summary>
        [XmlArray("Signatures")]
        [XmlArrayItem("Signature")]
        public List<OperationSignature> Signatures { get; set; }

        /// <summary>
        /// Each read advances the counter, so the first read returns 1 and the second returns 2,
        /// and even a read made only to inspect the value uses up a number.
        /// </summary>
        public int NextElementID => ++nextElementID;

        /// <summary>
        /// Позволяет добавить Цифровую подпись
        /// </summary>
        public void AddSignature(OperationSignature signature)
        {
            // The list is created on first use, so Signatures stays null and its element is left
            // out until a signature is added.
            if (Signatures == null) Signatures = new List<OperationSignature>();
            Signatures.Add(signature);
        }

        IEnumerable<OperationSignature> IXmlSecured.Signatures => Signatures;

        private int nextElementID;
        }
}
