namespace FenvaVio.Arguments
{
    /// <summary>
    /// Расширенные коды ошибок: SD-карта, фискальная память, СКНО, и их тексты
    /// </summary>
    internal class ExtendedErrorCode
    {
        public byte SdCardErrorCode { get; set; }
        public string SdCardError { get; set; }
        public byte FmErrorCode { get; set; }
        public string FmError { get; set; }
        public byte SknoErrorCode { get; set; }
        public string SknoError { get; set; }
    }
}
