/*
 * Device structures for the gain, gate, AEC, signal generator, polarity, output and group blocks.
 * Each is laid out sequentially with Pack = 1, so its marshalled size is exactly the sum of its
 * fields, with no alignment padding. Each constructor taking an int chains to this(), which zeroes
 * every field. GroupCtrl_t and DCACtrl_t also create their ByValArray arrays at the length
 * SizeConst declares; the marshaler cannot write an embedded array shorter than that length.
 */
using System;
using System.Runtime.InteropServices;

namespace Tiger.bas.Core.Topo_S
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AEC_t
    {
        /// <summary>
        /// Packed, this struct is 5 bytes: ByPass at offset 0, AecParam at 1 and NsParam at 3.
        /// Default alignment would move the Int16 fields to even offsets.
        /// </summary>
        public byte ByPass;
        public Int16 AecParam;
        public Int16 NsParam;

        public AEC_t(int init)
            : this()
        {
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Gain_t
    {
        /// <summary>
        /// 9 bytes: Mute at offset 0, MasterGain at 1 and ChanGain at 5.
        /// </summary>
        public byte Mute;
        public Int32 MasterGain;
        public Int32 ChanGain;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Gate_t
    {
        /// <summary>
        /// 11 bytes: the three UInt16 times at offsets 1, 3 and 5, and GThresHold at 7.
        /// </summary>
        public byte ByPass;
        public UInt16 GAttack;
        public UInt16 GDecay;
        public UInt16 GHold;
        public Int32 GThresHold;

        public Gate_t(int init)
            : this()
        {
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SiGenAttr_t
    {
        public UInt16 Freq;
        public Int32 Level;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SignalGen_t
    {
        public byte Avail;
        public byte SignalGenType;
        /// <summary>
        /// SiGenAttr_t is embedded inline as 6 bytes, so SignalGen_t is 1 + 1 + 6 = 8 bytes.
        /// </summary>
        public SiGenAttr_t SignalGenAttr;

        public SignalGen_t(int init)
            : this()
        {
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Inverted_t
    {
        public byte Inverted;

        public Inverted_t(int init)
            : this()
        {
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct OutputCtrl_t
    {
        public byte Mute;

        public OutputCtrl_t(int init)
            : this()
        {
        }
    }

    /// <summary>
    /// Gain group over 16 channel flags.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct GroupCtrl_t
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] name;
        public Int32 type;
        public Int32 gainValue;
        public byte Mute;
        /// <summary>
        /// One byte per flag, 16 here against 32 in DCACtrl_t; GroupCtrl_t totals 32 + 4 + 4 + 1 +
        /// 16 = 57 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] procID;

        /// <summary>
        /// default(GroupCtrl_t) leaves name and procID null; only this constructor allocates them.
        /// </summary>
        public GroupCtrl_t(int init)
            : this()
        {
            name = new byte[32];
            procID = new byte[16];
        }
    }

    /// <summary>
    /// Level-control group over 32 channel flags.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DCACtrl_t
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] name;
        public Int32 type;
        public Int32 gainPercent;
        public byte Mute;
        /// <summary>
        /// DCACtrl_t totals 32 + 4 + 4 + 1 + 32 = 73 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] procID;

        public DCACtrl_t(int init)
            : this()
        {
            name = new byte[32];
            procID = new byte[32];
        }
    }
}
