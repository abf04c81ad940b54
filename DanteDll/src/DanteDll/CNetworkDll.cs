/*
 * Wraps a separately launched communication process behind static request and reply calls over
 * UDP. Network_Init creates the command and callback sockets, empties the log files and starts the
 * process up to twice, each time waiting for it to report the server port that the command socket
 * then targets. Most Network_* methods pack a command with Packet, and CtrlAction, DeviceAction or
 * NetworkAction send it under one shared mutex and accept the reply only if its type and command
 * match the request. After five failed replies without a good one in between, the process is
 * started again. A background thread polls the callback socket and hands each received PoeDevMsg
 * to the registered delegate.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Resources;

namespace DanteDll
{
    public class CNetworkDll
    {
        /// <summary>
        /// Cdecl delegate so it can be marshaled as a native function pointer; the message is
        /// passed by reference.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CallbackFun(ref PoeDevMsg myparam);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UpdateCallbackFun(string msg);

        /// <summary>
        /// Receives a DanteDllErrorCode value cast to int; Network_Rename is the only place in this
        /// class that invokes it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ErrorCallback(int error_code);

        /// <summary>
        /// Socket polled by the callback thread; it stays null until Network_Init creates it.
        /// </summary>
        private static UdpCallback udpDevCallback = null;
        private static CallbackFun devCallback = null;
        private static ErrorCallback errorCallback = null;
        /// <summary>
        /// Created by the first SetCallBackFun call and never replaced afterwards.
        /// </summary>
        private static Thread devCallbackThread = null;
        /// <summary>
        /// One Packet instance shared by all commands, both for packing requests and for unpacking
        /// replies.
        /// </summary>
        private static Packet pkt = new Packet();
        /// <summary>
        /// Serializes every exchange on udpComm so that each reply is read by the thread that sent
        /// the request; callers can also hold it through Network_DevicesLock.
        /// </summary>
        private static Mutex mut = new Mutex();
        /// <summary>
        /// Number of failed replies since the last good one; CheckErrorAndStartDanteComm restarts
        /// the process when it grows past 3.
        /// </summary>
        private static int checkCommCount = 0;
        /// <summary>
        /// Set once by BootDanteComm; while it is false every action returns false without sending
        /// anything.
        /// </summary>
        private static bool startDanteComm = false;
        /// <summary>
        /// When true, StartDanteComm reports success without launching the process or waiting for a
        /// reply.
        /// </summary>
        private static bool debug = false;
        /// <summary>
        /// Command socket; its target port is set from the ServerPort reply in WaitDanteCommConfig.
        /// </summary>
        private static UdpComm udpComm;

        /// <summary>
        /// Runs forever on a background thread, which does not keep the process alive. It polls the
        /// callback socket every 50 ms and forwards each received message. The same PoeDevMsg
        /// buffer is reused on every pass.
        /// </summary>
        private static void ThreadDevCallback()
        {
            PoeDevMsg poeDevMsg = new PoeDevMsg();
            while (true)
            {
                // Only a true result from RecvMsg is forwarded; the reused buffer is filled by
                // reference.
                if(udpDevCallback.RecvMsg(ref poeDevMsg))
                {
                    // devCallback is read anew on every pass, so a later SetCallBackFun call swaps
                    // the handler without restarting the thread.
                    if (devCallback!=null)
                    {
                        devCallback(ref poeDevMsg);
                    }
                }
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Only the first call starts the polling thread; later calls just replace the delegate.
        /// Network_Init must run first, because the thread uses udpDevCallback on its very first
        /// pass.
        /// </summary>
        public static void SetCallBackFun(CallbackFun callbackfun)
        {
            devCallback = callbackfun;
            if (devCallbackThread == null)
            {
                devCallbackThread = new Thread(ThreadDevCallback);
                devCallbackThread.IsBackground = true;
                devCallbackThread.Start();
            }
        }

        public static void SetCallBackUpdate(UpdateCallbackFun callbackfun)
        {

        }

        public static void SetCallBackError(ErrorCallback callbackfun)
        {
            errorCallback = callbackfun;
        }

        /// <summary>
        /// Both sockets are created before BootDanteComm because the launch passes both local ports
        /// to the process. All state is static, so the returned instance is only a handle that the
        /// other calls take.
        /// </summary>
        public static CNetworkDll Network_Init(int handleNum, int requestLimit, int reconfirmTimeOutSec,
                                                int updateRoundTimeOutSec, int openTimeOutSec, int updateTimeOutSec)
        {
            udpComm = new UdpComm();
            udpDevCallback = new UdpCallback();
            // Logs are emptied before the boot attempts, so the boot entries are the first lines
            // of AppComm.log.
            ClearDanteCommInfoAndLog();
            BootDanteComm();
            return new CNetworkDll();
        }

        public static void Network_Exit(CNetworkDll network)
        {
        }

        /// <summary>
        /// System.Threading.Mutex is owned by a thread: the owner may call WaitOne again without
        /// blocking but must release once for each acquisition, and ReleaseMutex from a thread that
        /// does not own it throws ApplicationException.
        /// </summary>
        private static void lock_()
        {
            mut.WaitOne();
        }

        private static void unlock_()
        {
            mut.ReleaseMutex();
        }

        /// <summary>
        /// Takes the same mutex the command exchanges use, so no request from another thread runs
        /// until Network_DevicesUnlock is called from this same thread.
        /// </summary>
        public static void Network_DevicesLock(CNetworkDll network)
        {
            lock_();
        }

        public static void Network_DevicesUnlock(CNetworkDll network)
        {
            unlock_();
        }

        /// <summary>
        /// Returns true only when both the type and the command unpack and each equals the expected
        /// value; String.Equals compares ordinally and is case-sensitive.
        /// </summary>
        private static bool CheckRecv(string buf, string checkType, string checkCmd)
        {
            string recvType;
            string recvCmd;
            if (pkt.UnPackType(buf, out recvType) &&
                pkt.UnPackCmd(buf, out recvCmd))
            {
                return recvType.Equals(checkType) && recvCmd.Equals(checkCmd);
            }
            return false;
        }

        /// <summary>
        /// Builds the path under a Log folder next to the executable. FileMode.Truncate empties an
        /// existing file; a missing file or folder raises an exception that is only written to the
        /// console.
        /// </summary>
        private static void ClearFile(string logFile)
        {
            string file = string.Format("{0}\\Log\\{1}", Application.StartupPath, logFile);
            try
            {
                System.IO.FileStream fs = new System.IO.FileStream(file, System.IO.FileMode.Truncate);
                fs.Flush();
                fs.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("ClearFile:" + e.Message);
            }
        }

        private static void ClearDanteCommInfoAndLog()
        {
            ClearFile("AppComm.log");
            ClearFile("DanteComm.log");
            ClearFile("DanteCommDebug.log");
        }

        /// <summary>
        /// Prefixes each entry with the local time and adds no line break, so callers end their
        /// text with "\n". With append true the text is added to AppComm.log; with false,
        /// FileMode.Create replaces the file.
        /// </summary>
        private static void SaveDanteCommInfoAction(string str, bool append)
        {
            string path = Application.StartupPath;
            Console.WriteLine("SaveDanteCommInfo path=" + path);
            string file = string.Format("{0}\\Log\\{1}", path, "AppComm.log");
            Console.WriteLine("SaveDanteCommInfo file=" + file);
            string date = DateTime.Now.ToLocalTime().ToString();
            try
            {
                System.IO.FileMode fm = append ? System.IO.FileMode.Append : System.IO.FileMode.Create;
                System.IO.FileStream fs = new System.IO.FileStream(file, fm);
                // GetBytes never emits the byte order mark, so the constructor flag has no effect
                // on the bytes written here.
                byte[] msg = new System.Text.UTF8Encoding(true).GetBytes(date + " " + str);
                fs.Write(msg, 0, msg.Length);
                fs.Flush();
                fs.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("SaveDanteCommInfoAction:" + e.Message);
            }
        }

        /// <summary>
        /// A serverPort of 0 records that no valid ServerPort reply arrived.
        /// </summary>
        private static void SaveDanteCommInfo(int serverPort, int clientCmdPort, int clientCbPort)
        {
            string str = string.Format("serverPort={0}, clientCmdPort={1}, clientCbPort={2}\n", serverPort, clientCmdPort, clientCbPort);
            SaveDanteCommInfoAction(str, true);
        }

        private static void SaveDanteCommBootInfo(string str)
        {
            SaveDanteCommInfoAction(str, true);
        }

        /// <summary>
        /// Makes at most two launch attempts and stops at the first one that reports its port; the
        /// outcome gates every later action through startDanteComm.
        /// </summary>
        private static void BootDanteComm()
        {
            bool start = false;
            for (int i = 0; i < 2; i++)
            {
                if (StartDanteComm())
                {
                    start = true;
                    break;
                }
            }
            startDanteComm = start;
            SaveDanteCommBootInfo(string.Format("startDanteComm={0}\n", startDanteComm));
        }

        /// <summary>
        /// Launches the process with the local command and callback ports, then blocks in
        /// WaitDanteCommConfig for its ServerPort reply. Restarts from CheckErrorAndStartDanteComm
        /// come through here as well; startDanteComm itself is only assigned in BootDanteComm.
        /// </summary>
        public static bool StartDanteComm()
        {
            if (debug)
            {
                return true;
            }
            DanteProcess.Start(udpComm.BindPort(), udpDevCallback.BindPort());
            return WaitDanteCommConfig();
        }

        /// <summary>
        /// The post-increment means the test sees the count before it grows: failures one to four
        /// test 0 to 3 and pass, the fifth tests 4, which resets the count to 0 and restarts the
        /// process. A good reply in any action resets the count in between.
        /// </summary>
        private static void CheckErrorAndStartDanteComm()
        {
            if (checkCommCount++ > 3)
            {
                checkCommCount = 0;
                // Runs while the calling action still holds the mutex; WaitDanteCommConfig takes
                // it again, which the owning thread can do without blocking.
                StartDanteComm();
            }
        }

        /// <summary>
        /// Waits once, with a timeout argument of 2000, for a config-type packet whose command is
        /// ServerPort, then points udpComm at the port carried in its result parameter. Both
        /// outcomes are appended to AppComm.log.
        /// </summary>
        private static bool WaitDanteCommConfig()
        {
            string checkCmd = "ServerPort";
            bool ret = false;
            string recv;
            // Held so that no action reads the command socket while the config reply is awaited.
            lock_();
            // The && short-circuits, so CheckRecv runs only when something was actually received.
            if (udpComm.RecvStringTimeout(out recv,2000) &&
                CheckRecv(recv, Packet.PKT_CTRL_CONFIG, checkCmd))
            {
                Console.WriteLine("recv dante commm:\n" + recv);
                int newPort;
                if (pkt.UnPackIntParam(recv, "result", out newPort))
                {
                    Console.WriteLine(string.Format("update udp commm poort:{0}", newPort));
                    udpComm.UpdateDantePort(newPort);
                    SaveDanteCommInfo(newPort, udpComm.BindPort(), udpDevCallback.BindPort());
                    ret = true;
                }
            }
            else
            {
                Console.WriteLine("recv dante commm:\n"
                                + "none\n"
                                + "cmd:" + checkCmd 
                                + "!!!!!!!!!!!!!");
                SaveDanteCommInfo(0, udpComm.BindPort(), udpDevCallback.BindPort());
            }
            unlock_();
            return ret;
        }

        /// <summary>
        /// Sends a control-type request and accepts only a control-type reply naming the same
        /// command. recv is "" when the process never started; otherwise it holds whatever was
        /// received, even a rejected reply.
        /// </summary>
        public static bool CtrlAction(out string recv, string checkCmd, string sendData)
        {
            bool ret = false;
            recv = "";
            // Checked before taking the mutex, so calls return at once without waiting when
            // startup failed.
            if (!startDanteComm)
            {
                return false;
            }
            lock_();
            // Drops earlier datagrams so that a late reply to a previous request is not taken as
            // the answer to this one.
            udpComm.ClearRecvBuffer();
            udpComm.SendString(sendData);
            if (udpComm.RecvString(out recv) &&
                CheckRecv(recv, Packet.PKT_CTRL_TYPE, checkCmd))
            {
                ret = true;
                checkCommCount = 0;
            }
            else
            {
                Console.WriteLine("CtrlAction recv invalid:\n" + recv + "\ncmd:" + checkCmd);
                CheckErrorAndStartDanteComm();
            }
            unlock_();
            return ret;
        }

        /// <summary>
        /// Same exchange as CtrlAction, except that the reply must be device-type.
        /// </summary>
        public static bool DeviceAction(out string recv, string checkCmd, string sendData)
        {
            bool ret = false;
            recv = "";
            if (!startDanteComm)
            {
                return false;
            }
            lock_();
            udpComm.ClearRecvBuffer();
            udpComm.SendString(sendData);
            if (udpComm.RecvString(out recv) &&
                CheckRecv(recv, Packet.PKT_DEVICE_TYPE, checkCmd))
            {
                ret = true;
                checkCommCount = 0;
            }
            else
            {
                Console.WriteLine("DeviceAction recv invalid:\n" + recv + "\ncmd:" + checkCmd);
                CheckErrorAndStartDanteComm();
            }
            unlock_();
            return ret;
        }

        /// <summary>
        /// Same exchange for network-type replies; every Network_* method that sends a command goes
        /// through it.
        /// </summary>
        private static bool NetworkAction(out string recv, string checkCmd, string sendData)
        {
            bool ret = false;
            recv = "";
            if (!startDanteComm)
            {
                return false;
            }
            lock_();
            udpComm.ClearRecvBuffer();
            udpComm.SendString(sendData);
            if (udpComm.RecvString(out recv) &&
                CheckRecv(recv, Packet.PKT_NETWORK_TYPE, checkCmd))
            {
                ret = true;
                checkCommCount = 0;
            }
            else
            {
                Console.WriteLine("NetworkAction recv invalid:\n" + recv + "\ncmd:" + checkCmd);
                CheckErrorAndStartDanteComm();
            }
            unlock_();
            return ret;
        }

        /// <summary>
        /// Sends cmp as a 64-bit parameter and count as an int parameter; returns the reply's
        /// result, or 0 when the exchange fails.
        /// </summary>
        public static int Network_GetNetworkChanged(CNetworkDll network, ulong cmp, int count)
        {
            string cmd = "GetNetworkChanged";
            string sendData = pkt.PackNetwork(cmd);
            string recv;
            int result = 0;
            pkt.PackUInt64Param(ref sendData, "cmp", cmp);
            pkt.PackIntParam(ref sendData, "count", count);
            if (NetworkAction(out recv, cmd, sendData))
            {
                pkt.UnPackIntParam(recv, "result", out result);        
            }
            return result;
        }

        /// <summary>
        /// Returns 0 when the exchange fails.
        /// </summary>
        public static int Network_RetrieveConnects(CNetworkDll network)
        {
            string cmd = "RetrieveConnects";
            string sendData = pkt.PackNetwork(cmd);
            string recv;
            int result = 0;
            if (NetworkAction(out recv, cmd, sendData))
            {
                pkt.UnPackIntParam(recv, "result", out result);        
            }
            return result;
        }

        public static int Network_GetConnectCount(CNetworkDll network)
        {
            string cmd = "GetConnectCount";
            string sendData = pkt.PackNetwork(cmd);
            string recv;
            int result = 0;
            if (NetworkAction(out recv, cmd, sendData))
            {
                pkt.UnPackIntParam(recv, "result", out result);        
            }
            return result;
        }

        /// <summary>
        /// Int32.TryParse leaves 0 for text that is not a whole Int32, so "48000" gives 48000 while
        /// "" or "n/a" give 0.
        /// </summary>
        private static int toInt(string input)
        {
            int ret = 0;
            Int32.TryParse(input, out ret);
            return ret;
        }

        /// <summary>
        /// Reads result as one comma-separated line whose eleven fields fill src, srcChId, dst,
        /// dstChId, subSrc, subSrcChName, srcFlowId, slotId, dstFlowId, sampleRate and encoding in
        /// that order. A reply with fewer than eleven fields makes values[i++] throw
        /// IndexOutOfRangeException. After a failed exchange the ConnectC keeps the values its
        /// constructor gave it.
        /// </summary>
        public static ConnectC Network_GetConnect(CNetworkDll network, int index)
        {
            string cmd = "GetConnect";
            ConnectC connect = new ConnectC();
            string sendData = pkt.PackNetwork(cmd);
            string recv;
            string result="";
            pkt.PackIntParam(ref sendData, "index", index);        
            if (NetworkAction(out recv, cmd, sendData))
            {
                if (pkt.UnPackStringLineParam(recv, "result", out result))
                {
                    char[] delimiterChars = { ',' };
                    // Split keeps empty fields, so "a,,b" yields three values; an empty numeric
                    // field becomes 0 through toInt.
                    string[] values = result.Split(delimiterChars);
                    int i = 0;

                    connect.src = values[i++];
                    connect.srcChId = toInt(values[i++]);
                    connect.dst = values[i++];
                    connect.dstChId = toInt(values[i++]);
                    connect.subSrc = values[i++];
                    connect.subSrcChName = values[i++];
                    connect.srcFlowId = toInt(values[i++]);
                    connect.slotId = toInt(values[i++]);
                    connect.dstFlowId = toInt(values[i++]);
                    connect.sampleRate = toInt(values[i++]);
                    connect.encoding = toInt(values[i++]);
                }
            }
           return connect;
        }

        /// <summary>
        /// Returns 0 when the exchange fails.
        /// </summary>
        public static int Network_GetDeviceCount(CNetworkDll network)
        {
            string cmd = "GetDeviceCount";
            string sendData = pkt.PackNetwork(cmd);
            string recv;
            int result = 0;
            if (NetworkAction(out recv, cmd, sendData))
            {
                pkt.UnPackIntParam(recv, "result", out result);        
            }
            return result;
        }

        /// <summary>
        /// Returns "" when the exchange fails.
        /// </summary>
        public static string Network_GetDeviceName(CNetworkDll network, int index)
        {
            string cmd = "GetDeviceName";
            string sendData = pkt.PackNetwork(cmd);
            string recv;
            string result = "";
            pkt.PackIntParam(ref sendData, "index", index);
            if (NetworkAction(out recv, cmd, sendData))
            {
                pkt.UnPackStringParam(recv, "result", out result);   
            }
            return result;
        }

        /// <summary>
        /// The reply is checked only for matching type and command, and its content is not read;
        /// the same holds for the other void methods below except Network_Rename.
        /// </summary>
        public static void Network_StoreConfig(CNetworkDll network, string devName)
        {
            string cmd = "StoreConfig";
            string sendData = pkt.PackNetwork(cmd);
            pkt.PackStringParam(ref sendData, "devName", devName);        
            string recv;
            if (NetworkAction(out recv, cmd, sendData))
            {
            }
        }

        public static void Network_ClearConfig(CNetworkDll network, string devName)
        {
            string cmd = "ClearConfig";
            string sendData = pkt.PackNetwork(cmd);
            pkt.PackStringParam(ref sendData, "devName", devName);        
            string recv;
            if (NetworkAction(out recv, cmd, sendData))
            {
            }
        }

        /// <summary>
        /// dbu travels as a plain int parameter next to the device name and channel.
        /// </summary>
        public static void Network_SetTxChRefLevel(CNetworkDll network, string devName, int channel, int dbu)
        {
            string cmd = "SetTxChRefLevel";
            string sendData = pkt.PackNetwork(cmd);
            pkt.PackStringParam(ref sendData, "devName", devName);  
            pkt.PackIntParam(ref sendData, "channel", channel);  
            pkt.PackIntParam(ref sendData, "dbu", dbu);  
            string recv;
            if (NetworkAction(out recv, cmd, sendData))
            {
            }
        }

        public static void Network_ClearTxChRefLevel(CNetworkDll network, string devName, int channel)
        {
            string cmd = "ClearTxChRefLevel";
            string sendData = pkt.PackNetwork(cmd);
            pkt.PackStringParam(ref sendData, "devName", devName);  
            pkt.PackIntParam(ref sendData, "channel", channel);  
            string recv;
            if (NetworkAction(out recv, cmd, sendData))
            {
            }
        }

        public static string Network_GetName(CNetworkDll network, string devName)
        {
            string cmd = "GetName";
            string sendData = pkt.PackNetwork(cmd);
            string recv;
            string result = "";
            pkt.PackStringParam(ref sendData, "devName", devName);
            if (NetworkAction(out recv, cmd, sendData))
            {
                pkt.UnPackStringParam(recv, "result", out result);   
            }
            return result;
        }

        public static void Network_QueryCapabilities(CNetworkDll network, string devName)
        {
            string cmd = "QueryCapabilities";
            string sendData = pkt.PackNetwork(cmd);
            pkt.PackStringParam(ref sendData, "devName", devName);  
            string recv;
            if (NetworkAction(out recv, cmd, sendData))
            {
            }
        }

        public static void Network_Subscribe(CNetworkDll network,string devName, int channel, string txDevice, string txChannel)
        {
            string cmd = "Subscribe";
            string sendData = pkt.PackNetwork(cmd);
            pkt.PackStringParam(ref sendData, "devName", devName);  
            pkt.PackIntParam(ref sendData, "channel", channel);  
            pkt.PackStringParam(ref sendData, "txDevice", txDevice);  
            pkt.PackStringParam(ref sendData, "txChannel", txChannel);  
            string recv;
            if (NetworkAction(out recv, cmd, sendData))
            {
            }
        }

        public static void Network_Update(CNetworkDll network, string devName, int component)
        {
            string cmd = "Update";
            string sendData = pkt.PackNetwork(cmd);
            pkt.PackStringParam(ref sendData, "devName", devName);  
            pkt.PackIntParam(ref sendData, "component", component);  
            string recv;
            if (NetworkAction(out recv, cmd, sendData))
            {
            }
        }

        public static void Network_Stale(CNetworkDll network, string devName, int component, int channel)
        {
            string cmd = "Stale";
            string sendData = pkt.PackNetwork(cmd);
            pkt.PackStringParam(ref sendData, "devName", devName);
            pkt.PackIntParam(ref sendData, "component", component);  
            pkt.PackIntParam(ref sendData, "channel", channel);
            string recv;
            if (NetworkAction(out recv, cmd, sendData))
            {
            }
        }

        public static void Network_SetAes67Prefix(CNetworkDll network, string devName, int aes67_prefix)
        {
            string cmd = "SetAes67Prefix";
            string sendData = pkt.PackNetwork(cmd);
            pkt.PackStringParam(ref sendData, "devName", devName);
            pkt.PackIntParam(ref sendData, "aes67_prefix", aes67_prefix);
            string recv;
            if (NetworkAction(out recv, cmd, sendData))
            {
            }
        }

        public static void Network_SetPerformance(CNetworkDll network,string devName, int performance, int latency_us, int fpp)
        {
            string cmd = "SetPerformance";
            string sendData = pkt.PackNetwork(cmd);
            pkt.PackStringParam(ref sendData, "devName", devName);
            pkt.PackIntParam(ref sendData, "performance", performance);
            pkt.PackIntParam(ref sendData, "latency_us", latency_us);
            pkt.PackIntParam(ref sendData, "fpp", fpp);
            string recv;
            if (NetworkAction(out recv, cmd, sendData))
            {
            }
        }

        public static void Network_Ping(CNetworkDll network, string devName)
        {
            string cmd = "Ping";
            string sendData = pkt.PackNetwork(cmd);
            pkt.PackStringParam(ref sendData, "devName", devName);
            string recv;
            if (NetworkAction(out recv, cmd, sendData))
            {
            }
        }

        /// <summary>
        /// Booleans go out as int parameters, 1 for true and 0 for false; mute, on, clear and
        /// lockdown below are encoded the same way.
        /// </summary>
        public static void Network_SetTxChEnabled(CNetworkDll network, string devName, int channel, bool enable)
        {
            string cmd = "SetTxChEnabled";
            string sendData = pkt.PackNetwork(cmd);
            pkt.PackStringParam(ref sendData, "devName", devName);
            pkt.PackIntParam(ref sendData, "channel", channel);
            pkt.PackIntParam(ref sendData, "enable", enable?1:0);
            string recv;
            if (NetworkAction(out recv, cmd, sendData))
            {
            }
        }

        public static void Network_AddTxFlow(CNetworkDll network, string devName, int flow_id, int num_slots, int latency_us, int fpp)
        {
            string cmd = "AddTxFlow";
            string sendData = pkt.PackNetwork(cmd);
            pkt.PackStringParam(ref sendData, "devName", devName);
            pkt.PackIntParam(ref sendData, "flow_id", flow_id);
            pkt.PackIntParam(ref sendData, "num_slots", num_slots);
            pkt.PackIntParam(ref sendData, "latency_us", latency_us);
            pkt.PackIntParam(ref sendData, "fpp", fpp);
            string recv;
            if (NetworkAction(out recv, cmd, sendData))
            {
            }
        }

        public static void Network_DelTxFlow(CNetworkDll network, string devName, int id)
        {
            string cmd = "DelTxFlow";
            string sendData = pkt.PackNetwork(cmd);
            pkt.PackStringParam(ref sendData, "devName", devName);
            pkt.PackIntParam(ref sendData, "id", id);
            string recv;
            if (NetworkAction(out recv, cmd, sendData))
            {
            }
        }

        public static void Network_ReplaceTxFlow(CNetworkDll network, string devName, int id)
        {
            string cmd = "ReplaceTxFlow";
            string sendData = pkt.PackNetwork(cmd);
            pkt.PackStringParam(ref sendData, "devName", devName);
            pkt.PackIntParam(ref sendData, "id", id);
            string recv;
            if (NetworkAction(out recv, cmd, sendData))
            {
            }
        }

        public static void Network_SetLoopback(CNetworkDll network, string devName, bool on)
        {
            string cmd = "SetLoopback";
            string sendData = pkt.PackNetwork(cmd);
            pkt.PackStringParam(ref sendData, "devName", devName);
            pkt.PackIntParam(ref sendData, "on", on?1:0);
            string recv;
            if (NetworkAction(out recv, cmd, sendData))
            {
            }
        }

        /// <summary>
        /// Reports the outcome through the error callback: a result of 1 reports ReNameSucess and
        /// any other value ReNameError. Nothing is reported when the exchange fails, the result is
        /// missing or no callback is set.
        /// </summary>
        public static void Network_Rename(CNetworkDll network, string devName, string new_name)
        {
            string cmd = "Rename";
            string sendData = pkt.PackNetwork(cmd);
            pkt.PackStringParam(ref sendData, "devName", devName);
            pkt.PackStringParam(ref sendData, "new_name", new_name);
            string recv;
            if (NetworkAction(out recv, cmd, sendData))
            {
                int result;
                if (pkt.UnPackIntParam(recv, "result", out result) && errorCallback != null)
                    errorCallback((int)(result == 1 ? DanteDllErrorCode.ReNameSucess : DanteDllErrorCode.ReNameError));
            }
        }

        public static void Network_SetRxChMuted(CNetworkDll network, string devName, int channel, bool mute)
        {
            string cmd = "SetRxChMuted";
            string sendData = pkt.PackNetwork(cmd);
            pkt.PackStringParam(ref sendData, "devName", devName);
            pkt.PackIntParam(ref sendData, "channel", channel);
            pkt.PackIntParam(ref sendData, "mute", mute?1:0);
            string recv;
            if (NetworkAction(out recv, cmd, sendData))
            {
            }
        }

        public static void Network_SetTxChMuted(CNetworkDll network, string devName, int channel, bool mute)
        {
            string cmd = "SetTxChMuted";
            string sendData = pkt.PackNetwork(cmd);
            pkt.PackStringParam(ref sendData, "devName", devName);
            pkt.PackIntParam(ref sendData, "channel", channel);
            pkt.PackIntParam(ref sendData, "mute", mute?1:0);
            string recv;
            if (NetworkAction(out recv, cmd, sendData))
            {
            }
        }

        public static void Network_SetRxChName(CNetworkDll network, string devName, int channel, string name)
        {
            string cmd = "SetRxChName";
            string sendData = pkt.PackNetwork(cmd);
            pkt.PackStringParam(ref sendData, "devName", devName);
            pkt.PackIntParam(ref sendData, "channel", channel);
            pkt.PackStringParam(ref sendData, "name", name);
            string recv;
            if (NetworkAction(out recv, cmd, sendData))
            {
            }
        }

        public static void Network_UpdateRxFlowErrors(CNetworkDll network, string devName, int field_type, bool clear)
        {
            string cmd = "UpdateRxFlowErrors";
            string sendData = pkt.PackNetwork(cmd);
            pkt.PackStringParam(ref sendData, "devName", devName);
            pkt.PackIntParam(ref sendData, "field_type", field_type);
            pkt.PackIntParam(ref sendData, "clear", clear?1:0);
            string recv;
            if (NetworkAction(out recv, cmd, sendData))
            {
            }
        }

        /// <summary>
        /// Sends the command with no parameters at all.
        /// </summary>
        public static void Network_ReDiscover(CNetworkDll network)
        {
            string cmd = "ReDiscover";
            string sendData = pkt.PackNetwork(cmd);
            string recv;
            if (NetworkAction(out recv, cmd, sendData))
            {
            }
        }

        public static void Network_SetLockdown(CNetworkDll network,string devName, bool lockdown)
        {
            string cmd = "SetLockdown";
            string sendData = pkt.PackNetwork(cmd);
            pkt.PackStringParam(ref sendData, "devName", devName);
            pkt.PackIntParam(ref sendData, "lockdown", lockdown?1:0);
            string recv;
            if (NetworkAction(out recv, cmd, sendData))
            {
            }
        }
    }
}
