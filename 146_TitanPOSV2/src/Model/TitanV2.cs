using Newtonsoft.Json;

namespace TitanPOS_V2.Model
{
    #region Базовые

    /// <summary>
    /// Numbering starts at 1, so a default int of 0 matches no member.
    /// </summary>
    public enum PaymentType
    {
        Cash = 1,
        Card = 2,
        Other = 3
    }

    /// <summary>
    /// NoCode is 0, so an unset CodeType int reads as NoCode.
    /// </summary>
    public enum CodeType
    {
        NoCode = 0, // Штриход не указан / Нельзя определить (например при возвратах);
        Ean = 1, // ЕАН
        Service = 2, // Служебный (авансы)
        Avans = 3
    }

    /// <summary>
    /// Members have no explicit values, so they run from Left = 0 to Join = 3; reordering them
    /// changes the numbers.
    /// </summary>
    public enum AlignType // Выравнивание
    {
        Left,
        Center,
        Right,
        Join
    }

    /// <summary>
    /// Same members and order as SkoType in Dto.Enum, so the two cast to the same numbers.
    /// </summary>
    public enum SkoType // default = 0
    {
        PROD, // Прод
        STEND // Тест
    }

    /// <summary>
    /// The numbers are fixed explicitly, so reordering the members does not change them.
    /// </summary>
    public enum BarcodeType
    {
        Ean13 = 0,
        Code128 = 1,
        Code39 = 2,
        Qr = 3
    }

    public enum ContentType
    {
        Text = 0,
        Barcode = 1
    }

    #endregion
}
