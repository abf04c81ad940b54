/*
 * Input channel device structures, packed to one byte. InputHWAttr_t holds MicAttr_t and
 * LineAttr_t back to back in 2 bytes. InputCtrl_t embeds it together with six 2-byte StereoLine_t
 * entries.
 */
using System;
using System.Runtime.InteropServices;

namespace Tiger.bas.Core.Topo_S
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MicAttr_t
    {
        public byte Phant;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct LineAttr_t
    {
        /// <summary>
        /// Signed, so the range is -128 to 127.
        /// </summary>
        public sbyte Sensitivity;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct InputHWAttr_t
    {
        public MicAttr_t MicAttr;
        public LineAttr_t LineAttr;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct StereoLine_t
    {
        public sbyte Sensitivity;
        public byte Phant;
    }

    /// <summary>
    /// Input channel with its six stereo line sub-channels.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct InputCtrl_t
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] InputAlias;
        public byte IType;
        public byte Mute;
        public Int32 ChanGain;
        public InputHWAttr_t IHWAttr;
        public byte Inverted;
        public Int32 pannel_voice;
        public Int32 tel_Ctrl;
        public Int32 Ispre;
        public Int16 GainMin;
        public Int16 GainMax;
        public byte PitchShiftBypass;
        public Int16 PitchShiftMultiple;
        public Int32 ChnType;
        /// <summary>
        /// InputCtrl_t is 64 bytes up to here, plus 6 × 2 for StereoLine: 76 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public StereoLine_t[] StereoLine;

        public InputCtrl_t(int init)
            : this()
        {
            // Both arrays are created at their SizeConst lengths; default(InputCtrl_t) leaves them
            // null.
            InputAlias = new byte[32];
            StereoLine = new StereoLine_t[6];
        }
    }
}
