using System;

namespace DanteDll
{
    /// <summary>
    /// One routing: the source is the transmitter channel, the destination the receiver channel.
    /// Two routings are equal when these four fields are.
    /// </summary>
    public class ConnectBase
    {
        public string src;
        public int srcChId;
        public string dst;
        public int dstChId;

        public ConnectBase()
        {
        }

        public ConnectBase(string src, int srcChId, string dst, int dstChId)
        {
            this.src = src;
            this.srcChId = srcChId;
            this.dst = dst;
            this.dstChId = dstChId;
        }

        public override bool Equals(object obj)
        {
            ConnectBase c = obj as ConnectBase;
            return c != null && c.src == src && c.srcChId == srcChId && c.dst == dst && c.dstChId == dstChId;
        }

        public override int GetHashCode()
        {
            return string.Format("{0},{1},{2},{3}", src, srcChId, dst, dstChId).GetHashCode();
        }
    }

    /// <summary>
    /// A routing as the helper reports it, with the subscription and flow it runs on.
    /// </summary>
    public class Connect : ConnectBase
    {
        public string subSrc;
        public string subSrcChName;
        public int srcFlowId;
        public int slotId;
        public int dstFlowId;
        public int sampleRate;
        public int encoding;
    }

    public class ConnectC : Connect
    {
    }
}
