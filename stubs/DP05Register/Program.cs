// Stand-in for the DP-05B KL cash register, which is a device: it reads request frames from
// stdin and writes reply frames to stdout. register.sh puts it behind a pseudo-terminal with
// socat, so that the program reaches it as a serial port.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DP05Register
{
    static class Program
    {
        private const byte C_NAK_BYTE = 0x15;

        static void Main()
        {
            Stream input = Console.OpenStandardInput();
            Stream output = Console.OpenStandardOutput();
            Encoding encoding = Encoding.GetEncoding(1251);
            Register register = new Register();
            int value;
            while ((value = input.ReadByte()) != -1)
            {
                if (value != 0x01)
                    continue;
                int length = input.ReadByte();
                if (length < 0x24)
                    continue;
                // 01, the length byte, sequence, command, data and 05 (length - 0x20 bytes from the
                // length byte on), four checksum bytes and 03.
                byte[] frame = new byte[length - 0x1A];
                frame[0] = 0x01;
                frame[1] = (byte)length;
                if (!ReadFully(input, frame, 2))
                    break;
                int postamble = frame.Length - 6;
                if (frame[postamble] != 0x05 || frame[frame.Length - 1] != 0x03 || !CheckSumMatches(frame, postamble))
                {
                    output.WriteByte(C_NAK_BYTE);
                    output.Flush();
                    continue;
                }
                string data = encoding.GetString(frame, 4, postamble - 4);
                string replyData = register.Execute(frame[3], data);
                byte[] reply = MakeReply(frame[2], frame[3], encoding.GetBytes(replyData), register.Status);
                output.Write(reply, 0, reply.Length);
                output.Flush();
            }
        }

        private static bool ReadFully(Stream aInput, byte[] aBuffer, int aOffset)
        {
            while (aOffset < aBuffer.Length)
            {
                int count = aInput.Read(aBuffer, aOffset, aBuffer.Length - aOffset);
                if (count <= 0)
                    return false;
                aOffset += count;
            }
            return true;
        }

        /// <summary>
        /// The sum of the bytes after 01 up to and including 05, sent as four digits of 4 bits,
        /// each plus 0x30.
        /// </summary>
        private static byte[] CheckSum(IList<byte> aFrame, int aPostamble)
        {
            int sum = 0;
            for (int i = 1; i <= aPostamble; i++)
                sum += aFrame[i];
            return new byte[] { (byte)(0x30 + ((sum >> 12) & 0x0F)), (byte)(0x30 + ((sum >> 8) & 0x0F)), (byte)(0x30 + ((sum >> 4) & 0x0F)), (byte)(0x30 + (sum & 0x0F)) };
        }

        private static bool CheckSumMatches(byte[] aFrame, int aPostamble)
        {
            byte[] sum = CheckSum(aFrame, aPostamble);
            for (int i = 0; i < 4; i++)
            {
                if (aFrame[aPostamble + 1 + i] != sum[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 01, LEN (0x2B + data length), SEQ, CMD, data, 04, six status bytes, 05, checksum, 03.
        /// </summary>
        private static byte[] MakeReply(byte aSequence, byte aCommand, byte[] aData, byte[] aStatus)
        {
            List<byte> reply = new List<byte> { 0x01, (byte)(0x2B + aData.Length), aSequence, aCommand };
            reply.AddRange(aData);
            reply.Add(0x04);
            reply.AddRange(aStatus);
            reply.Add(0x05);
            reply.AddRange(CheckSum(reply, reply.Count - 1));
            reply.Add(0x03);
            return reply.ToArray();
        }
    }
}
