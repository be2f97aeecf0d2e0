using System;

namespace QuaneRen.Devices.U3
{
    /// <summary>
    /// One whole packet taken from the byte stream of a U3 device.
    /// </summary>
    public class U3ParserEventArgs : EventArgs
    {
        private readonly OPType opType;
        private readonly byte[] data;

        public U3ParserEventArgs(OPType opType, byte[] data)
        {
            this.opType = opType;
            this.data = data;
        }

        public OPType OPType
        {
            get { return opType; }
        }

        public byte[] Data
        {
            get { return data; }
        }
    }
}
