/*
 * Exercises the USB transfer stack against the FTDI module library: listing and opening
 * FtdiUsbSerialClient, reading version data, connecting through USBConnectionManagement, sending
 * device requests, clearing flash pages, resending after a NAK, and writing a whole KDF with
 * KdfSender. Connect waits for the module to be listed before connecting, and Disconnect closes
 * the device and waits for the worker to reach Closed before calling Close. All tests share one
 * module, so they rely on the assembly's ban on parallel runs. The expected name, versions and 128
 * KiB maximum are the values the module reports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using EspaProgWin.DataClasses;
using EspaProgWin.Protocol;
using EspaProgWin.Protocol.Settings.OutputSettings;
using EspaProgWin.Transfer;
using EspaProgWin.USBCS;
using IntelHexCodec;
using IntelHexComm;
using IntelHexComm.KdfInterpreter;
using IntelHexComm.Structures;
using USBCS;
using Xunit;

namespace EspaProgWin.Tests
{
    // runs against the stand-in module of stubs/ftd2xx (libftd2xx.so, built beside the test assembly) with its defaults
    public class UsbTests
    {
        /// <summary>
        /// Only modules with this description are accepted by the connection manager, and the
        /// client tests open by it.
        /// </summary>
        private const string Description = "ADP-ESPA";
        private const string Serial = "EM000001";

        /// <summary>
        /// Polls every 20 ms until the condition holds or the time is up, then checks once more, so
        /// a condition met right at the deadline still counts; the caller asserts the result.
        /// </summary>
        private static bool WaitFor(Func<bool> _condition, int _seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(_seconds);
            while (!_condition() && DateTime.Now < end)
                Thread.Sleep(20);
            return _condition();
        }

        // the connection as the program's start makes it
        private static USBConnectionManagement Connect()
        {
            USBConnectionManagement usb = new USBConnectionManagement { CheckTimeout = 100 };
            usb.AddSupportedDescription(Description);
            // Runs when the manager asks for device data; if the version read fails, VersionInfo
            // stays unset.
            usb.ReadDeviceInfo += (sender, e) =>
            {
                ReadDeviceInfoEventArgs args = (ReadDeviceInfoEventArgs)e;
                DeviceVersionInfo info;
                if (DeviceVersionHelper.ReadDeviceVersion(args.UsbStream, out info))
                    args.VersionInfo = info;
            };
            // The device list is filled in the background, so this waits up to 10 seconds for the
            // module to appear.
            Assert.True(WaitFor(() => usb.DeviceList.Count > 0, 10));
            usb.ConnectDevice(usb.DeviceList[0]);
            Assert.True(WaitFor(usb.IsConnected, 10));
            return usb;
        }

        private static void Disconnect(USBConnectionManagement _usb)
        {
            // Waiting for Closed before Close keeps Close from racing the worker that shuts the
            // device.
            _usb.CloseDevice();
            Assert.True(WaitFor(() => _usb.WorkingState == USBConnectionManagement.WorkerState.Closed, 10));
            _usb.Close();
        }

        [Fact]
        public void ClientListsOpensAndReadsVersionOfModule()
        {
            // DeviceInformation lists every attached module; the expected one must be among them.
            Assert.Contains(new FtdiUsbSerialClient().DeviceInformation, d => d.Serial == Serial && d.Description == Description);
            using (FtdiUsbSerialClient client = new FtdiUsbSerialClient(Description, Serial))
            {
                Assert.True(client.Open(57600, 8, 0, 0));
                DeviceVersionInfo info;
                Assert.True(DeviceVersionHelper.ReadDeviceVersion(client.GetStream(), out info));
                Assert.Equal("ADP-ESPA_ESSER", info.DeviceNameString);
                Assert.Equal("V2.4.0.7", info.DeviceVersionString);
                Assert.Equal("V1.02.00.00", info.BootloaderVersion);
                Assert.Equal("ADP-ESPA", info.HardwareName);
                Assert.True(info.ReceivedKdfLength);
                // 128 KiB, which is 131072 bytes; the over-maximum test sends one byte more.
                Assert.Equal(128 * 1024, info.KdfMax);
            }
        }

        [Fact]
        public void ConnectionReachesConnectedAndAnswersDeviceRequests()
        {
            USBConnectionManagement usb = Connect();
            try
            {
                DeviceVersionInfo info = (DeviceVersionInfo)usb.ConnectedDevice.Information;
                // The device name "ADP-ESPA_ESSER" reported by the module maps to the ESSER
                // protocol.
                Assert.Equal("ESSER", new DefaultProtocolDataSelector { DeviceNameString = info.DeviceNameString }.ProtocolString);

                DeviceRequestSender sender = new DeviceRequestSender(usb);
                sender.SendDataRequest((IhexRecord)new IhexCommandFactory().CreateReadVersionCommand(), 50);
                Assert.True(WaitFor(() => sender.GetLastResponse() != null, 10));
                // Requests are stopped and the sender closed before the last response is read; it
                // holds 8 bytes, with the hardware type at index 5.
                sender.StopDataRequest();
                sender.Close();
                byte[] bios = sender.GetLastResponse();
                Assert.Equal(8, bios.Length);
                Assert.Equal((byte)DeviceVersionInfo.HardwareType.HW_ADP_ESPA, bios[5]);
                Thread.Sleep(200);
            }
            finally
            {
                Disconnect(usb);
            }
        }

        [Fact]
        public void ClientOpensModuleByDescriptionAlone()
        {
            using (FtdiUsbSerialClient client = new FtdiUsbSerialClient(Description))
                Assert.True(client.Open(57600, 8, 0, 0));
        }

        [Fact]
        public void ClosingConnectionReleasesConnectedModule()
        {
            // Close alone, without CloseDevice first, must free the module so an exclusive reopen
            // succeeds within 10 seconds.
            Connect().Close();
            Assert.True(WaitFor(() =>
            {
                using (FtdiUsbSerialClient client = new FtdiUsbSerialClient(Description, Serial))
                    return client.Open(57600, 8, 0, 0);
            }, 10));
        }

        // the range 0x20800..0x217FF touches the flash pages 0x20000 and 0x21000
        [Fact]
        public void ClearFlashPagesClearsEveryTouchedPage()
        {
            using (FtdiUsbSerialClient client = new FtdiUsbSerialClient(Description, Serial))
            {
                Assert.True(client.Open(57600, 8, 0, 0));
                TransferHelper helper = new TransferHelper(client.GetStream());
                byte[] data;
                int count;
                Assert.True(helper.StartupCommunication());
                // The bytes go to the second touched page, so they are erased only if the clear
                // covers every page the range touches; erased flash reads back as 0xFF.
                Assert.True(helper.SendData(0x21000, (byte)MemSelector.FLASH, new byte[] { 1, 2, 3, 4 }, out count));
                Assert.True(helper.ClearFlashPages(0x20800, 0x1000));
                Assert.True(helper.ReceiveData(0x21000, 4, (int)MemSelector.FLASH, out data, out count, "", ""));
                Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, data);
            }
        }

        // forwards to the module's stream, spoiling one hex digit of the first frame written
        private class SpoilingStream : Stream
        {
            private readonly Stream m_inner;
            /// <summary>
            /// Counts Write calls; only the first one is spoiled.
            /// </summary>
            public int Writes;
            /// <summary>
            /// Logs every byte read back, so the test can see the NAK and ACK replies.
            /// </summary>
            public List<byte> Received = new List<byte>();
            public SpoilingStream(Stream _inner) { m_inner = _inner; }
            public override void Write(byte[] buffer, int offset, int count)
            {
                // The copy leaves the caller's buffer untouched, so a resend carries the unspoiled
                // frame.
                byte[] copy = buffer.Skip(offset).Take(count).ToArray();
                if (Writes++ == 0)
                    copy[2] = (byte)(copy[2] == '0' ? '1' : '0');
                m_inner.Write(copy, 0, count);
            }
            public override int Read(byte[] buffer, int offset, int count)
            {
                int n = m_inner.Read(buffer, offset, count);
                Received.AddRange(buffer.Skip(offset).Take(n));
                return n;
            }
            public override int ReadTimeout { get { return m_inner.ReadTimeout; } set { m_inner.ReadTimeout = value; } }
            public override bool CanRead { get { return true; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return true; } }
            public override long Length { get { throw new NotSupportedException(); } }
            public override long Position { get; set; }
            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
        }

        [Fact]
        public void CorruptedFrameGetsNakAndIsResent()
        {
            using (FtdiUsbSerialClient client = new FtdiUsbSerialClient(Description, Serial))
            {
                Assert.True(client.Open(57600, 8, 0, 0));
                SpoilingStream stream = new SpoilingStream(client.GetStream());
                IhexCommandLayer layer = new IhexCommandLayer(new IhexCodec(new Encoder(), new Decoder()), stream);
                // True only after the unspoiled resend is acknowledged.
                Assert.True(layer.SendCommandReceiveAck(new IhexCommandFactory().CreateSOCCommand()));
                Assert.Equal(2, stream.Writes);
                // NAK (0x15) with the data error code and CR for the spoiled frame, then ACK
                // (0x06) and CR for the resend.
                Assert.Equal(new byte[] { 0x15, (byte)NakCode.DATA_ERROR, 0x0D, 0x06, 0x0D }, stream.Received.ToArray());
            }
        }

        private static byte[] ConfigurationKdf()
        {
            IProtocolSpecificDataProvider provider = new DefaultProtocolDataSelector { ProtocolString = "ESSER" }.GetProtocolDataProvider();
            provider.LanguageString = "de";
            EspaConfig espa = new EspaConfig { OutputProtocolCode = ProtocolVersion.Version444 };
            espa.ExtendedConfigBits.TkdAllgemein = Sylelia.Utils.buffer_to_struct<Kdf.TKDAllgemein>(provider.GetTkdAllgemein());
            // 300 texts for zones 1 to 300, each "Melder i", plus a single receiver.
            List<ElementText> texts = Enumerable.Range(1, 300).Select(i => new ElementText(EventCodes.Alle_Ereignisse, DeviceType.DEV_GRPMELD, 1, (uint)i, 1, "Melder " + i)).ToList();
            DefaultOutputSettingsSelector outputs = new DefaultOutputSettingsSelector();
            KdfWriter writer = new KdfWriter(new List<Rule>(), new List<RuleExclusion>(), new List<PagerGroup>(), new List<Pager> { new Pager("Station 1") },
                new List<SysText>(), texts, espa, new BMZ_ESPA_PortConfig(), new BMZ_ESPA_PortConfig(), provider,
                outputs.GetOutputSettingsProvider(espa.OutputProtocolCode), outputs.GetStandardSettingsProvider(), new List<BmzZuordnung>());
            byte[] kdf;
            Assert.True(writer.WriteKdf(out kdf));
            return kdf;
        }

        /// <summary>
        /// Reads the pointer list, then KDFLen bytes from KDReadAdr in memory KDReadSel, between
        /// StartupCommunication and FinishCommunication.
        /// </summary>
        private static byte[] ModuleKdf(Stream _stream)
        {
            TransferHelper helper = new TransferHelper(_stream);
            PointerList ptr;
            byte[] kdf;
            int read;
            Assert.True(helper.StartupCommunication());
            Assert.True(helper.ReadPtrList(out ptr));
            Assert.True(helper.ReceiveData(ptr.KDReadAdr, ptr.KDFLen, ptr.KDReadSel, out kdf, out read, "", ""));
            helper.FinishCommunication();
            helper.Close();
            return kdf;
        }

        // runs KdfSender over the connection; returns its success (null on failure) and the module's KDF before and after
        private static TransferSuccessEventArgs Send(byte[] _kdf, out byte[] _before, out byte[] _after)
        {
            // One connection serves the reads before and after as well as the transfer; finally
            // disconnects even when an assertion fails.
            USBConnectionManagement usb = Connect();
            try
            {
                _before = ModuleKdf(usb.UsbStream);
                TransferSuccessEventArgs success = null;
                ManualResetEvent done = new ManualResetEvent(false);
                KdfSender sender = new KdfSender(_kdf, null, usb.UsbStream);
                // Success keeps its args, while failure leaves success null; either way done is
                // set, and the wait allows 120 seconds.
                sender.TransferSuccess += (s, e) => { success = e; done.Set(); };
                sender.TransferFailed += (s, e) => done.Set();
                sender.Transfer();
                Assert.True(done.WaitOne(120000));
                // The sender is closed before the module is read again over the same stream.
                sender.Close();
                _after = ModuleKdf(usb.UsbStream);
                return success;
            }
            finally
            {
                Disconnect(usb);
            }
        }

        [Fact]
        public void KdfSenderWritesConfigurationIntoModule()
        {
            byte[] kdf = ConfigurationKdf();
            byte[] before, after;
            TransferSuccessEventArgs success = Send(kdf, out before, out after);
            Assert.NotNull(success);
            Assert.Equal(kdf.Length, success.BytesWritten);
            // The module's KDF afterwards must equal the sent bytes exactly.
            Assert.Equal(kdf, after);
        }

        [Fact]
        public void KdfOverModuleMaximumFailsAndKeepsModuleKdf()
        {
            byte[] before, after;
            // One byte over the module's reported maximum must fail, leaving success null and the
            // stored KDF unchanged.
            Assert.Null(Send(new byte[128 * 1024 + 1], out before, out after));
            Assert.Equal(before, after);
        }
    }
}
