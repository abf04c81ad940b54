/*
 * Tests the panel library against a separately started PanelDevice process, and also tests helpers
 * that need no process. PanelDeviceFixture starts the executable on a free UDP port and redirects
 * UDP2's static search settings to loopback. xUnit then shares one fixture instance across
 * DevManager2Tests, so all three of its tests talk to the same process. Raised subscribes to one
 * static DevManager2 event, sends a request and returns the reply's sender. CtrlBaseTests and
 * LanguageConfigTests check IP text and byte conversion, MD5 formatting, SendDataMsg payload
 * copying and the language tables.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using PanelControlsDLL.CustomClass;
using PanelControlsDLL.Wpf.View;
using Xunit;

namespace Tests.PanelControls
{
    /// <summary>
    /// Starts the PanelDevice stand-in (a panel at 127.0.0.2, a processor at 127.0.0.3) on a free
    /// loopback port, points the search settings at it, and stops it at the end.
    /// </summary>
    public class PanelDeviceFixture : IDisposable
    {
        public readonly int Port;
        private readonly Process process;

        public PanelDeviceFixture()
        {
            // Binding to port 0 lets the OS pick an unused port; the probe socket is disposed
            // before the device starts, so the device can bind that port.
            using (UdpClient probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                Port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PanelDevice.exe");
            // The arguments are the port, the panel address and a processor name@address; the
            // tests expect exactly these values back in the replies.
            ProcessStartInfo info = new ProcessStartInfo(exe, Port + " panel=127.0.0.2 processor=DSP-Hall@127.0.0.3")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            process = Process.Start(info);
            // Blocks until the device prints its first line, so no test sends before the device
            // reports ready; if the process exits first, ReadLine yields null and the assertion
            // fails.
            Assert.StartsWith("ready", process.StandardOutput.ReadLine());
            // UDP2's fields are static, so this redirect holds for every later user in the
            // process; the tests build their endpoints from these fields.
            UDP2.MultIp = UDP2.Pro_MultIp = "127.0.0.1";
            UDP2.Port = UDP2.Pro_Port = Port;
        }

        public void Dispose()
        {
            // Waiting for exit after Kill makes sure the process has ended before its handle is
            // released.
            process.Kill();
            process.WaitForExit();
            process.Dispose();
        }
    }

    public class DevManager2Tests : IClassFixture<PanelDeviceFixture>
    {
        /// <summary>
        /// The reply data arrives as the event's sender, not in the args, so that is what is
        /// captured and returned for the caller to cast. The handler is removed in finally even
        /// when the 5000 ms wait fails, because the events are static and a leftover handler would
        /// still be attached during later tests.
        /// </summary>
        private static object Raised(Action<EventHandler<DevManager2.USBEventArgs>> add, Action<EventHandler<DevManager2.USBEventArgs>> remove, Action send)
        {
            object sender = null;
            ManualResetEvent done = new ManualResetEvent(false);
            EventHandler<DevManager2.USBEventArgs> handler = (s, e) => { sender = s; done.Set(); };
            add(handler);
            try
            {
                send();
                Assert.True(done.WaitOne(5000), "no reply");
                return sender;
            }
            finally
            {
                remove(handler);
            }
        }

        [Fact]
        public void PanelSearchRaisesSearchResWithThePanelAddress()
        {
            // The reply's ip bytes, turned back into dotted text by GetIP, must be the panel
            // address the fixture passed to the device.
            DevManager2.SearchDeviceCmdData data = (DevManager2.SearchDeviceCmdData)Raised(h => DevManager2.SearchResEvent += h, h => DevManager2.SearchResEvent -= h,
                () => DevManager2.SearchDevInfo(new IPEndPoint(IPAddress.Parse(UDP2.MultIp), UDP2.Port)));
            Assert.Equal("127.0.0.2", CtrlBase.GetIP(data.ip));
            Assert.Equal(0, data.isAonline);
        }

        [Fact]
        public void ProcessorSearchRaisesProcessorSearchResWhoseNameReadsBack()
        {
            DevManager2.NetData msg = (DevManager2.NetData)Raised(h => DevManager2.ProcessorSearchResEvent += h, h => DevManager2.ProcessorSearchResEvent -= h,
                () => DevManager2.SearchProDevInfo(new IPEndPoint(IPAddress.Parse(UDP2.Pro_MultIp), UDP2.Pro_Port)));
            // ToStruct turns the raw reply bytes into tagNetMsg. The name is the 16 bytes at
            // offsets 204 to 219 of msg_data, and the length check makes sure they exist before
            // the copy. The bytes are decoded as UTF-8 with trailing NULs trimmed.
            DevManager2.tagNetMsg tag = (DevManager2.tagNetMsg)DevManager2.ToStruct(msg.Data, typeof(DevManager2.tagNetMsg));
            Assert.True(tag.msg_data.Length > 220);
            byte[] name = new byte[16];
            Array.ConstrainedCopy(tag.msg_data, 204, name, 0, 16);
            Assert.Equal("DSP-Hall", Encoding.UTF8.GetString(name).Trim('\0'));
            // The reply's Ip must carry the processor's own address, not the loopback address the
            // request was sent to.
            Assert.Equal("127.0.0.3", msg.Ip.Address.ToString());
        }

        [Fact]
        public void ConnectRaisesConnectPanelResWithFlag0()
        {
            // Connect goes straight to the panel address on the shared port, not through the
            // search setting; a flag of 0 is expected in the reply.
            DevManager2.ConnectCmdData data = (DevManager2.ConnectCmdData)Raised(h => DevManager2.ConnectPanelResEvent += h, h => DevManager2.ConnectPanelResEvent -= h,
                () => DevManager2.ConnectPanel(new IPEndPoint(IPAddress.Parse("127.0.0.2"), UDP2.Port)));
            Assert.Equal(0, data.flag);
        }
    }

    public class CtrlBaseTests
    {
        [Fact]
        public void IpTextToBytesAndBack()
        {
            // Dotted text becomes four bytes in the same order, and the byte overload turns them
            // back into the same text.
            byte[] ip = CtrlBase.GetIP("192.168.1.20");
            Assert.Equal(new byte[] { 192, 168, 1, 20 }, ip);
            Assert.Equal("192.168.1.20", CtrlBase.GetIP(ip));
        }

        [Theory]
        [InlineData("192.168.1.256", typeof(OverflowException))]
        [InlineData("1.2.3.4.5", typeof(IndexOutOfRangeException))]
        public void BadIpTextThrows(string ips, Type error)
        {
            // The expected types fix how GetIP fails: an octet above 255 gives OverflowException
            // and a fifth octet gives IndexOutOfRangeException, so changing its parsing changes
            // these cases.
            Assert.Throws(error, () => CtrlBase.GetIP(ips));
        }

        [Fact]
        public void Md5IsUppercaseHex()
        {
            // MD5 of "abc" is the standard test vector, and it must come back as uppercase hex
            // with no separators.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", CtrlBase.GetDataIndexMD5(Encoding.ASCII.GetBytes("abc")));
        }

        [Fact]
        public void SendDataMsgInitCopiesItsPayload()
        {
            byte[] payload = { 1, 2, 3 };
            CtrlBase.SendDataMsg msg = new CtrlBase.SendDataMsg();
            msg.init(7, payload, 2);
            // Changing the caller's array after init must not show in SendData, so init has to
            // copy the payload rather than keep the reference.
            payload[0] = 9;
            Assert.Equal(new byte[] { 1, 2, 3 }, msg.SendData);
            Assert.Equal(7, msg.MsgType);
            Assert.Equal(2, msg.msg_index);
        }
    }

    public class LanguageConfigTests
    {
        [Fact]
        public void EveryTableHoldsTheThreeLanguages()
        {
            // Every public static field of LanguageConfig is cast to string[], so a field of any
            // other type makes the cast throw. The field name is used as the failure message.
            FieldInfo[] tables = typeof(LanguageConfig).GetFields(BindingFlags.Public | BindingFlags.Static);
            Assert.NotEmpty(tables);
            foreach (FieldInfo table in tables)
            {
                string[] texts = (string[])table.GetValue(null);
                Assert.True(texts.Length == 3 && texts.All(t => !string.IsNullOrEmpty(t)), table.Name);
            }
        }
    }
}
