/*
 * Name-and-text data items exposed to COM, plus a non-generic list of them that is walked with
 * MoveNext, read through Current and restarted with Reset.
 */
namespace Caldavex.Integration.ClientSDK.Common {
    using System.Xml.Serialization;
    
    
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IItemData {
        string Name { get; }
        string Text { get; }
    }
    
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IItemDataList {
        IItemData Current { get; }
        bool MoveNext();
        void Reset();
    }
}
