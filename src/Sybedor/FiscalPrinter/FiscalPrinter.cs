/*
 * Runs a framed request/reply protocol over a stream and declares the operations that a printer
 * subclass maps to commands. ExecuteCmd encodes the text, and WritePacket frames it with a rolling
 * sequence byte and a four-digit checksum and keeps a copy. ReadBytes collects the reply,
 * resending the copy on NAK, before CheckPacket checks it against the copy and stores it as
 * LastResponse. Giving up after retries or a timeout sets CommunicationStoped and calls the
 * RaiseException callback instead of throwing, while status errors from the subclass's
 * CheckStatusBytes throw. All exchanges share one buffer and one sequence counter, so they run one
 * at a time.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;

namespace Sybedor.FiscalPrinter
{
    /// <summary>
    /// Receives a message when an exchange is abandoned after a timeout or too many retries.
    /// </summary>
    public delegate void RaiseException(string message);
    public abstract class FiscalPrinter
    {
        #region Const
        /// <summary>
        /// Sizes the shared buffer and the kept frame. The largest outgoing frame is 105 bytes: 95
        /// data bytes plus 10 framing bytes.
        /// </summary>
        private const int MAX_PACKET_SIZE   = 224;
        private const int C_MAX_TIMEOUT     = 2000;   // общ таймаут за получаване на отговор
        private const int C_SMALL_TIMEOUT   = 500;    // таймаут между байтовете на отговора    
        /// <summary>
        /// ACK and NAK arrive as lone bytes, and ReadBytes acts on them without storing them in the
        /// reply.
        /// </summary>
        private const byte C_NAK_BYTE       = 0x15;
        private const byte C_ACK_BYTE       = 0x16;
        private const byte C_BEGIN_FRAME    = 0x01;
        private const byte C_END_FRAME      = 0x03;
        /// <summary>
        /// In a reply, the delimiter ends the data and the postamble ends the six status bytes. The
        /// checksum covers everything up to the postamble.
        /// </summary>
        private const byte C_DATA_DELIMITER = 0x04;
        private const byte C_POSTAMBLE      = 0x05;
        #endregion


        #region Variables
        private Stream mStream;
        private Encoding mEncoding;
        /// <summary>
        /// The last sequence byte sent. It runs from 0x21 to 0x7F, then 0x20, and each reply must
        /// echo it.
        /// </summary>
        private byte mPacketSeq;
        /// <summary>
        /// Holds the outgoing frame and then the reply. ReadBytes zeroes it first, so resends come
        /// from last_sent_packege instead.
        /// </summary>
        private byte[] mBuffer;
        private Hashtable mProperties;
        private FiscalPrinterResponse mResponse;
        /// <summary>
        /// Set from each accepted reply just before CheckStatusBytes reads it.
        /// </summary>
        protected FiscalPrinterStatus mStatus;
        #endregion

        #region Code
        private byte[] last_sent_packege = new byte[MAX_PACKET_SIZE];
        private byte count_last_sent;
        /// <summary>
        /// Counts bad replies since the last new frame. Only CopyLastSentPackage resets it, so the
        /// nested retries for one command share the limit.
        /// </summary>
        private byte mBadReplyCount;
        RaiseException raiseException;
        /// <summary>
        /// Only ever set to true in this class.
        /// </summary>
        public bool CommunicationStoped = false;
        /// <summary>
        /// RefreshStatus runs before the subclass constructor body, so the property table is still
        /// empty at that point and the command it sends must not need properties. Its reply gives
        /// Status and LastResponse their first value.
        /// </summary>
        public FiscalPrinter(Stream stream, Encoding encoding, RaiseException rtoe)
        {
            mStream = stream;
            mEncoding = encoding; 
            raiseException += rtoe;           
            mBuffer = new byte[MAX_PACKET_SIZE];
            mPacketSeq = 0x20;
            mProperties = new Hashtable();
            mStream.Flush();
            RefreshStatus();
        }
        #endregion

        #region Communication
        private void CopyLastSentPackage(byte[] aBuffer, byte aCount)
        {
            Array.Copy(aBuffer, last_sent_packege, aCount);
            count_last_sent = aCount;
            mBadReplyCount = 0;
        }

        /// <summary>
        /// Frame layout: begin byte, length byte (0x24 plus the data length), sequence, command,
        /// data, postamble, four checksum bytes, end byte.
        /// </summary>
        private void WritePacket(byte command, byte[] data, int offset, int length)
        {
            byte ind = 0;
            int crc = 0;
            // Data that is too long throws before the sequence number changes or anything is
            // written.
            if (length > 95)
                throw new ArgumentException("Invalid data length");
            mBuffer[ind++] = C_BEGIN_FRAME;
            mBuffer[ind++] = (byte)(0x24 + length);
            if (mPacketSeq < 0x7F)
                ++mPacketSeq;
            else
                mPacketSeq = 0x20;
            mBuffer[ind++] = mPacketSeq;
            mBuffer[ind++] = command;
            if (data != null)
            {
                Array.Copy(data, offset, mBuffer, ind, length);
                ind += (byte)length;
            }
            mBuffer[ind++] = C_POSTAMBLE;

            // The checksum sums the bytes from the length byte through the postamble; the begin
            // byte is left out.
            for (int i = 1; i < ind; i++)
                crc += mBuffer[i];
            // Each hex digit of the sum, high digit first, is sent as 0x30 plus the digit, so a
            // sum of 0x1A3 goes out as 0x30, 0x31, 0x3A, 0x33.
            mBuffer[ind++] = (byte)((crc / 0x1000) + 0x30);
            crc %= 0x1000;
            mBuffer[ind++] = (byte)((crc / 0x100) + 0x30);
            crc %= 0x100;
            mBuffer[ind++] = (byte)((crc / 0x10) + 0x30);
            mBuffer[ind++] = (byte)((crc % 0x10) + 0x30);
            mBuffer[ind++] = C_END_FRAME;
            /// ind is lenght ot the package
            CopyLastSentPackage(mBuffer,ind);     
            // The copy is made before writing, so a NAK that arrives during the read can resend
            // this frame.
            mStream.Write(mBuffer, 0, ind);
            mStream.Flush();
        }

        /// <summary>
        /// Reply layout: begin, length byte (0x2B plus the data length), echoed sequence and
        /// command, data, delimiter, six status bytes, postamble, four checksum digits, end. With a
        /// length byte of 0x2B, the delimiter sits at index 4, the postamble at 11 and the end byte
        /// at 16, 17 bytes in all.
        /// </summary>
        private void CheckPacket()
        {
            byte ind = 1;
            byte lenght = 0;
            int crc = 0;
            try
            {
                lenght = mBuffer[ind];
                // A smaller length byte would give a negative data length.
                if (lenght < 0x2B)
                    throw new FPException(-0x01, "Wrong packet data");
                lenght = (byte)(lenght - 0x2B);
                ++ind;

                // The sequence and command must match the kept frame, so a stale reply to an
                // earlier frame counts as bad and is retried.
                if (mBuffer[ind] != last_sent_packege[ind])
                    throw new FPException(-0x02, "Wrong packet data");
                ++ind;
                if (mBuffer[ind] != last_sent_packege[ind])
                    throw new FPException(-0x03, "Wrong packet data");
                ++ind;

                ind += lenght; // including command so that lenght can be 0 
                if (mBuffer[ind] != C_DATA_DELIMITER)
                    throw new FPException(-0x04,"Incorrect possition of the data delimiter");

                ind++; // for status byte
                ind++;
                ind++;
                ind++;
                ind++;
                ind++;
                ind++;
                if (mBuffer[ind] != C_POSTAMBLE)
                    throw new FPException(-0x05, "Incorrect possition of the postamble");

                // The received checksum digits, scaled by 0x1000, 0x100, 0x10 and 1, are
                // subtracted from this sum; any result other than zero fails.
                for(int i = 1; i < ind + 1 ; i++)
                   crc += mBuffer[i];

                ind++;
                ind++;
                ind++;
                ind++;

                crc -= (mBuffer[ind - 3] - 0x30) << 12;
                crc -= (mBuffer[ind - 2] - 0x30) << 8;
                crc -= (mBuffer[ind - 1] - 0x30) << 4;
                crc -= (mBuffer[ind] - 0x30);

                if (crc != 0)
                    throw new FPException( -0x06,"Invalid CRC");

                /* lets assume that packege is end with byte 3 or twek code here */

                ind++;
                if (mBuffer[ind] != C_END_FRAME)
                    throw new FPException( -0x07, "Incorrect possition of the postamble");
            }
            catch (FPException ex)
            {
                /* Send last package*/
                /* Lets retry */
                // As with NAK, a bad reply is asked for again up to 5 times; the sixth gives up.
                if (++mBadReplyCount < 6)
                {
                    sendLastPackage();
                    // The nested ReadBytes reads and checks the resent reply and sets the response.
                    ReadBytes();
                }
                else if (raiseException != null)
                {
                    CommunicationStoped = true;
                    raiseException(ex.Message);
                }
                // If the limit is reached with no callback set, control returns silently and
                // LastResponse still holds the previous reply.
                return;
            }

            // ind is the index of the end byte, which the response keeps.
            mResponse = new FiscalPrinterResponse(mEncoding, mBuffer, 0, ind + 1);
            // The response is stored before the status check, so when CheckStatusBytes throws,
            // LastResponse holds the failing reply.
            mStatus = mResponse.Status;
            CheckStatusBytes();                    
        }

        /// <summary>
        /// Resends the kept bytes unchanged, with the same sequence number, so a good reply still
        /// passes the echo checks.
        /// </summary>
        private void sendLastPackage()
        {
            mStream.Write(last_sent_packege, 0, count_last_sent);
            mStream.Flush();
        }

        /// <summary>
        /// Reads one reply frame. Until the begin byte arrives it waits up to C_MAX_TIMEOUT; after
        /// that byte, and after each data byte or ACK, the deadline moves C_SMALL_TIMEOUT ahead. An
        /// end byte, a passed deadline or six NAKs end the loop.
        /// </summary>
        private void ReadBytes()
        {
            int value = 0;
            byte ind = 0;

            Array.Clear(mBuffer, 0, MAX_PACKET_SIZE );

            bool packetReceived = false;
            bool timeout = false;

            bool nakError = false;
            byte nak_count = 0;

            ProtocolType protocol = ProtocolType.ptWaitFirstByte;

            long timeoutCounter = Environment.TickCount + C_MAX_TIMEOUT;
            do
            {
                if (Environment.TickCount > timeoutCounter)
                {
                    timeout = true;
                    break;
                }
                try
                {
                    // A -1 from ReadByte (end of stream) is skipped, so the loop keeps waiting
                    // until the deadline.
                    value = mStream.ReadByte();
                }
                catch (TimeoutException )
                {
                    // Stream read timeouts only send the loop back to the deadline check.
                    continue;
                }
                if (value != -1)
                {
                    switch (value)
                    {
                        case C_BEGIN_FRAME:
                            // A second begin byte is ignored, and any other bytes that come before
                            // the first begin byte are dropped in the default branch.
                            if (protocol == ProtocolType.ptWaitFirstByte)
                            {
                                mBuffer[ind] = (byte)value;
                                ind++;
                                protocol = ProtocolType.ptWaitLastByte;
                                timeoutCounter = Environment.TickCount + C_SMALL_TIMEOUT;
                            }
                            break;
                        case C_END_FRAME:
                            // The end byte is stored in any state. One that arrives before any
                            // begin byte lands at index 0, and CheckPacket then rejects that reply
                            // as bad.
                            mBuffer[ind] = (byte)value;
                            ind++;
                            packetReceived = true;
                            break;
                        case C_ACK_BYTE:
                                /* lets extend the communication time */
                                timeoutCounter = Environment.TickCount + C_SMALL_TIMEOUT;
                                break;
                        case C_NAK_BYTE:
                               /* lets retry last acknowledge */
                                nak_count++;
                                // The sixth NAK ends the loop, so five resends happen before it.
                                nakError = (nak_count == 6);
                                if (!nakError)
                                {
                                    // The reply to the resent frame is read on in this loop.
                                    sendLastPackage();
                                    timeoutCounter = Environment.TickCount + C_MAX_TIMEOUT;
                                }
                                break;
                        default: 
                            if (protocol == ProtocolType.ptWaitLastByte)
                            {
                                mBuffer[ind] = (byte)value;
                                ind++;
                                timeoutCounter = Environment.TickCount + C_SMALL_TIMEOUT;
                            }
                            break;
                    }
                    timeout = Environment.TickCount > timeoutCounter;
                }
            }
            while (!packetReceived && !timeout && !nakError);
            
            // A complete frame takes priority over timeout and NAK. Without a callback set, both
            // kinds of failure return silently.
            if (packetReceived)
                CheckPacket();
            else if (timeout && raiseException != null) {
                CommunicationStoped = true;
                raiseException("Фискалното устройство не отговаря!");
            }
            else if (nakError && raiseException != null) {
                CommunicationStoped = true;
                raiseException("Too many NAK!");
            }
        }
        
        #endregion

        #region Helpers
        private void QueryPrinter(byte command, byte[] data, int offset, int length)
        {
            WritePacket(command, data, offset, length);
            ReadBytes();
        }

        /// <summary>
        /// Formats an integer in fixed point. With decimals 2, 5 gives "0.05", 1234 gives
        /// "12.34" and -5 gives "-0.05". Padding the digits to decimals+1 keeps a leading zero
        /// before the point; the sign goes before them.
        /// </summary>
        private string ConvertNumericToString(int decimals, long value)
        {
            string result = string.Empty;
            if (decimals > 0)
            {
                result = Math.Abs(value).ToString().PadLeft(decimals + 1, '0');
                result = result.Insert(result.Length - decimals, ".");
                if (value < 0)
                    result = "-" + result;
            }
            else
                result = value.ToString();
            return result;
        }

        /// <summary>
        /// Keeps only the digit characters and parses them, so "12.34" gives 1234 and "P5.00" gives
        /// 500. A string with no digits makes long.Parse throw FormatException.
        /// </summary>
        private long ConvertStringToNumeric(int decimals, string value)
        {
            char[] chars = new char[value.Length];
            int size = 0;
            for (int i = 0; i < chars.Length; i++)
                if (char.IsDigit(value[i]))
                    chars[size++] = value[i];
            return long.Parse(new string(chars, 0, size));
        }

        protected string ConvertQuantityToString(long value)
        {
         
            // An unset property reads as an empty string, which makes int.Parse throw
            // FormatException, so a subclass must set all three decimal counts.
            int decimals = int.Parse(GetProperty(Properties.QuantityDecimals));
            return ConvertNumericToString(decimals, value);
        }
        protected long ConvertQuantityToLong(string value)
        {
            int decimals = int.Parse(GetProperty(Properties.QuantityDecimals));
            return ConvertStringToNumeric(decimals, value);
        }

        protected string ConvertAmountToString(long value)
        {
            int decimals = int.Parse(GetProperty(Properties.AmountDecimals));
            return ConvertNumericToString(decimals, value);
        }
        protected long ConvertAmountToLong(string value)
        {
            int decimals = int.Parse(GetProperty(Properties.AmountDecimals));
            return ConvertStringToNumeric(decimals, value);
        }

        protected string ConvertPercentToString(long value)
        {
            int decimals = int.Parse(GetProperty(Properties.PercentDecimals));
            return ConvertNumericToString(decimals, value);
        }
        protected long ConvertPercentToLong(string value)
        {
            int decimals = int.Parse(GetProperty(Properties.PercentDecimals));
            return ConvertStringToNumeric(decimals, value);
        }
        #endregion

        #region Interface

        public enum Receipts
        {
            Fiscal = 0,
            NonFiscal = 1,
            RotatedNonFiscal = 2,
        }
        public enum Adjustments
        {
            NoAdjustment = 0,
            AmountDiscount = 1,
            AmountSurcharge = 2,
            PercentageDiscount = 3,
            PercentageSurcharge = 4,
        }
        /// <summary>
        /// Each value is sent as one character in the Total command, so Cash goes out as 'P'.
        /// </summary>
        public enum Payments
        {
            Cash = 0x50,
            Credit = 0x4e,
            Cheques = 0x43,
            Debit = 0x44,
            Programmable1 = 0x49,
            Programmable2 = 0x4a,
            Programmable3 = 0x4b,
            Programmable4 = 0x4c,
        }
        public enum Barcodes
        {
            EAN8 = 0x31,
            EAN13 = 0x32,
            CODE128 = 0x33,
            ITF = 0x34,
            ITFCH = 0x35,
        }
        public enum Reports
        {
            ShortPeriodical = 0,
            ShortMonthly = 1,
            ShortAnnual = 2,
            DetailedPeriodical = 3,
            DetailedMonthly = 4,
            DetailedAnnual = 5,
            ShortClosure = 6,
            DetailedClosure = 7,
        }
        public enum Properties
        {
            QuantityDecimals = 0,
            AmountDecimals = 1,
            PercentDecimals = 2,
            OperatorCode = 3,
            OperatorPassword = 4,
            TillNumber = 5,
            QuantityUnits = 6,
            DisplayAmount = 7,
            TotalText = 8,
            ReportFile = 9,
        }

        public enum Informations
        {
            Device = 0,
            Firmware = 1,
            FirmwareChecksum = 2,
            SerialNumber = 3,
        }
        public enum CashTrasnfers
        {
            NoTransfer = 0,
            CashIn = 1,
            CashOut = 2,
        }

        public Stream BaseStream { get { return mStream; } }

        public Encoding Encoding { get { return mEncoding; } }

        /// <summary>
        /// Both reflect the latest accepted reply; a failed exchange leaves them unchanged.
        /// </summary>
        public FiscalPrinterStatus Status { get { return mResponse.Status; } }
        public FiscalPrinterResponse LastResponse { get { return mResponse; } }

        public void SetProperty(Properties property, string value)
        {
            if (mProperties.ContainsKey(property))
                mProperties[property] = value;
            else
                mProperties.Add(property, value);
        }

        public string GetProperty(Properties property)
        {
            if (!mProperties.ContainsKey(property))
                return string.Empty;
            else
                return (string)mProperties[property];
        }

        public void ExecuteCmd(int command, string data)
        {
            // The command is cast to byte, so 0x130 would go out as 0x30. More than 95 encoded
            // data bytes throw ArgumentException. Callers read their results from LastResponse
            // afterwards.
            byte[] buf = mEncoding.GetBytes(data);
            QueryPrinter((byte)command, buf, 0, buf.Length);
        }

        /// <summary>
        /// Called by CheckPacket with mStatus already set. An exception thrown here aborts the
        /// caller's command without a retry.
        /// </summary>
        protected abstract void CheckStatusBytes();

        public abstract bool GetReceiptState(Receipts receiptType);
        public abstract void OpenReceipt(Receipts receiptType);
        public abstract void CloseReceipt();
        public abstract void ForceCloseReceipt();
        public abstract void PrintText(string text);
        public abstract void PrintBarcode(Barcodes barcodeType, string data);
        public abstract void PrintDuplicate(int count);
        public abstract void SellItem(int plu, long quantity, Adjustments adjType, long adjValue);
        public abstract void SellItem(string text, char taxCd, long price, long quantity, Adjustments adjType, long adjValue);
        public abstract void Subtotal(Adjustments adjType, long adjValue);
        public abstract void Total(Payments paymentType, long amount, out long residualAmount);
        public abstract void PrintReport(Reports reportType, long from, long to);
        public abstract void PrintZReport();
        public abstract void PrintXReport();
        public abstract void RefreshStatus();
        public abstract void GetDeviceInfo(Informations infoType, out  string value);
        public abstract void GetDeviceTime(out  long time);
        public abstract void SetDeviceTime(long time);
        public abstract void ServeCash(CashTrasnfers cashTransferType, long amount, out  long cash);
        public abstract void PrintDiagnosticInfo();
        private enum ProtocolType
        {
            ptWaitFirstByte,
            ptWaitLastByte,
            ptNone,
        }

        #endregion

    }
}
