using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Text.RegularExpressions;
using DanteDll;
using DanteUi.Helper;
using Xunit;

namespace Tests.Dante
{
    /// <summary>
    /// Boots the DanteComm stand-in once, through CNetwork as Network does, on a network of two
    /// devices written for these tests. AppComm.log lands under Application.StartupPath, which
    /// under dotnet test is the SDK's test host folder, so the handshake is read from the
    /// console lines CNetworkDll writes beside it.
    /// </summary>
    public class DanteFixture
    {
        /// <summary>
        /// Not readonly, because it is assigned inside the lambda passed to Capture rather than
        /// directly in the constructor.
        /// </summary>
        public CNetwork Net;
        public readonly string BootOutput;
        /// <summary>
        /// Filled from the callback, which may run on another thread, so both the callback and the
        /// readers lock the list.
        /// </summary>
        public readonly List<PoeDevMsg> Msgs = new List<PoeDevMsg>();
        /// <summary>
        /// Held in a field so that the delegate passed to SetCallBackFun stays referenced for as
        /// long as the fixture lives.
        /// </summary>
        private readonly CNetworkDll.CallbackFun callback;

        public DanteFixture()
        {
            string file = Path.Combine(Path.GetTempPath(), "dante-tests-network.txt");
            // Each line reads name;model;ip;mac;rx channels;tx channels, and a channel may carry
            // =label. The tests bear this out: Tx-A has one rx channel (In1) and two tx channels,
            // Out2 is labelled Lbl2, and Rx-B has no tx channels.
            File.WriteAllText(file, "Tx-A;M1;127.0.2.1;00:1D:C1:00:02:01;In1;Out1,Out2=Lbl2\n" +
                                    "Rx-B;M2;127.0.2.2;00:1D:C1:00:02:02;Ret1,Ret2;\n");
            // Set before CNetwork is built so that the boot reads this file.
            Environment.SetEnvironmentVariable("DANTECOMM_NETWORK", file);
            BootOutput = Capture(() => Net = new CNetwork(100, 100, 1, 1, 3, 5));
            callback = (ref PoeDevMsg msg) => { lock (Msgs) Msgs.Add(msg); };
            // Registered after boot, so messages sent during boot are not collected.
            CNetworkDll.SetCallBackFun(callback);
        }

        public static string Capture(Action action)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            // Synchronized because helper threads may write to the console while the action runs.
            Console.SetOut(TextWriter.Synchronized(output));
            try
            {
                action();
            }
            finally
            {
                // The real console is restored even when the action throws, so later output is not
                // swallowed.
                Console.SetOut(console);
            }
            return output.ToString();
        }

        public static int[] HelperPorts(string output)
        {
            // The pattern matches the helper's log text exactly as it is written; a call that
            // started no helper gives an empty array.
            return Regex.Matches(output, @"update udp commm poort:(\d+)").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToArray();
        }
    }

    /// <summary>
    /// Runs alone, after the parallel tests: each exchange with the helper waits only 200 ms.
    /// </summary>
    [CollectionDefinition("Dante", DisableParallelization = true)]
    public class DanteCollection
    {
    }

    /// <summary>
    /// IClassFixture gives every test in this class the same DanteFixture, and the collection keeps
    /// these tests from running in parallel with each other.
    /// </summary>
    [Collection("Dante")]
    public class DanteTests : IClassFixture<DanteFixture>
    {
        private readonly DanteFixture fx;

        public DanteTests(DanteFixture fx)
        {
            this.fx = fx;
        }

        /// <summary>
        /// Builds a control packet as text: a type line, a command line and a dotted line.
        /// </summary>
        private static string Ctrl(string cmd)
        {
            return "PktType:PktCtrl\nPktCmd:" + cmd + "\n............\n";
        }

        [Fact]
        public void Boot_TakesTheHelperPortFromItsConfigPacket()
        {
            Assert.Contains("SaveDanteCommInfo file=", fx.BootOutput);
            // Exactly one helper start is expected during boot.
            Assert.Single(DanteFixture.HelperPorts(fx.BootOutput));
            Assert.Equal(2, fx.Net.GetDeviceCount());
        }

        [Fact]
        public void Devices_AreListedWithTheirChannelCounts()
        {
            // Index 2 is past the two devices and gives an empty name rather than throwing.
            Assert.Equal(new[] { "Tx-A", "Rx-B", "" }, Enumerable.Range(0, 3).Select(fx.Net.GetDeviceName));
            Assert.True(CDeviceDll.Device_GetActiveState("Rx-B"));
            Assert.False(CDeviceDll.Device_GetActiveState("Nobody"));
            Assert.Equal(1, CDeviceDll.Device_GetChCount("Tx-A", true));
            Assert.Equal(2, CDeviceDll.Device_GetChCount("Tx-A", false));
            bool success;
            // The Confirm variant separates a real zero (Rx-B has no tx channels) from a failed
            // read through success.
            Assert.Equal(0, CDeviceDll.Device_GetChCountConfirm("Rx-B", false, out success));
            Assert.True(success);
            Assert.Equal("M2", new CDevice("Rx-B").GetTypesStr());
            Assert.Equal(BitConverter.ToUInt32(IPAddress.Parse("127.0.2.2").GetAddressBytes(), 0), new CDevice("Rx-B").GetIp());
        }

        [Theory]
        [InlineData(2, 0, false)]
        [InlineData(1, 0, true)]
        [InlineData(2, 1, true)]
        public void GetNetworkChanged_ComparesNameSumAndCount(int count, int sumOffset, bool changed)
        {
            // The character sums are 314 for "Tx-A" and 313 for "Rx-B", 627 in all. A count of 2
            // with that sum reports no change, while a count of 1 or a sum of 628 reports a
            // change.
            ulong sum = (ulong)"Tx-A".Sum(c => c) + (ulong)"Rx-B".Sum(c => c);
            Assert.Equal(changed, fx.Net.GetNetworkChanged(sum + (ulong)sumOffset, count));
        }

        [Fact]
        public void Subscribe_IsReadBackAsConnect_ThenRemoved()
        {
            // The arguments are the receiving device, its channel number, and the source device
            // with the source channel's name. The readback resolves Out2 to channel 2 and gives
            // source first.
            fx.Net.Subscribe("Rx-B", 2, "Tx-A", "Out2");
            Assert.True(fx.Net.RetrieveConnects());
            Assert.Equal(1, fx.Net.GetConnectCount());
            Connect c = fx.Net.GetConnect(0);
            Assert.Equal(new ConnectBase("Tx-A", 2, "Rx-B", 2), c);
            // The connection's direction counts, so swapping source and receiver is not equal.
            Assert.NotEqual(new ConnectBase("Rx-B", 2, "Tx-A", 2), c);
            Assert.Equal("Out2", c.subSrcChName);
            Assert.Equal(48000, c.sampleRate);

            // A null source removes the subscription.
            fx.Net.Subscribe("Rx-B", 2, null, null);
            Assert.True(fx.Net.RetrieveConnects());
            Assert.Equal(0, fx.Net.GetConnectCount());

            // An unknown source device is kept with an empty source name and channel 0, but the
            // requested channel name survives. The subscription is then removed so that later
            // tests see none.
            fx.Net.Subscribe("Rx-B", 1, "Gone", "Out9");
            Assert.True(fx.Net.RetrieveConnects());
            Connect unresolved = fx.Net.GetConnect(0);
            Assert.Equal(new ConnectBase("", 0, "Rx-B", 1), unresolved);
            Assert.Equal("Out9", unresolved.subSrcChName);
            fx.Net.Subscribe("Rx-B", 1, null, null);
        }

        [Fact]
        public void Channel_RenamedLabelledAndMuted_IsReadBack()
        {
            CDevice rx = new CDevice("Rx-B");
            CDevice tx = new CDevice("Tx-A");
            rx.SetRxChName(1, "Talkback");
            rx.SetChMuted(true, 1, true);
            tx.SetTxChLabel(2, null);
            int id, refLevel;
            string name, label;
            bool mute, enable;
            // The index is zero-based while the channel id is one-based: index 0 is channel 1.
            rx.GetCh("Rx-B", true, 0, out id, out name, out label, out mute, out enable, out refLevel);
            Assert.Equal(1, id);
            Assert.Equal("Talkback", name);
            Assert.True(mute);
            tx.GetCh("Tx-A", false, 1, out id, out name, out label, out mute, out enable, out refLevel);
            Assert.Equal(2, id);
            Assert.Equal("Out2", name);
            // A label set to null reads back as an empty string.
            Assert.Equal("", label);
            // Only the name is put back here; the mute and Out2's label stay changed.
            rx.SetRxChName(1, "Ret1");
        }

        [Fact]
        public void Device_Renamed_KeepsItsDefaultName_AndATakenNameReachesTheErrorCallback()
        {
            List<DanteDllErrorCode> codes = new List<DanteDllErrorCode>();
            CNetworkDll.SetCallBackError(code => codes.Add((DanteDllErrorCode)code));
            // Renaming to a name another device holds changes nothing and reports ReNameError
            // through the error callback.
            new CDevice("Tx-A").Rename("Rx-B");
            Assert.Equal(new[] { "Tx-A", "Rx-B" }, Enumerable.Range(0, 2).Select(fx.Net.GetDeviceName));
            new CDevice("Tx-A").Rename("Tx-Z");
            Assert.Equal(new[] { DanteDllErrorCode.ReNameError, DanteDllErrorCode.ReNameSucess }, codes.ToArray());
            Assert.Equal("Tx-Z", fx.Net.GetDeviceName(0));
            // The default name stays as it was at boot after a rename.
            Assert.Equal("Tx-A", new CDevice("Tx-Z").GetDefaultName());
            new CDevice("Tx-Z").Rename("Tx-A");
            // The callback is cleared after the rename back, so that later renames do not add to
            // this list.
            CNetworkDll.SetCallBackError(null);
            Assert.Equal("Tx-A", new CDevice("Tx-A").GetName());
        }

        [Fact]
        public void StatusQuery_IsAnsweredOnTheCallback()
        {
            Assert.True(CControlMonDll.ControlMon_Query("Rx-B", QueryType.Interfaces));
            PoeDevMsg msg = default(PoeDevMsg);
            // Polls for up to 40 × 50 ms = 2 s for the reply. DevName stays null in the default
            // struct until a matching message turns up.
            for (int i = 0; i < 40 && msg.DevName == null; i++)
            {
                Thread.Sleep(50);
                lock (fx.Msgs) msg = fx.Msgs.LastOrDefault(m => m.StType == (ushort)QueryType.Interfaces);
            }
            Assert.Equal("Rx-B", Encoding.UTF8.GetString(msg.DevName).TrimEnd('\0'));
            // Only the first Size bytes of Data hold the struct.
            byte[] data = msg.Data.Take(msg.Size).ToArray();
            RdDanteInterface st = (RdDanteInterface)DataPackHelper.ToStruct(data, typeof(RdDanteInterface));
            Assert.Equal(1, st.NumInterface);
            Assert.Equal(new CDevice("Rx-B").GetIp(), st.DanteNetwork[0].IP);
            Assert.Equal(0x02, st.DanteNetwork[0].Mac[5]);
            // A buffer too short for the struct is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => DataPackHelper.ToStruct(new byte[4], typeof(RdDanteInterface)));
        }

        [Fact]
        public void ReplyOfAnotherCommand_IsRefused_AndTheFifthFailureRestartsTheHelper()
        {
            Assert.Equal(2, fx.Net.GetDeviceCount());
            string recv = null;
            string output = DanteFixture.Capture(() =>
            {
                for (int i = 0; i < 4; i++)
                {
                    // The action is named Query but the packet carries Ping, so the reply belongs
                    // to another command. It is refused, yet recv still holds its text.
                    Assert.False(CNetworkDll.CtrlAction(out recv, "Query", Ctrl("Ping")));
                    Assert.Contains("PktCmd:Ping", recv);
                }
            });
            // Four failures in a row do not restart the helper.
            Assert.Empty(DanteFixture.HelperPorts(output));
            // The fifth failure starts a new helper on a different port, and the device list
            // survives the restart.
            output = DanteFixture.Capture(() => Assert.False(CNetworkDll.CtrlAction(out recv, "Query", Ctrl("Ping"))));
            int[] ports = DanteFixture.HelperPorts(output);
            Assert.Single(ports);
            Assert.NotEqual(DanteFixture.HelperPorts(fx.BootOutput)[0], ports[0]);
            Assert.Equal(2, fx.Net.GetDeviceCount());
        }

        [Fact]
        public void UpdateTo_ListsAddsAndDelsWithoutChangingEither()
        {
            var src = new ObservableCollection<string> { "a", "b", "c" };
            var dst = new ObservableCollection<string> { "B", "C", "D" };
            ObservableCollection<string> adds, dels;
            // Compares a source item with a destination item. Here "a" has no "A" in dst, so it is
            // an add, and "D" has no source, so it is a del.
            WpfUtil.Equals<string, string> same = (s, d) => s.ToUpper() == d;
            Assert.True(WpfUtil.UpdateTo(src, dst, out adds, out dels, same));
            Assert.Equal(new[] { "a" }, adds);
            Assert.Equal(new[] { "D" }, dels);
            Assert.Equal(3, dst.Count);
            // Returns false when there is nothing to add or remove.
            Assert.False(WpfUtil.UpdateTo(new ObservableCollection<string> { "b" }, new ObservableCollection<string> { "B" }, out adds, out dels, same));
            Assert.Empty(adds);
            Assert.Empty(dels);
        }
    }
}
