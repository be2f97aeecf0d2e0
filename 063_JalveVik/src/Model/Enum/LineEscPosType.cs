using System;

namespace JalveVik.Model.Enum
{
    /// <summary>
    /// Print line kinds; numbers are part of the contract.
    /// </summary>
    public enum LineEscPosType
    {
        Text = 0,
        TextCenter = 1,
        QrCode = 2,
        Code128 = 3,
        EscPos = 4,
        Image = 5,
        // The driver's (065) names: a heading centred between fill symbols, two columns, a Code 128 barcode, plain lines
        Monolite = TextCenter,
        TwoColIdeal = Text,
        BarcodeCode128 = Code128,
        text = Text,
        comment = Text
    }
}
