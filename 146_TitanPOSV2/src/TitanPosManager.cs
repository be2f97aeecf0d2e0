namespace TitanPOS_V2
{
    using System;

    public class TitanPosManager
    {
        private TitanPosService _service;
        
        public TitanPosManager(string adress, ushort port, string pin, string cashier, int lineLength)
        {
            _service = new TitanPosService(adress, port, pin, cashier, lineLength);
        }

        /// <summary>
        /// Order matters: the service is initialised and opened before the certificate check, and a
        /// failed check throws instead of leaving the session half-usable.
        /// </summary>
        public void Init()
        {
            _service.Init(0);
            _service.Open();
            if (!_service.CheckCertificate())
            {
                throw new TitanPosException(-1, "Проверка сертификата ТСОК завершилась неудачей!");
            }
        }

        public void Close()
        {
            _service?.Close();
        }

        /// <summary>
        /// A certificate check that throws triggers one full re-init, then a second check. An
        /// exception from that retry is not caught. A check that returns false is treated the same
        /// as one that throws. The printer is checked only after the session is back.
        /// </summary>
        public void CheckSession()
        {
            try
            {
                if (!_service.CheckCertificate())
                {
                    throw new TitanPosException(-1, "Проверка сертификата ТСОК завершилась неудачей!");
                }
            }
            catch (Exception)
            {
                Init();
                _service.CheckCertificate();
            }
            if (!_service.PrinterReady())
            {
                throw new TitanPosException(-1, "Принтер недоступен для печати!");
            }
        }
        public TitanPosService TitanPosService
        {
            get { return _service; }
        }
    }
}
