namespace FenvaVio.Arguments
{
    /// <summary>
    /// Ответ принтера: код ошибки и данные (с завершающим FS)
    /// </summary>
    internal class ReadArgument
    {
        public byte[] Data { get; set; }
        public byte Error { get; set; }

        public bool IsEmptyData()
        {
            return Data == null || Data.Length == 0;
        }
    }
}
