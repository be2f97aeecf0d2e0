namespace QuaneRen.MP2003.ScaleManager
{
    /// <summary>
    /// Enumeración para establecer las opciones de sincronización y de copia de archivos con el servidor.
    /// </summary>
    public enum SyncMask
    {
        /// <summary>
        /// Si se debe sincronizar.
        /// </summary>
        useSync = 0x01,
        /// <summary>
        /// Si se debe hacer copia.
        /// </summary>
        usePump = 0x02,
        /// <summary>
        /// Si se debe enviar por mail.
        /// </summary>
        sendMail = 0x04,
        /// <summary>
        /// Si se debe sincronizar con el pump del ScaleMgrManager
        /// </summary>
        useSAMgrPump = 0x08,
    }
}
