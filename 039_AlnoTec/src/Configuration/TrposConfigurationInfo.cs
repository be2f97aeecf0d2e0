namespace AlnoTec.Configuration
{
    /// <summary>
    /// Where the processing host listens and how long to wait for its reply.
    /// </summary>
    public class TrposConfigurationInfo
    {
        /// <summary>Номер кассы (ECR), посылаемый в каждом сообщении</summary>
        public int EcrNumber { get; set; }

        /// <summary>Адрес хоста</summary>
        public string IpAddress { get; set; }

        /// <summary>TCP-порт хоста</summary>
        public int Port { get; set; }

        /// <summary>Ожидание ответа, миллисекунд</summary>
        public int TimerInterval { get; set; }
    }
}
