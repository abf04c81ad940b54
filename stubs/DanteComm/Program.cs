// Stand-in for DanteComm, the helper program that DanteDll's CNetworkDll boots and talks to over
// loopback UDP. It keeps a small audio network read from a text file and answers the PktNetwork,
// PktDevice and PktCtrl requests of CNetworkDll, CDeviceDll and CControlMonDll from it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using DanteDll;

namespace DanteComm
{
    class Ch
    {
        public int Id;
        public string Name;
        public string Label = "";
        public bool Mute;
        public bool Enable = true;
        public int RefLevel;
        public string SubDev;
        public string SubCh;
    }

    class Dev
    {
        public string Name;
        public string DefaultName;
        public string Model;
        public byte[] Ip;
        public byte[] Mac;
        public List<Ch> Rx = new List<Ch>();
        public List<Ch> Tx = new List<Ch>();

        public List<Ch> Chs(bool isRx)
        {
            return isRx ? Rx : Tx;
        }

        public Ch GetCh(bool isRx, int id)
        {
            return Chs(isRx).FirstOrDefault(c => c.Id == id);
        }
    }

    class Program
    {
        static readonly Packet pkt = new Packet();
        static readonly List<Dev> devs = new List<Dev>();
        static List<string> connects = new List<string>();
        static UdpClient udp;
        static IPEndPoint callback;
        static string log;

        /// <summary>
        /// Arguments: the client's command port, its callback port and its process id. The network
        /// file is DanteComm.txt beside this program, or the file DANTECOMM_NETWORK names.
        /// </summary>
        static int Main(string[] args)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string file = Environment.GetEnvironmentVariable("DANTECOMM_NETWORK") ?? Path.Combine(dir, "DanteComm.txt");
            Load(file);
            Directory.CreateDirectory(Path.Combine(dir, "Log"));
            log = Path.Combine(Path.Combine(dir, "Log"), "DanteComm.log");
            int clientPid = int.Parse(args[2]);
            callback = new IPEndPoint(IPAddress.Loopback, int.Parse(args[1]));
            udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            udp.Client.ReceiveTimeout = 500;
            int port = ((IPEndPoint)udp.Client.LocalEndPoint).Port;
            Log(string.Format("network={0} devices={1} port={2}", file, devs.Count, port));
            string config = pkt.PackCmd(Packet.PKT_CTRL_CONFIG, "ServerPort");
            pkt.PackIntParam(ref config, "result", port);
            Send(config, new IPEndPoint(IPAddress.Loopback, int.Parse(args[0])));

            // The client is looked for at most once a second, so requests are not held up by it.
            DateTime checkedAt = DateTime.MinValue;
            while (true)
            {
                if ((DateTime.Now - checkedAt).TotalSeconds >= 1)
                {
                    if (!ClientAlive(clientPid)) break;
                    checkedAt = DateTime.Now;
                }
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                byte[] buf;
                try
                {
                    buf = udp.Receive(ref from);
                }
                catch (SocketException)
                {
                    continue;
                }
                string req = Encoding.UTF8.GetString(buf);
                string type, cmd;
                if (pkt.UnPackType(req, out type) && pkt.UnPackCmd(req, out cmd))
                {
                    Send(Answer(type, cmd, Params(req)), from);
                }
            }
            Log("client gone");
            return 0;
        }

        static bool ClientAlive(int pid)
        {
            try
            {
                return !Process.GetProcessById(pid).HasExited;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        static void Log(string line)
        {
            File.AppendAllText(log, DateTime.Now + " " + line + "\n");
        }

        static void Send(string data, IPEndPoint to)
        {
            byte[] buf = Encoding.UTF8.GetBytes(data);
            udp.Send(buf, buf.Length, to);
        }

        static Dictionary<string, string> Params(string req)
        {
            var ps = new Dictionary<string, string>();
            int off = req.IndexOf(Packet.PKT_PARAM_SPERATE);
            foreach (string line in req.Substring(off < 0 ? req.Length : off).Split('\n'))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) ps[line.Substring(0, eq)] = line.Substring(eq + 1);
            }
            return ps;
        }

        static void Load(string file)
        {
            foreach (string line in File.ReadAllLines(file))
            {
                if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
                string[] f = line.Split(';');
                Dev d = new Dev { Name = f[0].Trim(), DefaultName = f[0].Trim(), Model = f[1].Trim() };
                d.Ip = IPAddress.Parse(f[2].Trim()).GetAddressBytes();
                d.Mac = f[3].Trim().Split(':', '-').Select(b => Convert.ToByte(b, 16)).ToArray();
                for (int pass = 0; pass < 2; ++pass)
                {
                    foreach (string ch in f[4 + pass].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string[] nl = ch.Split('=');
                        Ch c = new Ch { Id = d.Chs(pass == 0).Count + 1, Name = nl[0].Trim() };
                        if (nl.Length > 1) c.Label = nl[1].Trim();
                        d.Chs(pass == 0).Add(c);
                    }
                }
                devs.Add(d);
            }
        }

        static Dev Find(Dictionary<string, string> ps)
        {
            string name;
            ps.TryGetValue("devName", out name);
            return devs.FirstOrDefault(d => d.Name == name);
        }

        static int Int(Dictionary<string, string> ps, string key)
        {
            int v;
            string s;
            ps.TryGetValue(key, out s);
            int.TryParse(s, out v);
            return v;
        }

        static string Str(Dictionary<string, string> ps, string key)
        {
            string s;
            return ps.TryGetValue(key, out s) ? s : "";
        }

        /// <summary>
        /// Every request gets a reply of its own type and command; requests on an unknown device
        /// or channel change nothing.
        /// </summary>
        static string Answer(string type, string cmd, Dictionary<string, string> ps)
        {
            string reply = pkt.PackCmd(type, cmd);
            Dev d = Find(ps);
            Ch c = d == null ? null : d.GetCh(!cmd.Contains("TxCh"), Int(ps, "channel"));
            switch (cmd)
            {
                case "GetNetworkChanged":
                    ulong cmp;
                    ulong.TryParse(Str(ps, "cmp"), out cmp);
                    ulong sum = (ulong)devs.Sum(x => x.Name.Sum(ch => (long)ch));
                    pkt.PackIntParam(ref reply, "result", sum != cmp || devs.Count != Int(ps, "count") ? 1 : 0);
                    break;
                case "GetDeviceCount":
                    pkt.PackIntParam(ref reply, "result", devs.Count);
                    break;
                case "GetDeviceName":
                    int index = Int(ps, "index");
                    pkt.PackStringParam(ref reply, "result", index >= 0 && index < devs.Count ? devs[index].Name : "");
                    break;
                case "GetName":
                    pkt.PackStringParam(ref reply, "result", d == null ? "" : d.Name);
                    break;
                case "RetrieveConnects":
                    connects = Connects();
                    pkt.PackIntParam(ref reply, "result", 1);
                    break;
                case "GetConnectCount":
                    pkt.PackIntParam(ref reply, "result", connects.Count);
                    break;
                case "GetConnect":
                    index = Int(ps, "index");
                    if (index >= 0 && index < connects.Count) pkt.PackStringParam(ref reply, "result", connects[index]);
                    break;
                case "Subscribe":
                    if (c != null)
                    {
                        c.SubDev = Str(ps, "txDevice");
                        c.SubCh = Str(ps, "txChannel");
                    }
                    break;
                case "Rename":
                    string newName = Str(ps, "new_name");
                    bool renamed = d != null && newName.Length > 0 && !devs.Any(x => x.Name == newName);
                    if (renamed)
                    {
                        foreach (Ch rx in devs.SelectMany(x => x.Rx).Where(x => x.SubDev == d.Name)) rx.SubDev = newName;
                        d.Name = newName;
                    }
                    pkt.PackIntParam(ref reply, "result", renamed ? 1 : 0);
                    break;
                case "SetRxChName":
                    if (c != null) c.Name = Str(ps, "name");
                    break;
                case "SetTxChLabel":
                    if (c != null) c.Label = Str(ps, "label");
                    break;
                case "SetRxChMuted":
                case "SetTxChMuted":
                    if (c != null) c.Mute = Int(ps, "mute") != 0;
                    break;
                case "SetTxChEnabled":
                    if (c != null) c.Enable = Int(ps, "enable") != 0;
                    break;
                case "SetTxChRefLevel":
                case "ClearTxChRefLevel":
                    if (c != null) c.RefLevel = Int(ps, "dbu");
                    break;
                case "GetActiveState":
                    pkt.PackIntParam(ref reply, "result", d != null ? 1 : 0);
                    break;
                case "GetChCount":
                    pkt.PackIntParam(ref reply, "result", d == null ? 0 : d.Chs(Int(ps, "isRx") != 0).Count);
                    break;
                case "GetDefaultName":
                    pkt.PackStringParam(ref reply, "result", d == null ? "" : d.DefaultName);
                    break;
                case "GetTypesStr":
                    pkt.PackStringParam(ref reply, "result", d == null ? "" : d.Model);
                    break;
                case "GetIp":
                    pkt.PackUInt64Param(ref reply, "result", d == null ? 0 : BitConverter.ToUInt32(d.Ip, 0));
                    break;
                case "GetMac":
                    pkt.PackUInt64Param(ref reply, "result", d == null ? 0 : BitConverter.ToUInt32(d.Mac, 2));
                    break;
                case "GetCh":
                    index = Int(ps, "index");
                    List<Ch> chs = d == null ? new List<Ch>() : d.Chs(Int(ps, "isRx") != 0);
                    if (index >= 0 && index < chs.Count)
                    {
                        c = chs[index];
                        pkt.PackIntParam(ref reply, "chId", c.Id);
                        pkt.PackStringParam(ref reply, "chName", c.Name);
                        pkt.PackStringParam(ref reply, "chLabel", c.Label);
                        pkt.PackIntParam(ref reply, "chMute", c.Mute ? 1 : 0);
                        pkt.PackIntParam(ref reply, "chEnable", c.Enable ? 1 : 0);
                        pkt.PackIntParam(ref reply, "chRefLevel", c.RefLevel);
                    }
                    break;
                case "Query":
                    pkt.PackIntParam(ref reply, "result", d != null ? 1 : 0);
                    if (d != null) SendStatus(d, (QueryType)Int(ps, "type"));
                    break;
            }
            return reply;
        }

        /// <summary>
        /// One line per subscription: src,srcChId,dst,dstChId,subSrc,subSrcChName,
        /// srcFlowId,slotId,dstFlowId,sampleRate,encoding. Each transmitting device sends one flow;
        /// a subscription to a channel that is not on the network has an empty src and zero ids.
        /// </summary>
        static List<string> Connects()
        {
            var list = new List<string>();
            foreach (Dev rxDev in devs)
            {
                foreach (Ch rx in rxDev.Rx)
                {
                    Dev txDev = devs.FirstOrDefault(x => x.Name == rx.SubDev);
                    Ch tx = txDev == null ? null : txDev.Tx.FirstOrDefault(x => x.Name == rx.SubCh);
                    if (string.IsNullOrEmpty(rx.SubDev)) continue;
                    int id = tx == null ? 0 : tx.Id, flow = tx == null ? 0 : devs.IndexOf(txDev) + 1;
                    list.Add(string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},48000,24",
                        tx == null ? "" : txDev.Name, id, rxDev.Name, rx.Id, rx.SubDev, rx.SubCh, flow, Math.Max(id - 1, 0), flow));
                }
            }
            return list;
        }

        static byte[] Text(string s)
        {
            byte[] b = new byte[32];
            byte[] t = Encoding.UTF8.GetBytes(s);
            Array.Copy(t, b, Math.Min(t.Length, b.Length - 1));
            return b;
        }

        static RdDanteNetwork Interface(Dev d)
        {
            RdDanteNetwork n = new RdDanteNetwork { Mac = new byte[6], DomainName = new byte[32], RebootDomainName = new byte[32] };
            if (d == null) return n;
            n.Flags = 0x02;
            n.LinkSpeed = 1000;
            n.Mac = d.Mac;
            n.IP = BitConverter.ToUInt32(d.Ip, 0);
            n.netmask = BitConverter.ToUInt32(new byte[] { 255, 255, 255, 0 }, 0);
            n.gateway = BitConverter.ToUInt32(new byte[] { d.Ip[0], d.Ip[1], d.Ip[2], 1 }, 0);
            return n;
        }

        /// <summary>
        /// Sends the status on the client's callback port. Utilisation counts 48 kHz 24-bit audio,
        /// 144000 bytes per second, for each routed channel the device sends or receives. The
        /// first device of the network is the preferred clock master.
        /// </summary>
        static void SendStatus(Dev d, QueryType type)
        {
            object st = null;
            List<string> all = Connects().Where(l => !l.StartsWith(",")).ToList();
            switch (type)
            {
                case QueryType.Interfaces:
                    st = new RdDanteInterface { Mode = 0, NumInterface = 1, DanteNetwork = new[] { Interface(d), Interface(null) } };
                    break;
                case QueryType.Ifstats:
                    DanteIfstat s = new DanteIfstat();
                    s.TxUtil = 144000 * (uint)all.Count(l => l.StartsWith(d.Name + ","));
                    s.RxUtil = 144000 * (uint)all.Count(l => l.Split(',')[2] == d.Name);
                    st = new DanteIfstats { DtIfstats = new[] { s, new DanteIfstat() } };
                    break;
                case QueryType.Manf:
                    st = new ManufacturerInfo { ManufacturerMame = Text("DanteComm stand-in"), ModelName = Text(d.Model),
                        ModelVersion = Text("1.0"), FirmwareVersion = Text("1.0.0"), SoftwareVersion = Text("1.0.0") };
                    break;
                case QueryType.Version:
                    st = new DanteVersion { DanteModelName = Text(d.Model) };
                    break;
                case QueryType.Encoding:
                    st = new DanteEncoding { AvailCount = 3, CurrentValue = 24, rate = new uint[] { 16, 24, 32, 0, 0, 0, 0, 0 } };
                    break;
                case QueryType.Samplerate:
                    st = new DanteSamplerate { AvailCount = 4, CurrentValue = 48000, Samplerate = new uint[] { 44100, 48000, 88200, 96000, 0, 0, 0, 0 } };
                    break;
                case QueryType.Clock:
                    bool master = devs.IndexOf(d) == 0;
                    st = new DanteClockStatus { ClockPreferred = master ? 1u : 0u, State1 = Text(master ? "Master" : "Slave"), State2 = Text("") };
                    break;
            }
            if (st == null) return;
            PoeDevMsg msg = new PoeDevMsg { StType = (ushort)type, DevName = Text(d.Name), Data = new byte[1000] };
            byte[] data = Bytes(st);
            Array.Copy(data, msg.Data, data.Length);
            msg.Size = (ushort)data.Length;
            byte[] buf = Bytes(msg);
            udp.Send(buf, buf.Length, callback);
        }

        static byte[] Bytes(object st)
        {
            int size = Marshal.SizeOf(st);
            IntPtr p = Marshal.AllocHGlobal(size);
            byte[] b = new byte[size];
            Marshal.StructureToPtr(st, p, false);
            Marshal.Copy(p, b, 0, size);
            Marshal.FreeHGlobal(p);
            return b;
        }
    }
}
