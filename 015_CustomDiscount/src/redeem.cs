using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[Serializable]
[GeneratedCode("xsd", "2.0.50727.3038")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(AnonymousType = true)]
[XmlRoot(Namespace = "", IsNullable = false)]
public class redeem
{
    private string storeIdField;

    private string terminalIdField;

    private string dataTimeField;

    private string checkNumberField;

    private redeemCoupon[] couponsField;

    public string storeId
    {
        get { return storeIdField; }
        set { storeIdField = value; }
    }

    public string terminalId
    {
        get { return terminalIdField; }
        set { terminalIdField = value; }
    }

    public string dataTime
    {
        get { return dataTimeField; }
        set { dataTimeField = value; }
    }

    public string checkNumber
    {
        get { return checkNumberField; }
        set { checkNumberField = value; }
    }

    [XmlArrayItem("coupon", IsNullable = false)]
    public redeemCoupon[] coupons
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
public class redeemCoupon
{
    private string barCodeField;

    private int basePriceField;

    private int countField;

    private int countInPositionField;

    private int costPositionField;

    public string barCode
    {
        get { return barCodeField; }
        set { barCodeField = value; }
    }

    public int basePrice
    {
        get { return basePriceField; }
        set { basePriceField = value; }
    }

    public int count
    {
        get { return countField; }
        set { countField = value; }
    }

    public int countInPosition
    {
        get { return countInPositionField; }
        set { countInPositionField = value; }
    }

    public int costPosition
    {
        get { return costPositionField; }
        set { costPositionField = value; }
    }
}
