using System;
using System.Runtime.InteropServices;

namespace Tiger.bas.Core.Topo_S
{
    /// <summary>
    /// A topology: the device structure of each block kind once, in this order, turned into bytes
    /// and back as laid out here.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct topomatStruct_t
    {
        public InputCtrl_t Input;
        public Gain_t Gain;
        public Gate_t Gate;
        public Inverted_t Inverted;
        public AEC_t Aec;
        public AFC_t Afc;
        public ParamEqualizer2_t Equalizer;
        public SignalGen_t SignalGen;
        public GroupCtrl_t Group;
        public DCACtrl_t Dca;
        public OutputCtrl_t Output;

        public byte[] ToBytes()
        {
            int size = Marshal.SizeOf(typeof(topomatStruct_t));
            byte[] bytes = new byte[size];
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(this, ptr, false);
                Marshal.Copy(ptr, bytes, 0, size);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
            return bytes;
        }

        /// <summary>
        /// Reads the topology at index and moves index past it.
        /// </summary>
        public void FromBytes(byte[] buffer, ref int index)
        {
            int size = Marshal.SizeOf(typeof(topomatStruct_t));
            IntPtr ptr = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(buffer, index, ptr, size);
                this = (topomatStruct_t)Marshal.PtrToStructure(ptr, typeof(topomatStruct_t));
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
            index += size;
        }
    }
}
