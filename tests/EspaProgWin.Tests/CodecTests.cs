/*
 * Tests the Intel-hex codec and the command layer built on it. One codec per test instance records
 * every encoded frame and every decoded, error, NAK and ACK event in lists and counters, and the
 * tests assert on those. Decoding a frame can itself encode a reply (an ACK after a good record, a
 * NAK after a bad one). For that reason, the expected indexes into m_encoded count those replies
 * along with the frames the test encoded. The last test uses a stream that never answers to time
 * how quickly Abort releases a waiting command.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using IntelHexCodec;
using Xunit;

namespace EspaProgWin.Tests
{
    public class CodecTests
    {
        private readonly IhexCodec m_codec = new IhexCodec(new Encoder(), new Decoder());
        private readonly List<byte[]> m_encoded = new List<byte[]>();
        private readonly List<byte[]> m_decoded = new List<byte[]>();
        private readonly List<byte> m_naks = new List<byte>();
        private int m_acks, m_errors;

        public CodecTests()
        {
            m_codec.FrameEncoded += (_job, _data) => m_encoded.Add(_data);
            // Each stored entry is a clone, so it does not share the array the codec passes to the
            // handler.
            m_codec.FrameDecoded += (_job, _data) => m_decoded.Add((byte[])_data.Clone());
            m_codec.FrameError += (_job, _data) => m_errors++;
            m_codec.FrameNak += (_job, _code) => m_naks.Add(_code);
            m_codec.FrameAck += _job => m_acks++;
        }

        private void Decode(byte[] _frame)
        {
            m_codec.Decode(_frame, _frame.Length);
        }

        [Fact]
        public void RecordSurvivesEncodeAndDecode()
        {
            IhexRecord record = new IhexRecord(0x1234, CommandCode.WRITE, new byte[] { 0x00, 0x3A, 0xFF, 0x0D });
            m_codec.Encode(0, record.ToBuffer());
            byte[] frame = m_encoded[0];
            // The text comparison leaves out the last three bytes: two checksum characters and the
            // 0x0D terminator. The text reads start code, count 04, address 1234, type 00 for
            // WRITE, then the four data bytes in hex. Data bytes equal to ':' and 0x0D therefore
            // appear as hex digits.
            Assert.Equal(":04123400003AFF0D", System.Text.Encoding.ASCII.GetString(frame, 0, frame.Length - 3));
            Assert.Equal(0x0D, frame[frame.Length - 1]);

            Decode(frame);
            IhexRecord back = (IhexRecord)new IhexRecord().FromBuffer(m_decoded[0]);
            Assert.Equal(record.Address, back.Address);
            Assert.Equal(record.Type, back.Type);
            Assert.Equal(record.Data, back.Data);
            // Index 1 is the reply the codec encoded while decoding the frame: ACK 0x06 followed
            // by 0x0D.
            Assert.Equal(new byte[] { 0x06, 0x0D }, m_encoded[1]);

            // longer than the module's records of 64 bytes
            byte[] data = new byte[130];
            for (int i = 0; i < data.Length; i++)
                data[i] = (byte)i;
            m_codec.Encode(0, new IhexRecord(0x0100, CommandCode.WRITE, data).ToBuffer());
            // Index 2 follows the ACK. Expected length: 1 start code, plus two hex characters for
            // each of 4 header bytes, 130 data bytes and 1 checksum byte, plus the terminator.
            // That gives 1 + 270 + 1 = 272.
            Assert.Equal(1 + 2 * (4 + 130 + 1) + 1, m_encoded[2].Length);
            Decode(m_encoded[2]);
            Assert.Equal(data, ((IhexRecord)new IhexRecord().FromBuffer(m_decoded[1])).Data);
        }

        [Fact]
        public void AckAndNakFramesAreReported()
        {
            Decode(new byte[] { 0x06, 0x0D });
            Decode(new byte[] { 0x15, (byte)NakCode.DATA_ERROR, 0x0D });
            Assert.Equal(1, m_acks);
            Assert.Equal(new List<byte> { (byte)NakCode.DATA_ERROR }, m_naks);
        }

        [Fact]
        public void BadFramesAreAnsweredWithNak()
        {
            m_codec.Encode(0, new IhexRecord(0, CommandCode.READ, new byte[] { 1, 2 }).ToBuffer());
            byte[] frame = m_encoded[0];
            // Flipping the last checksum character between '0' and '1' keeps the frame valid hex
            // but breaks its checksum, which must draw a DATA_ERROR NAK.
            frame[frame.Length - 2] = frame[frame.Length - 2] == (byte)'0' ? (byte)'1' : (byte)'0';
            Decode(frame);
            Assert.Equal(new byte[] { 0x15, (byte)NakCode.DATA_ERROR, 0x0D }, m_encoded[1]);

            // The Decoder passes the non-hex 'X' through as a raw byte in the middle of a record,
            // which the codec answers with INVALID_ENCODING.
            Decode(System.Text.Encoding.ASCII.GetBytes(":02X"));
            Assert.Equal(new byte[] { 0x15, (byte)NakCode.INVALID_ENCODING, 0x0D }, m_encoded[2]);
            Assert.Equal(2, m_errors);
            Assert.Empty(m_decoded);
        }

        // a module that does not answer: each read ends with the stream's read timeout
        private class SilentStream : Stream
        {
            public override bool CanRead { get { return true; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return true; } }
            public override long Length { get { return 0; } }
            public override long Position { get { return 0; } set { } }
            public override int ReadTimeout { get; set; }
            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) { return 0; }
            public override void SetLength(long value) { }
            public override void Write(byte[] buffer, int offset, int count) { }
            /// <summary>
            /// Blocks for the whole ReadTimeout and then returns 0 bytes, so a waiting command is
            /// freed only by that timeout or by Abort.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count)
            {
                Thread.Sleep(ReadTimeout);
                return 0;
            }
        }

        [Fact]
        public void AbortEndsEachWaitForASilentModulePromptly()
        {
            IhexCommandLayer layer = new IhexCommandLayer(m_codec, new SilentStream()) { Timeout = 1000 };
            // Two rounds show that an abort leaves the layer ready to wait for, and abort, a
            // further command.
            for (int i = 0; i < 2; i++)
            {
                Thread abort = new Thread(() => { Thread.Sleep(100); layer.Abort(); });
                Stopwatch watch = Stopwatch.StartNew();
                abort.Start();
                Assert.False(layer.SendCommandReceiveAck(new IhexCommandFactory().CreateSOCCommand()));
                // The command waits with a 1000 ms timeout. It is aborted after 100 ms, so
                // anything up to 600 ms counts as prompt.
                Assert.InRange(watch.ElapsedMilliseconds, 0, 600);
                abort.Join();
                // the abandoned read ends with the stream's timeout, only then the stream takes the next command
                Thread.Sleep(1200);
            }
        }
    }
}
