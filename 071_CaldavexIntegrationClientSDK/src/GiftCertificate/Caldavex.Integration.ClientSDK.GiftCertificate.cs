/*
 * Gift certificate data for COM: each certificate holds the cheque line position id as a string
 * and a list of name and text items.
 */
namespace Caldavex.Integration.ClientSDK.GiftCertificate {
    using System.Xml.Serialization;
    
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IGiftCertificate {
        string ChequeLinePosId { get; }
        Caldavex.Integration.ClientSDK.Common.IItemDataList Data { get; }
    }
    
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IGiftCertificateList {
        /// <summary>
        /// This list is walked like the other lists here: call MoveNext, then read Current.
        /// </summary>
        IGiftCertificate Current { get; }
        bool MoveNext();
        void Reset();
    }
}
