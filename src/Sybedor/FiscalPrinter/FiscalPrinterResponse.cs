using System;
using System.Text;

namespace Sybedor.FiscalPrinter
{
    /// <summary>
    /// Provides access to fiscal printer response data.
    /// </summary>
    public class FiscalPrinterResponse
    {
        System.Text.Encoding mEncoding;
        private byte[] mPacketData;

        /// <summary>
        /// Initializes a new instance of <see cref="FiscalPrinterResponse"/> class using the specified <see cref="System.Text.Encoding"/> and buffer containing response data.
        /// </summary>
        /// <param name="encoding"></param>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <param name="length"></param>
        public FiscalPrinterResponse(System.Text.Encoding encoding, byte[] data, int offset, int length)
        {
            mEncoding = encoding;

            // The response keeps its own copy, so later writes to the caller's buffer do not
            // change it.
            mPacketData = new byte[length];
            Array.Copy(data, offset, mPacketData, 0, length);
        }

        /// <summary>
        /// Gets the response packet data.
        /// </summary>
        public byte[] PacketData
        {
            // A clone is returned so callers cannot alter the stored packet.
            get { return (byte[])mPacketData.Clone(); }
        }

        /// <summary>
        /// Gets the packet's sequence number.
        /// </summary>
        public byte Sequence
        {
            get { return mPacketData[2]; }
        }

        /// <summary>
        /// Gets the response command code.
        /// </summary>
        public byte Command
        {
            get { return mPacketData[3]; }
        }

        /// <summary>
        /// Gets the response data length
        /// </summary>
        public int DataLength
        {
            get
            {
                // The length byte is offset by 32 and also counts 11 bytes that are not data. For
                // example, a length byte of 63 gives 63 - 32 - 11 = 20 data bytes.
                return mPacketData[1] - 32 - 11;
            }
        }

        /// <summary>
        /// Gets the response data string.
        /// </summary>
        public string DataString
        {
            // Data starts at index 4, after the length byte at 1, the sequence at 2 and the
            // command at 3.
            get { return mEncoding.GetString(mPacketData, 4, DataLength); }
        }

        /// <summary>
        /// Gets array of strings containing the response data.
        /// </summary>
        public string[] ParsedDataString
        {
            get { return DataString.Split(','); }
        }

        /// <summary>
        /// Gets fiscal printer command status.
        /// </summary>
        public FiscalPrinterStatus Status
        {
            get
            {
                // The status is the 6 bytes that start 12 bytes before the end of the packet.
                return new FiscalPrinterStatus(mPacketData, mPacketData.Length - 12, 6);
            }
        }
	
	}
}
