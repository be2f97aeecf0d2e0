namespace Caldavex.Integration.ClientSDK.Identifier {
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// Идентификатор.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IRequestIdentifier {
        
        /// <summary>
        /// Тип идентификатора.
        /// </summary>
        string Type { set; }
        
        /// <summary>
        /// Значение идентификатора.
        /// </summary>
        string Value { set; }
        
        /// <summary>
        /// Пин-код идентификатора.
        /// </summary>
        string PIN { set; }

        /// <summary>
        /// Бонусная программа.
        /// </summary>
        IRequestLoyaltyProgram LoyaltyProgram { get; }
    }

    /// <summary>
    /// Бонусная программа.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface IRequestLoyaltyProgram {

        /// <summary>
        /// Наименование бонусной программы.
        /// </summary>
        string Name { set; }
    }
}
