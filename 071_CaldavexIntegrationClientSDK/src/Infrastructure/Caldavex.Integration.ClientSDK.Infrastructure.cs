namespace Caldavex.Integration.ClientSDK.Infrastructure {
    using System.Collections.Generic;
    
    
    /// <summary>
    /// Интерфейс ответа с данными карты.
    /// </summary>
    public interface IMessageResponseWithCardInfo {
        /// <summary>
        /// Card details that the platform returned for the operation.
        /// </summary>
        ResponseCardInfo Card {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Интерфейс ответа с данными идентификатора.
    /// </summary>
    public interface IMessageResponseWithIdentifierData {
        /// <summary>
        /// Identifier details as name and value items. An array here, but exposed to COM through
        /// IItemDataList.
        /// </summary>
        ItemData[] IdentifierData {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Интерфейс с данными карты.
    /// </summary>
    public interface IMessageWithCardInfo {
        /// <summary>
        /// Card details that the till sends in a request.
        /// </summary>
        RequestCardInfo Card {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Интерфейс с данными кассира.
    /// </summary>
    public interface IMessageWithCashier {
        /// <summary>
        /// The cashier sent with the operation.
        /// </summary>
        string Cashier {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Интерфейс с данными чека.
    /// </summary>
    public interface IMessageWithChequeInfo {
        /// <summary>
        /// The cheque that goes with the request.
        /// </summary>
        RequestChequeInfo Cheque {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Интерфейс с данными знаков.
    /// </summary>
    public interface IMessageWithCoupons {
        /// <summary>
        /// Coupons that go with the request.
        /// </summary>
        List<CouponInfo> Coupons {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Интерфейс с данными идентификатора.
    /// </summary>
    public interface IMessageWithIdentifier {
        /// <summary>
        /// The loyalty identifier sent with the request.
        /// </summary>
        RequestIdentifier Identifier {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Интерфейс с данными бонусных программ.
    /// </summary>
    public interface IMessageWithLoyaltyPrograms {
        /// <summary>
        /// The loyalty programs that go with the message.
        /// </summary>
        LoyaltyProgramInfo[] LoyaltyPrograms {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Интерфейс с данными старого идентификатора.
    /// </summary>
    public interface IMessageWithOldIdentifier {
        /// <summary>
        /// The identifier being replaced in a card replacement.
        /// </summary>
        RequestIdentifier OldIdentifier {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Интерфейс с данными транзакции покупки.
    /// </summary>
    public interface IMessageWithPurchase {
        /// <summary>
        /// The purchase transaction that this operation belongs to.
        /// </summary>
        string PurchaseId {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Интерфейс с XML-строкой.
    /// </summary>
    public interface IMessageXmlText : ISecuredMessage {
        /// <summary>
        /// The message carried as raw XML text. Through ISecuredMessage it also has the optional
        /// ElementId.
        /// </summary>
        string XmlText {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Интерфейс с данными защищенного сообщения.
    /// </summary>
    public interface ISecuredMessage {
        /// <summary>
        /// Nullable here, while request interfaces take a plain int. Null means no element id was
        /// set.
        /// </summary>
        int? ElementId {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Интерфейс защищенного XML-элемента.
    /// </summary>
    public interface IXmlSecured {
        /// <summary>
        /// The signatures attached to this element so far.
        /// </summary>
        System.Collections.Generic.IEnumerable<OperationSignature> Signatures {
            get;
        }
        /// <summary>
        /// Adds one more signature to the element.
        /// </summary>
        void AddSignature(OperationSignature signature);
    }
}
