namespace SetOmniDiscount {
    using System;

    /// <summary>
    /// Ключи данных SetOmni в окружении чека (Receipt.ReceiptEnvironment).
    /// </summary>
    public static class SetOmniHelper {
        /// <summary>Списание бонусов подтверждено (commit) - отмена идёт возвратом, а не откатом.</summary>
        public static readonly Guid SetOmniCommitKey = new Guid("{5B0E7F2A-3C41-4D8E-9A26-7E1C0B9D4F13}");

        /// <summary>Сообщения SetOmni покупателю (List&lt;string&gt;).</summary>
        public static readonly Guid SetOmniClientMessages = new Guid("{C2A4E6F8-1B3D-4F5A-8C7E-9D0B2A4C6E81}");

        /// <summary>Сообщения SetOmni кассиру (List&lt;string&gt;).</summary>
        public static readonly Guid SetOmniCashierMessages = new Guid("{7D9F1B3E-5A2C-4E6D-B8F0-1A3C5E7B9D24}");
    }
}
