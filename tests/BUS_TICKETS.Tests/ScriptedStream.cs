/*
 * Acts as the register's serial stream in tests. Each Write copies the request and runs the next
 * script function on it, queuing the bytes that it returns. Read then hands those bytes out one
 * per call and throws TimeoutException once the queue is empty, so an unscripted write gets no
 * answer.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BUS_TICKETS.Tests
{
    /// <summary>
    /// A stream that answers each frame written to it with the next bytes of a script, for the
    /// replies that the register stand-in never gives (a wrong checksum, NAK, none at all).
    /// </summary>
    sealed class ScriptedStream : Stream
    {
        /// <summary>
        /// Script steps, used one per Write in order.
        /// </summary>
        private readonly Queue<Func<byte[], byte[]>> mScript;
        /// <summary>
        /// Reply bytes not yet read; replies to several writes can pile up here.
        /// </summary>
        private readonly Queue<byte> mPending = new Queue<byte>();

        public ScriptedStream(params Func<byte[], byte[]>[] aScript)
        {
            mScript = new Queue<Func<byte[], byte[]>>(aScript);
        }

        /// <summary>
        /// Counts every Write, including those after the script has run out.
        /// </summary>
        public int Writes { get; private set; }

        public static byte[] Nak(byte[] aRequest)
        {
            return new byte[] { 0x15 };
        }

        /// <summary>
        /// A reply to aRequest with no data and status byte 2 as given; aChecksumDelta spoils the
        /// checksum.
        /// </summary>
        public static Func<byte[], byte[]> Reply(byte aSB2, int aChecksumDelta = 0)
        {
            return delegate(byte[] aRequest)
            {
                // Echoes the request's bytes 2 and 3; LEN 0x2B means no data, and the status bytes
                // other than SB2 are 0x80.
                List<byte> reply = new List<byte> { 0x01, 0x2B, aRequest[2], aRequest[3], 0x04, 0x80, 0x80, aSB2, 0x80, 0x80, 0x80, 0x05 };
                // Sums from LEN through 05, plus the delta; for example, a sum of 0x0234 is sent
                // as the four bytes 0x30 0x32 0x33 0x34.
                int sum = aChecksumDelta;
                for (int i = 1; i < reply.Count; i++)
                    sum += reply[i];
                for (int shift = 12; shift >= 0; shift -= 4)
                    reply.Add((byte)(0x30 + ((sum >> shift) & 0x0F)));
                reply.Add(0x03);
                return reply.ToArray();
            };
        }

        public override void Write(byte[] aBuffer, int aOffset, int aCount)
        {
            Writes++;
            byte[] request = new byte[aCount];
            Array.Copy(aBuffer, aOffset, request, 0, aCount);
            if (mScript.Count > 0)
            {
                foreach (byte b in mScript.Dequeue()(request))
                    mPending.Enqueue(b);
            }
        }

        public override int Read(byte[] aBuffer, int aOffset, int aCount)
        {
            // An empty queue acts as a read that timed out.
            if (mPending.Count == 0)
                throw new TimeoutException();
            aBuffer[aOffset] = mPending.Dequeue();
            return 1;
        }

        public override bool CanRead { get { return true; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override void Flush() { }
        public override long Seek(long aOffset, SeekOrigin aOrigin) { throw new NotSupportedException(); }
        public override void SetLength(long aValue) { throw new NotSupportedException(); }
    }
}
