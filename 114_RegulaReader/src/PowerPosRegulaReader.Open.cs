using System;

namespace RegulaReader
{
    public partial class PowerPosRegulaReader
    {
        /// <summary>
        /// Runs on the thread that Open starts: creates the reader component and joins the result
        /// handler to its events. A component that can't be created leaves the driver closed.
        /// </summary>
        private void StartOpen()
        {
            lock (_lockDriver)
            {
                try
                {
                    READERDEMO.RegulaReader reader = new READERDEMO.RegulaReader();
                    reader.OnResultReady += _mRegulaReader_OnResultReady;
                    _mRegulaReader = reader;
                }
                catch (Exception)
                {
                    IsOpen = false;
                }
            }
        }
    }
}
