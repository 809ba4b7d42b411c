/*
 * Feeds DP05_B_KL scripted replies through a ScriptedStream, so that bad checksums, NAKs and
 * silence, which the StandIn register never produces, can be tested. Each script is used up as the
 * driver talks, and stream.Writes counts the frames the driver sent. The tests expect the driver
 * to talk already during construction. After six failed tries, the driver is expected to set
 * CommunicationStoped and report one message through its callback.
 */
using System;
using System.Collections.Generic;
using ECRs;
using Xunit;

namespace BUS_TICKETS.Tests
{
    /// <summary>
    /// FiscalPrinter's protocol on replies that the register stand-in never gives.
    /// </summary>
    public class ProtocolTests
    {
        private readonly List<string> mErrors = new List<string>();

        [Fact]
        public void AReplyWithAWrongChecksumIsAskedForAgainAndTheSixthEndsTheTalk()
        {
            ScriptedStream stream = new ScriptedStream(ScriptedStream.Reply(0x80, 1), ScriptedStream.Reply(0x88));
            DP05_B_KL ecr = new DP05_B_KL(stream, mErrors.Add);

            // One bad reply costs one resend, so there are two writes: the first frame and its
            // repeat.
            Assert.Equal(2, stream.Writes);
            Assert.True(ecr.GetReceiptState(DP05_B_KL.Receipts.Fiscal));
            Assert.Empty(mErrors);

            Func<byte[], byte[]> bad = ScriptedStream.Reply(0x80, 1);
            // Seven bad replies are scripted, but only six frames go out before the driver gives
            // up.
            stream = new ScriptedStream(bad, bad, bad, bad, bad, bad, bad);
            ecr = new DP05_B_KL(stream, mErrors.Add);
            Assert.Equal(6, stream.Writes);
            Assert.True(ecr.CommunicationStoped);
            Assert.Equal(new[] { "Invalid CRC" }, mErrors);
        }

        [Fact]
        public void NakResendsTheFrameAndTheSixthNakEndsTheTalk()
        {
            ScriptedStream stream = new ScriptedStream(ScriptedStream.Nak, ScriptedStream.Nak, ScriptedStream.Reply(0x88));
            DP05_B_KL ecr = new DP05_B_KL(stream, mErrors.Add);
            // Two NAKs followed by the answer make three sends of the same frame.
            Assert.Equal(3, stream.Writes);
            Assert.True(ecr.GetReceiptState(DP05_B_KL.Receipts.Fiscal));
            Assert.Empty(mErrors);

            stream = new ScriptedStream(ScriptedStream.Nak, ScriptedStream.Nak, ScriptedStream.Nak, ScriptedStream.Nak, ScriptedStream.Nak, ScriptedStream.Nak);
            ecr = new DP05_B_KL(stream, mErrors.Add);
            Assert.Equal(6, stream.Writes);
            Assert.True(ecr.CommunicationStoped);
            Assert.Equal(new[] { "Too many NAK!" }, mErrors);
        }

        [Fact]
        public void NoAnswerEndsWithTheNoAnswerMessage()
        {
            // An empty script never answers.
            DP05_B_KL ecr = new DP05_B_KL(new ScriptedStream(), mErrors.Add);

            Assert.True(ecr.CommunicationStoped);
            Assert.Equal(new[] { "Фискалното устройство не отговаря!" }, mErrors);
        }
    }
}
