using System;

namespace Sybedor.FiscalPrinter
{
    /// <summary>
    /// The six status bytes of a fiscal printer response, SB0 to SB5 in the order they come.
    /// </summary>
    public class FiscalPrinterStatus
    {
        private byte[] mStatusBytes;

        public FiscalPrinterStatus(byte[] aData, int aOffset, int aLength)
        {
            mStatusBytes = new byte[aLength];
            Array.Copy(aData, aOffset, mStatusBytes, 0, aLength);
        }

        public byte SB0 { get { return mStatusBytes[0]; } }
        public byte SB1 { get { return mStatusBytes[1]; } }
        public byte SB2 { get { return mStatusBytes[2]; } }
        public byte SB3 { get { return mStatusBytes[3]; } }
        public byte SB4 { get { return mStatusBytes[4]; } }
        public byte SB5 { get { return mStatusBytes[5]; } }
    }
}
