/*
 * Defines the enumerations that response messages use for status, item, line, barcode and quantity
 * values, read and written as XML text by XmlSerializer. Every member is written as its own name:
 * the XmlEnum attributes repeat that name, so renaming a member in code keeps the same XML text as
 * long as its attribute is left unchanged.
 */
namespace ServerMsePlugin.Messages.Mse.Response
{
    using System.Xml.Serialization;

    /// <summary>
    /// No XmlEnum attributes here, so the XML text is the member name itself and renaming a member
    /// changes it. Successfully is the first member and so has the value 0, which makes it the
    /// default of any StatusCode field that is never set.
    /// </summary>
    public enum StatusCode {
        
        Successfully,
        
        Failed,
        
        InvalidRequest,
    }

    /// <summary>
    /// Valid is the first member and so has the value 0, the default for an unset field.
    /// </summary>
    public enum ItemStatus {
        [System.Xml.Serialization.XmlEnumAttribute("Valid")]
        Valid,

        [System.Xml.Serialization.XmlEnumAttribute("InvalidBarcode")]
        InvalidBarcode,

        [System.Xml.Serialization.XmlEnumAttribute("UnknownItem")]
        UnknownItem,

        [System.Xml.Serialization.XmlEnumAttribute("InvalidItem")]
        InvalidItem,

        [System.Xml.Serialization.XmlEnumAttribute("InvalidMarkdown")]
        InvalidMarkdown,

        [System.Xml.Serialization.XmlEnumAttribute("SupervisorRestriction")]
        SupervisorRestriction,

        [System.Xml.Serialization.XmlEnumAttribute("InvalidCount")]
        InvalidCount,

        [System.Xml.Serialization.XmlEnumAttribute("BlockedForSale")]
        BlockedForSale,
    }

    /// <summary>
    /// XmlSerializer fails to deserialize any text other than Normal or BottleReturn.
    /// </summary>
    public enum ItemType {
        [System.Xml.Serialization.XmlEnumAttribute("Normal")]
        Normal,

        [System.Xml.Serialization.XmlEnumAttribute("BottleReturn")]
        BottleReturn,
    }

    public enum LineType {
        
        [System.Xml.Serialization.XmlEnumAttribute("MainItemLine")]
        MainItemLine,
        
        [System.Xml.Serialization.XmlEnumAttribute("LinkedItemLine")]
        LinkedItemLine,
        
        [System.Xml.Serialization.XmlEnumAttribute("PromotionLine")]
        PromotionLine,
        
        [System.Xml.Serialization.XmlEnumAttribute("OrderPickReasonLine")]
        OrderPickReasonLine,
        
        [System.Xml.Serialization.XmlEnumAttribute("ItemCountLine")]
        ItemCountLine,
        
        [System.Xml.Serialization.XmlEnumAttribute("WeightItemLine")]
        WeightItemLine,
        
        [System.Xml.Serialization.XmlEnumAttribute("ManualDiscountLine")]
        ManualDiscountLine,
        
        [System.Xml.Serialization.XmlEnumAttribute("ExtraInfoLine")]
        ExtraInfoLine,
    }

    /// <summary>
    /// Unknown and None are separate values. An unset field defaults to Unknown, the first member,
    /// not None.
    /// </summary>
    public enum BarcodeType {
        
        [System.Xml.Serialization.XmlEnumAttribute("Unknown")]
        Unknown,
        
        [System.Xml.Serialization.XmlEnumAttribute("None")]
        None,
        
        [System.Xml.Serialization.XmlEnumAttribute("Normal")]
        Normal,
        
        [System.Xml.Serialization.XmlEnumAttribute("PriceRegion")]
        PriceRegion,
        
        [System.Xml.Serialization.XmlEnumAttribute("WeightRegion")]
        WeightRegion,
    }

    /// <summary>
    /// An unset field defaults to Unit, the first member.
    /// </summary>
    public enum QuantityType {
        
        [System.Xml.Serialization.XmlEnumAttribute("Unit")]
        Unit,
        
        [System.Xml.Serialization.XmlEnumAttribute("Weight")]
        Weight,
        
        [System.Xml.Serialization.XmlEnumAttribute("Length")]
        Length,
        
        [System.Xml.Serialization.XmlEnumAttribute("Volume")]
        Volume,
        
        [System.Xml.Serialization.XmlEnumAttribute("Surface")]
        Surface,
        
        [System.Xml.Serialization.XmlEnumAttribute("Cubic")]
        Cubic,
        
        [System.Xml.Serialization.XmlEnumAttribute("MultipleUnit")]
        MultipleUnit,
    }
}
