using FenvaVio.Enums;

namespace FenvaVio.Arguments
{
    /// <summary>
    /// Команда принтеру: код команды и данные (поля, разделённые FS)
    /// </summary>
    internal class WriteArgument
    {
        public Commands Command { get; set; }
        public byte[] Data { get; set; }
    }
}
