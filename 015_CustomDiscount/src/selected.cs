using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Schema;
using System.Xml.Serialization;

[Serializable]
[GeneratedCode("xsd", "2.0.50727.3038")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(AnonymousType = true)]
[XmlRoot(Namespace = "", IsNullable = false)]
public class selected
{
    private string customerCardNumberField;

    private selectedCoupon[] couponsField;

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public string customerCardNumber
    {
        get { return customerCardNumberField; }
        set { customerCardNumberField = value; }
    }

    [XmlArray(Form = XmlSchemaForm.Unqualified)]
    [XmlArrayItem("coupon", Form = XmlSchemaForm.Unqualified, IsNullable = false)]
    public selectedCoupon[] coupons
    {
        get { return couponsField; }
        set { couponsField = value; }
    }
}

[Serializable]
[GeneratedCode("xsd", "2.0.50727.3038")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(AnonymousType = true)]
public class selectedCoupon
{
    private int typeField;

    private string barCodeField;

    private int valueField;

    private int countField;

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public int type
    {
        get { return typeField; }
        set { typeField = value; }
    }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public string barCode
    {
        get { return barCodeField; }
        set { barCodeField = value; }
    }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public int value
    {
        get { return valueField; }
        set { valueField = value; }
    }

    [XmlElement(Form = XmlSchemaForm.Unqualified)]
    public int count
    {
        get { return countField; }
        set { countField = value; }
    }
}
